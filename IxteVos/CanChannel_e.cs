namespace IxteVos
{
    /// <summary>
    /// The unit's CAN files: read0.can, read1.can, write0.can, write1.can.
    /// </summary>
    public enum CanChannel_e { READ_0, READ_1, WRITE_0, WRITE_1 }
}
