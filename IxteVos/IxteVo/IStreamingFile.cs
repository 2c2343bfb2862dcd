namespace IxteVo
{
    /// <summary>
    /// A file received from the unit's stream, whatever its payload type.
    /// </summary>
    public interface IStreamingFile
    {
        string Name { get; }
    }
}
