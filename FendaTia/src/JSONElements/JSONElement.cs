namespace FendaTia.JSONElements
{
    /// <summary>
    /// Base of the records exchanged with the cloud. A tree node tagged with a JSONElement belongs
    /// to a classic (cloud only) site.
    /// </summary>
    public abstract class JSONElement
    {
    }
}
