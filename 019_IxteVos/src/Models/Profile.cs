namespace Models
{
    /// <summary>
    /// A signals profile of a catalogue vehicle.
    /// </summary>
    public class Profile
    {
    }
}
