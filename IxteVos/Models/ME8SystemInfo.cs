namespace Models
{
    /// <summary>
    /// What the connected unit reports of itself.
    /// </summary>
    public class ME8SystemInfo
    {
        public ME8SerialNumber SerialNumber { get; set; } = new ME8SerialNumber();

        public string MESTVersion { get; set; }
    }

    public class ME8SerialNumber
    {
        public string SerialNumber { get; set; }
    }
}
