/*
 * Declares sync and async reconnect callbacks returning a TapiLan result, and the three navigation
 * button kinds.
 */
using TapiLan = TAPILAN.Structs;

namespace Apps
{
    public delegate TapiLan.TAPI_result_e Callback_Reconnect();
    public delegate System.Threading.Tasks.Task<TapiLan.TAPI_result_e> Callback_ReconnectAsync();

    public enum NavigationButtonType_e
    {
        NEXT,
        BACK,
        CANCEL
    }
}
