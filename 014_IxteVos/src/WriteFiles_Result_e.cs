namespace IxteVos
{
    /// <summary>
    /// Overall outcome of writing files to the device.
    /// </summary>
    public enum WriteFiles_Result_e
    {
        OK,
        FAILED_TO_WRITE,
        FAILED_TO_SWITCH,
        FAILED_TO_VERIFY,
        SERIAL_NUMBER_CHANGED,
        UNKNOWN,
        NO_FILES_TO_WRITE,
        CONFLICT_ERROR,
    }
}
