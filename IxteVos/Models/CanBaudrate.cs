namespace Models
{
    /// <summary>
    /// The CAN bus rate of a signals profile.
    /// </summary>
    public class CanBaudrate
    {
        /// <summary>
        /// kbit/s
        /// </summary>
        public int baudRate { get; set; }
    }
}
