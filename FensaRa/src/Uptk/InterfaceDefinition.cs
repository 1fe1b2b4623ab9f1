namespace FensaRa.Uptk
{
    /// <summary>
    /// The local network interface the toolkit uses; MacAddr is upper-case hex joined by ":".
    /// </summary>
    public class InterfaceDefinition
    {
        public string IpAddr { get; set; }
        public string MacAddr { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
