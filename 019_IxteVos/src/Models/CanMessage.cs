namespace Models
{
    /// <summary>
    /// A CAN message of a catalogue vehicle.
    /// </summary>
    public class CanMessage
    {
    }
}
