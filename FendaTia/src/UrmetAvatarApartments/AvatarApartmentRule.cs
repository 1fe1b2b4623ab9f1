namespace UrmetAvatarApartments
{
    /// <summary>
    /// The verdict of the avatar apartment check (XmlIpvElement.hasProblematicAvatarApartments):
    /// IDLE when nothing is wrong, MIXED when an apartment holds an avatar channel together with a
    /// terminal (another channel or a device). It converts to and from its int value.
    /// </summary>
    public struct AvatarApartmentRule
    {
        public const int IDLE = 0;
        public const int MIXED = 2;

        private readonly int mValue;

        private AvatarApartmentRule(int value)
        {
            this.mValue = value;
        }

        public static implicit operator AvatarApartmentRule(int value)
        {
            return new AvatarApartmentRule(value);
        }

        public static implicit operator int(AvatarApartmentRule rule)
        {
            return rule.mValue;
        }
    }
}
