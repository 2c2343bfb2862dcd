/*
 * Lists the possible outcomes of writing files to the device, with some names added as aliases of
 * existing values.
 */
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
        WriteFiles_Succeeded_attach,
        WriteFiles_SpeedNotZero,
        /// <summary>
        /// These names have the same value as OK, so a comparison with any of them also matches OK.
        /// </summary>
        WRITE_OK = OK,
        MT_FFSIO_NO_ERROR = OK,
        no_error = OK,
        Success = OK,
        Ok = OK,
        WriteFiles_Succeeded = OK,
        WriteFilesFailed = FAILED_TO_WRITE,
    }
}
