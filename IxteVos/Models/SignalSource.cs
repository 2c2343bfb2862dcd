namespace Models
{
    /// <summary>
    /// Where the catalogue describes a vehicle signal (the values of VehicleInfo's *Analog fields).
    /// </summary>
    public enum SignalSource
    {
        VehicleInfo
    }
}
