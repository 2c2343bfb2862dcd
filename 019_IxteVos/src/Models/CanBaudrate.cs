namespace Models
{
    /// <summary>
    /// The CAN bus speed of a profile, in kbps.
    /// </summary>
    public class CanBaudrate
    {
        public int baudRate { get; set; }
    }
}
