namespace Models
{
    /// <summary>
    /// The vehicle signal a catalogue CAN message carries.
    /// </summary>
    public enum SignalType
    {
        Speed,
        BlinkerRight,
        BlinkerLeft,
        Wipers,
        Brake,
        HighBeam,
        Reverse
    }
}
