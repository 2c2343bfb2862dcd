/*
 * Declares the contract for a wrapper that opens a library, attaches to a unit and then exchanges
 * commands, files, file-system lists and code images with it. Every method reports its outcome as
 * a Structs.TAPI_result_e, and values come back through ref parameters. Settings such as host,
 * protocols, timeouts, verbosity and receive-thread priority are read-write properties that
 * implementers consume.
 */
using System.Collections.Generic;

namespace TAPILAN
{
    public interface ITAPILAN_Wrapper
    {
        bool bootMode { get; set; }
        Structs.Burn_Code_Protocol burnCodeProtocol { get; set; }
        Structs.FFS_Protocol ffsProtocol { get; set; }
        string Host { get; set; }
        List<Structs.Input_Criteria_Mask> inputCriteria { get; set; }
        /// <summary>
        /// Only getters are declared, so callers can observe the attached and open state through
        /// this interface but cannot set it.
        /// </summary>
        bool IsAttached { get; }
        bool IsLibOpen { get; }
        string loadDllPath { get; set; }
        Structs.Management_Protocol managementProtocol { get; set; }
        Structs.Received_Thread_Priority receiveThreadPriority { get; set; }
        Structs.Set_Code_Protocol setCodeProtocol { get; set; }
        int timeoutEndOfDownload { get; set; }
        int timeoutRxMsgs { get; set; }
        int timeoutTxMsgs { get; set; }
        bool verbosity { get; set; }
        string BurnAddress { get; set; }

        /// <summary>
        /// cb_error defaults to null, so the error callback may be omitted; the frame callback and
        /// the file name list have no default and must be supplied.
        /// </summary>
        Structs.TAPI_result_e Attach(string command, Structs.callback_ReadFrame cb_rf, List<string> fileNameList, Structs.callback_CommunicationError cb_error = null);
        Structs.TAPI_result_e burnCode(string fileName);
        /// <summary>
        /// Because progress is passed by ref, the implementation can write progress into the
        /// caller's own variable; the overload without it offers no such channel.
        /// </summary>
        Structs.TAPI_result_e burnCode(string fileName, ref Structs.TAPI_progressEvent_t progress);
        Structs.TAPI_result_e closeOnline();
        Structs.TAPI_result_e CoreDump();
        Structs.TAPI_result_e Detach();
        Structs.TAPI_result_e ForceDetach();
        /// <summary>
        /// listFFS is passed by ref, so the implementation may replace the caller's dictionary
        /// reference rather than only fill it.
        /// </summary>
        Structs.TAPI_result_e downloadFFS(ref Dictionary<string, string> listFFS);
        Structs.TAPI_result_e EraseFile(string fileName);
        /// <summary>
        /// reply is overwritten with the unit's reply, on failure as well as on success.
        /// </summary>
        Structs.TAPI_result_e eyeSphereCommand(string command, ref string reply);
        Structs.TAPI_result_e GetAbout(ref string about);
        Structs.TAPI_result_e GetAboutVersions(ref Dictionary<Structs.VersionType_e, string> versions);
        Structs.TAPI_result_e GetBootManager(ref string bootManagerVersion);
        Structs.TAPI_result_e getListFFS(ref Dictionary<string, ulong> listFFS);
        Structs.TAPI_result_e GetMestVersion(ref string version);
        Structs.TAPI_result_e GetSerialNumber(ref string sn);
        Structs.TAPI_result_e getStatus(ref Structs.TAPI_status_e status);
        Structs.TAPI_result_e libClose();
        Structs.TAPI_result_e libClose(bool force);
        Structs.TAPI_result_e libOpen();
        Structs.TAPI_result_e libOpen(bool force);
        Structs.TAPI_result_e LibReopen();
        /// <summary>
        /// Calling with no argument requests e_TRACE_BASIC.
        /// </summary>
        Structs.TAPI_result_e libTrace(Structs.TAPI_traceLevel_t traceLevel = Structs.TAPI_traceLevel_t.e_TRACE_BASIC);
        Structs.TAPI_result_e LoadApplication(string fileName);
        Structs.TAPI_result_e LoadApplication(string fileName, ref Structs.TAPI_progressEvent_t progress);
        Structs.TAPI_result_e openOnline(Structs.TAPI_VIDEO_APP_e level);
        Structs.TAPI_result_e ReadFile(string fileName, ref string reply);
        /// <summary>
        /// Same as the overload above, plus a maxsize limit given as a ulong.
        /// </summary>
        Structs.TAPI_result_e ReadFile(string fileName, ref string reply, ulong maxsize);
        Structs.TAPI_result_e readOnlineFrame(List<string> filesNameList, ref Dictionary<string, byte[]> filesDictionary, ref int frameID);
        /// <summary>
        /// Declared unsafe because it takes a raw Structs.TAPI_ffs_t pointer, so callers and
        /// implementers need an unsafe context.
        /// </summary>
        unsafe Structs.TAPI_result_e releaseFFS(Structs.TAPI_ffs_t* ffs);
        Structs.TAPI_result_e removeFile(string fileName);
        Structs.TAPI_result_e renameFile(string oldName, string newName);
        Structs.TAPI_result_e reset();
        Structs.TAPI_result_e restart();
        Structs.TAPI_result_e saveLibTrace(string traceOutFile);
        Structs.TAPI_result_e setParameters(Dictionary<Structs.ParameterTypes, object> parametersDic);
        Structs.TAPI_result_e switchApplication(string application);
        /// <summary>
        /// Overload that selects the application by enum value instead of by string name.
        /// </summary>
        Structs.TAPI_result_e switchApplication(Structs.TAPI_APPLICATION_e application);
        Structs.TAPI_result_e switchToDebug();
        Structs.TAPI_result_e UploadFFS(Dictionary<string, string> listFFS);
        Structs.TAPI_result_e WriteFile(string filePath, string data);
        /// <summary>
        /// Byte-array overload for binary data; the overload above takes the data as a string.
        /// </summary>
        Structs.TAPI_result_e WriteFile(string filePath, byte[] data);
    }
}
