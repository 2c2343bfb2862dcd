/*
 * Defines the outcome codes a flow can finish with, and delegates through which view models show
 * message boxes, report or close with a status, report file writes and signal whether Next is
 * allowed.
 */
using System.Windows;

namespace Apps
{
    /// <summary>
    /// Values follow member order from 0, so inserting members shifts every later value.
    /// </summary>
    public enum FinishStatus
    {
        NONE,
        ERR_LOCKED_RMA,
        NOT_FINISHED,
        ERR_SN_CHANGED,
        FINISHED,
        ERR_LOCKED_REG,
        ERR_FFS_NOT_VERIFIED,
        ERR_BIT_FLIP_FOUND,
        ERR_SN_NOT_FOUND,

        ERR_MEST_BURN_NOT_REQUIRED,
        ERR_MEST_BURN_NOT_SIDE_UNIT ,
        ERR_MEST_BURN_LOCAL_ENV ,
        ERR_MEST_BURN_NOT_VERIFIED ,
        ERR_MEST_BURN_DEBUG_MODE ,

        ERR_UNSUPPORTED_PRODUCT,
        ERR_CONNECTIVITY_ISSUE,
        gIgnored,
        PassWithExit,
        FailForceRetry,
        OPEN_WIZARD
    }
}

namespace Apps.MVVM
{
    /// <summary>
    /// The parameters and defaults mirror MessageBox.Show, so that method can be passed directly.
    /// </summary>
    public delegate MessageBoxResult MessageDelegate(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None);
    public delegate void SetFinishStatusDelegate(FinishStatus finishStatus);
    public delegate void LastWriteChangedDelegate(IxteVos.WriteFiles_Result_e result);  
    /// <summary>
    /// warningInClose defaults to false.
    /// </summary>
    public delegate void CloseDelegate(FinishStatus finishStatus, bool warningInClose = false);
    public delegate void IsNextValidatedDelegate(bool valid);
}
