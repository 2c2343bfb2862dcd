using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.IO;
using TAPI_result_e = TAPILAN.Structs.TAPI_result_e;

namespace TAPILAN
{
    public partial class TAPILAN_Wrapper : ITAPILAN_Wrapper
    {
        // private members
        private static TAPILAN_Wrapper _instance = null;

        // Configuration parameters
        private Boolean _bootMode;                                  
        private Structs.FFS_Protocol _ffsProtocol;                  
        private List<Structs.Input_Criteria_Mask> _inputCriteria;   
        private Structs.Set_Code_Protocol _setCodeProtocol;         
        private Structs.Burn_Code_Protocol _burnCodeProtocol;       
        private Structs.Management_Protocol _managementProtocol;    
        private Structs.Received_Thread_Priority _receiveThreadPriority;    
        private int _timeoutRxMsgs;                                 
        private int _timeoutTxMsgs;                                 
        private int _timeoutEndOfDownload;                          
        private string _loadDllPath;                                
        private Boolean _verbosity;                                 
        private int _retryNumber;
        private string _host;
        private string _burnAddress;

        private Thread _readFrames = null;              // thread to read frames
        private Boolean _readFramesAllowed = false;     // flag to stop thread

        // Library membares
        // default parameters
        private StringBuilder ErrorTrace;
        private StringBuilder LibOutTrace;

        public Structs.TAPI_libTrace_t defaultTrace;

        // const
        private const string _defaultPath = ".\\plugins\\";
        private const int _defaultRx = 4000;
        private const int _defaultTx = 200;
        private const Structs.Management_Protocol _defaultProtocol = Structs.Management_Protocol.try_all;
        private const Boolean _defaultBootMode = false;
        private const Structs.FFS_Protocol _defaultFFSProtocol = Structs.FFS_Protocol.FFSProtocol3;
        private const Structs.Set_Code_Protocol _defaultSetCodeProtocol = Structs.Set_Code_Protocol.code;           
        private const Structs.Burn_Code_Protocol _defaultBurnCodeProtocol = Structs.Burn_Code_Protocol.mcf;               
        private const Structs.Received_Thread_Priority _defaultThreadPriority = Structs.Received_Thread_Priority.HIGHEST;      
        private const int _defaultDownloadTimeout = 50000;               
        private const Boolean _defaultVerbosity = true;
        private const int _defaultFileMaxSize = 60000;      // default max size of the files
        private const int _defaultAboutMaxSize = 5000;      // default max size of the about
        private const int _defaultRetryNumber = 5;          // default number of retry
        private const string _defaultHost = "169.254.0.1";
        private const string _defaultBurn = "0x00000000";

        // strings
        private const string _operationalAppString = "AWS2 :";
        private const string _videoRAWLevelString = "AWS2 DrawRpc: enabled=true General: GVP: workload=AWS2 logImages=GeneralExp_level2 FCWApplication=AWS2 CAN1Write: fsOverCanFiles=/proc/prepsys/GeneralExp_level2.pgm blockingReclaim=true enableFsOverCan=true bufferSize=4096 maxMsgPerFrame=4096 queueSize=8";
        private const string _videoLevel0String = "AWS2 General: GVP: workload=AWS2 logImages=GeneralExp_level0 FCWApplication=AWS2 CAN1Write: bufferSize=4096 maxMsgPerFrame=4096 fsOverCanFiles=/proc/prepsys/GeneralExp_level0.pgm blockingReclaim=true enableFsOverCan=true DrawRpc: enabled=true";
        private const string _videoLevel1String = "AWS2 DrawRpc: enabled=true General: GVP: workload=AWS2 logImages=GeneralExp_level1 FCWApplication=AWS2 CAN1Write: fsOverCanFiles=/proc/prepsys/GeneralExp_level1.pgm blockingReclaim=true enableFsOverCan=true bufferSize=4096 maxMsgPerFrame=4096 queueSize=8";
        private const string _videoLevel2String = "AWS2 DrawRpc: enabled=true General: GVP: workload=AWS2 logImages=GeneralExp_level2 FCWApplication=AWS2 CAN1Write: fsOverCanFiles=/proc/prepsys/GeneralExp_level2.pgm blockingReclaim=true enableFsOverCan=true bufferSize=4096 maxMsgPerFrame=4096 queueSize=8";
        private const string _videoLevel3String = "AWS2 DrawRpc: enabled=true General: GVP: workload=AWS2 logImages=GeneralExp_level3 FCWApplication=AWS2 CAN1Write: fsOverCanFiles=/proc/prepsys/GeneralExp_level3.pgm blockingReclaim=true enableFsOverCan=true bufferSize=4096 maxMsgPerFrame=4096 queueSize=8";
        private const string _videoTACString = "AWS2TAC DrawRpc: enabled=true  General: yaw=0 grabbingShift=27 meioConfigFile=etc/TAC/meio.cfg : mode=12 AGCReadFromFlash=true AGCFlashFilename=etc/TAC/MicronAGCParams.txt GVP: workload=AWS2 logImages=GeneralExp_level0 CAN1Write: fsOverCanFiles=/proc/prepsys/GeneralExp_level0.pgm,/dev/car/signals.pgm,/proc/brain/draw.rpc blockingReclaim=true enableFsOverCan=true bufferSize=1024 maxMsgPerFrame=2048 queueSize=8";

        private const string _levelRawFileName = "/proc/prepsys/GeneralExp_level2.pgm";
        private const string _level0FileName = "/proc/prepsys/ColorExp0_global_tm_pyr_L0.pgm";
        private const string _level1FileName = "/proc/prepsys/GeneralExp_level1.pgm";
        private const string _level2FileName = "/proc/prepsys/GeneralExp_level2.pgm";
        private const string _level3FileName = "/proc/prepsys/GeneralExp_level3.pgm";
        private const string _TACFileName = "/proc/prepsys/GeneralExp_level0.pgm";

        public TAPI_result_e GetBootManager(ref string bootManagerVersion)
        {
            return TAPI_result_e.e_RESULT_OK;
        }

        public TAPI_result_e ForceDetach()
        {
            try
            {
                return TAPI_Detach();
            }
            catch
            {
                return TAPI_result_e.e_RESULT_ERROR;
            }
        }

        /// <summary>
        /// Instance of TAPILAN_Wrapper
        /// </summary>
        public static TAPILAN_Wrapper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TAPILAN_Wrapper();
                }
                return _instance;
            }
        }
        #region TAPILAN Method Constructors



        private TAPILAN_Wrapper()
            : this(false, _defaultFFSProtocol, getDefaultInputCriteria(), _defaultSetCodeProtocol, _defaultBurnCodeProtocol,
                _defaultProtocol, _defaultThreadPriority, _defaultRx, _defaultTx, _defaultDownloadTimeout, _defaultPath,
                _defaultVerbosity, _defaultRetryNumber,_defaultHost, _defaultBurn)
        { }

        private TAPILAN_Wrapper(string loadDllPath)
            : this(loadDllPath, _defaultRx, _defaultTx)
        { }

        private TAPILAN_Wrapper(string loadDllPath, int timeoutRxMsgs, int timeoutTxMsgs)
            : this(loadDllPath, Structs.Management_Protocol.try_all, timeoutRxMsgs, timeoutTxMsgs)
        { }

        private TAPILAN_Wrapper(string loadDLLPath, Structs.Management_Protocol managementProtocol, int timeoutRxMsgs, int timeoutTxMsgs)
            : this(false, _defaultFFSProtocol, getDefaultInputCriteria(), _defaultSetCodeProtocol, _defaultBurnCodeProtocol,
                managementProtocol, _defaultThreadPriority, timeoutRxMsgs, timeoutTxMsgs, _defaultDownloadTimeout, loadDLLPath,
                _defaultVerbosity, _defaultRetryNumber, _defaultHost, _defaultBurn)
        { }

        // TAPI settings string, host and burn address are filled in by libConfig
        private string _configurationString = ".type = TAPIEthernet\n" +
            "HWAssistedUDPAcceleration = false\n" +
            "reconnectionTimeout=10000 \n" +
            "allowAsyncCoreDump = true\n" +
            "allowFastFrameMerge = false\n" +
            "allowIllegalCodeFile = true\n" +
            "defaultOperationsTimeout = 15000\n" +
            "inputCriteria = {{ \"USE_CATALOG\", \"USE_HEURISTIC\" }}\n" +
            "prefetchMode = false\n" +
            "retryReadOnlineFrame = true\n" +
            "vihStreamingFrameFileRoots = {{  }}\n" +
            "listenOnPort = 4747\n" +
            "host = {0}\n" +
            "burnAddress = {1}";

        private TAPILAN_Wrapper(Boolean bootMode, Structs.FFS_Protocol ffsProtocol, List<Structs.Input_Criteria_Mask> inputCriteria,
            Structs.Set_Code_Protocol setCodeProtocol, Structs.Burn_Code_Protocol burnCodeProtocol, Structs.Management_Protocol managementProtocol,
            Structs.Received_Thread_Priority receiveThreadPriority, int timeoutRxMsgs, int timeoutTxMsgs, int timeoutEndOfDownload,
            string loadDllPath, Boolean verbosity, int retryNumber, string host, string burnAddress)
        {
            _bootMode = bootMode;
            _ffsProtocol = ffsProtocol;
            _inputCriteria = inputCriteria;
            _setCodeProtocol = setCodeProtocol;
            _burnCodeProtocol = burnCodeProtocol;
            _managementProtocol = managementProtocol;
            _receiveThreadPriority = receiveThreadPriority;
            _timeoutRxMsgs = timeoutRxMsgs;
            _timeoutTxMsgs = timeoutTxMsgs;
            _timeoutEndOfDownload = timeoutEndOfDownload;
            _loadDllPath = loadDllPath;
            _verbosity = verbosity;
            _retryNumber = retryNumber;
            _host = host;
            _burnAddress = burnAddress;

            // An optional local file replaces the default TAPI settings string
            if (System.IO.File.Exists("TapiConfig.txt"))
            {
                // Taken as it stands: its braces are escaped for the formatting in libConfig.
                _configurationString = System.IO.File.ReadAllText("TapiConfig.txt").Replace("{", "{{").Replace("}", "}}");
            }

            TAPI_result_e status = libOpen();
            if (status != TAPI_result_e.e_RESULT_OK && status != TAPI_result_e.e_RESULT_LIB_ALREADY_OPENED)
            {
                throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_DLL_Missing_Exception, status);
            }
        }

        #endregion

        /// <summary>
        /// TAPI_LibOpen: Open TAPI library
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_LibOpen();

        /// <summary>
        /// TAPI_LibClose: Closes TAPI library
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_LibClose();

        /// <summary>
        /// TAPI_LibConfig: Configures TAPI library using a TAPI settings string
        /// </summary>
        /// <param name="string configuration">TAPI settings string</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_LibConfig(string configuration);

        /// <summary>
        /// TAPI_LibReleaseFFS: Releases a TAPI_ffs_t data structure this FFS represents.
        /// </summary>
        /// <param name="ref Structs.TAPI_ffs_t myFFS">Application file system to release</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_LibReleaseFFS(ref Structs.TAPI_ffs_t myFFS);

        /// <summary>
        /// TAPI_LibReleaseOutputFrame: Releases a TAPI_outputFrame_t data structure and all internal resources associated to it.
        /// </summary>
        /// <param name="Structs.TAPI_outputFrame_t* outputFrame">Output frame to release</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_LibReleaseOutputFrame(Structs.TAPI_outputFrame_t* outputFrame);

        /// <summary>
        /// TAPI_LibReleaseInputFrame: Releases a TAPI_inputFrame_t data structure and all internal resources associated to it.
        /// </summary>
        /// <param name="Structs.TAPI_inputFrame_t* inputFrame">Input frame to release</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_LibReleaseInputFrame(Structs.TAPI_inputFrame_t* inputFrame);

        /// <summary>
        /// TAPI_Debug: Does nothing on older EyeQ Applications, but on EyeQ Debug apps, stops the processing and switch to debug. 
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_Debug();

        /// <summary>
        /// TAPI_BurnCode: Downloads COFF image and burns it to EyeQ FLASH memory (Manual download). 
        /// </summary>
        /// <param name="string filename">COFF file name</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress events callback</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_BurnCode(string filename, ref Structs.TAPI_progressEvent_t progress);

        /// <summary>
        /// TAPI_LoadApplication: Downloads COFF image and burns it to EyeQ Ram memory (Manual download).
        /// </summary>
        /// <param name="string filename">COFF file name</param>
        /// <param name="string commandLine">Command line to send to code</param>
        /// <param name="Structs.TAPI_inputFrame_t* initialState">Initial state to apply when the code starts</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress events callback</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_LoadApplication(string filename, string commandLine, Structs.TAPI_inputFrame_t* initialState, ref Structs.TAPI_progressEvent_t progress);

        /// <summary>
        /// TAPI_Reset: Reset Eye Q. EyeQ will stop all processing (typically: all internal threads are stopped) and reset will be performed. 
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_Reset();

        /// <summary>
        /// TAPI_Restart : Restarts the TAPI
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_Restart();

        /// <summary>
        /// TAPI_Status: Reports TAPI library state
        /// </summary>
        /// <param name="ref Structs.TAPI_status_e eyeq_status">Current status, possible values aboves</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_Status(ref Structs.TAPI_status_e eyeq_status);

        /// <summary>
        /// TAPI_EyeSphereCommand: Executes a command on the EyeSphere of the EyeQ TAPI.
        /// </summary>
        /// <param name="StringBuilder reply">Reply from the EyeSphere (NULL if not required)</param>
        /// <param name="uint* replySize">(in / out) Size of reply buffer</param>
        /// <param name="string request">Request to the EyeSphere</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_EyeSphereCommand(StringBuilder reply, uint* replySize, string request);

        /// <summary>
        /// TAPI_About: Report various version informations related to the TAPI application. 
        /// </summary>
        /// <param name="StringBuilder reply">Report about versions (NULL if not required)</param>
        /// <param name="uint* replySize">(in / out) Size of reply buffer</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_About(StringBuilder reply, uint* replySize);


        /// <summary>
        /// TAPI_SwitchApplication: Reload a another EyeQ application without downloading it. 
        /// </summary>
        /// <param name="string request"> Name of the EyeQ “pre-loaded” application to run</param>
        /// <param name="Structs.TAPI_inputFrame_t* initialState">Initial state to apply when the code starts</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress events callback</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_SwitchApplication(string request, Structs.TAPI_inputFrame_t* initialState, Structs.TAPI_progressEvent_t progress);

        /// <summary>
        /// TAPI_WriteFile: Write a file on the flash file system
        /// </summary>
        /// <param name="string name"> Name of the file</param>
        /// <param name="byte[] data">Data to be written</param>
        /// <param name="uint size">>Size of the data block in bytes</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_WriteFile(string name, string data, uint size, Structs.TAPI_progressEvent_t progress);

        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_WriteFile(string name, byte[] data, uint size, Structs.TAPI_progressEvent_t progress);

        /// <summary>
        /// TAPI_ReadFile: Read a file on the flash file system
        /// </summary>
        /// <param name="string name"> Name of the file</param>
        /// <param name="StringBuilder data">Data to be read</param>
        /// <param name="uint* size">(in / out) Size of the data block in bytes</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_ReadFile(string name, StringBuilder data, uint* size, byte[] progress);

        /// <summary>
        /// TAPI_EraseFile: Erase a flash mcf file from flash.
        /// </summary>
        /// <param name="string name"> Name of the file</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_EraseFile(string name, Structs.TAPI_progressEvent_t prog);

        /// <summary>
        /// TAPI_RemoveFile: Remove a flash mcf file from flash.
        /// </summary>
        /// <param name="string name"> Name of the file</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_RemoveFile(string name, Structs.TAPI_progressEvent_t progress);         

        /// <summary>
        /// TAPI_RenameFile: Rename a file in the FFS.
        /// </summary>
        /// <param name="string oldName"> Current name of the file</param>
        /// <param name="string newName"> New name of the file</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_RenameFile(string oldName, string newName, Structs.TAPI_progressEvent_t prog);

        /// <summary>
        /// TAPI_ListFFS:  List the whole Flash File System (FFS) in flash memory. 
        /// </summary>
        /// <param name="Structs.TAPI_ffs_t** myFFS">(out) FFS image from flash</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_ListFFS([In, Out] Structs.TAPI_ffs_t** myFFS, Structs.TAPI_progressEvent_t prog);

        /// <summary>
        /// TAPI_ReadFFS: Read the whole Flash File System (FFS) in flash memory. 
        /// </summary>
        /// <param name="Structs.TAPI_ffs_t** myFFS">(out) FFS image from flash</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_ReadFFS([In, Out] Structs.TAPI_ffs_t** myFFS, Structs.TAPI_progressEvent_t prog);

        /// <summary>
        /// TAPI_WriteFFS: Write a Flash File System (FFS): all existing mcf files in the FFS are updated with the TAPI_ffs_t provided.
        /// </summary>
        /// <param name="Structs.TAPI_ffs_t* ffs">FFS image to write</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_WriteFFS([In, Out] Structs.TAPI_ffs_t* myFFS, Structs.TAPI_progressEvent_t prog);

        /// <summary>
        /// TAPI_ReadOnlineFrame: Reads an online frame though Eye Q to PC communication media.
        /// </summary>
        /// <param name="Structs.TAPI_outputFrame_t** outputFrame">(out) Output frame</param>
        /// <param name="Structs.TAPI_inputFrame_t** inputFrame">(out) Input frame</param>
        /// <param name="Structs.timeval* timeout">(in) Maximum waiting time to receive the frame</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_ReadOnlineFrame(Structs.TAPI_outputFrame_t** outputFrame, Structs.TAPI_inputFrame_t** inputFrame, Structs.timeval* timeout);

        /// <summary>
        /// TAPI_Attach: Executes a command on EyeQ to which TAPI is attached.
        /// </summary>
        /// <param name="string commandLine">EyeQ run command line</param>
        /// <param name="uint commandLineBufferSize">(in) Size of buffer containing command line</param>
        /// <param name="Structs.TAPI_outputFrame_t** initialOutput">Output frame containing EyeQ status at the time of attach - optional</param>
        /// <param name="Structs.TAPI_inputFrame_t* initialState">Initial state to apply when the code starts</param>
        /// <param name="Structs.timeval* timeout">(in) Maximum waiting time to receive the frame</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_Attach(string commandLine, uint commandLineBufferSize, Structs.TAPI_outputFrame_t** initialOutput, Structs.TAPI_inputFrame_t* initialState, Structs.timeval* timeout);

        /// <summary>
        /// TAPI_Detach: Detach TAPI from attached application.
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_Detach();

        /// <summary>
        /// TAPI_OpenOnline: Opens the TAPI communication with Eye Q.
        /// </summary>
        /// <param name="string onlineSettings">TAPI settings specific for online (i.e. connected to a real EyeQ)</param>
        /// <param name="string commandLine">Command line to send to the EyeQ application</param>
        /// <param name="Structs.TAPI_outputFrame_t*First* initialOutput">Output frame containing EyeQ status at the time of attach - optional</param>
        /// <param name="Structs.TAPI_inputFrame_t* initialState">Initial state to apply when the code starts</param>
        /// <param name="Structs.timeval* timeout">(in) Maximum waiting time to receive the frame</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern Structs.TAPI_result_e TAPI_OpenOnline(string onlineSettings, string commandLine, Structs.TAPI_outputFrame_t** initialOutput, Structs.TAPI_inputFrame_t* initialState, Structs.timeval* timeout);


        /// <summary>
        /// TAPI_CloseOnline: Closes a previously opened TAPI_ONLINE session.
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_CloseOnline();


        /// <summary>
        /// TAPI_CoreDump: Upload core dump file from the DSP cores of EyeQ. This file contains a 16 bytes header (EYEQ3_CORE_DUMP + EyeQ version) followed by the core dump file concatenation of all Eye Q DSP cores' sidecars of the last run.
        /// </summary>
        /// <param name="string filename"> Name of dump file to write</param>
        /// <param name="Structs.TAPI_progressEvent_t progress">Progress to be reported</param>
        /// <returns>returns TAPI_result_e</returns>
        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_CoreDump(string filename, Structs.TAPI_progressEvent_t progress);

        [DllImport("TAPISim2.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern Structs.TAPI_result_e TAPI_LibTrace(ref Structs.TAPI_libTrace_t trace);


        #region TAPILAN Methods
        /// <summary>
        /// libOpen : Open library and Configure it with a default TAPI setting string
        /// </summary>
        /// <param name="force">If the force parameter is true, open library even if it is already open</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e libOpen(Boolean force)
        {
            // check if lib already open
            if (IsLibOpen && !force)
            {
                return TAPI_result_e.e_RESULT_OK;
            }

            // Open library
            TAPI_result_e status = TAPI_LibOpen();

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                status = libConfig();
            }

            // Change IsLibOpen flag
            if (status == TAPI_result_e.e_RESULT_OK)
            {
                IsLibOpen = true;
            }

            return status;
        }
        public TAPI_result_e libOpen()
        {
            return libOpen(false);
        }

        /// <summary>
        /// restart: Restarts the TAPI
        /// </summary>
        /// <returns></returns>
        public TAPI_result_e restart()
        {
            return TAPI_Restart();
        }

        /// <summary>
        /// libClose: Close library safely
        /// </summary>
        /// <param name="force">If the force parameter is true, close library even if it is already close</param>
        /// <returns></returns>
        public TAPI_result_e libClose(Boolean force)
        {
            // Verif if the is open
            if (!IsLibOpen && !force)
            {
                return TAPI_result_e.e_RESULT_OK;
            }

            // Close library
            TAPI_result_e status = TAPI_LibClose();

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                IsLibOpen = false;
            }

            return status;
        }
        public TAPI_result_e libClose()
        {
            return libClose(false);
        }

        /// <summary>
        /// LibReopen: closes and opens the lib.
        /// It's implemented like this because tests use the Attach function 
        /// and wants the TAPI to close correctly.
        /// </summary>
        /// <returns></returns>
        public TAPI_result_e LibReopen()
        {
            if (this.IsAttached)
            {
                Detach();
                IsAttached = false;
            }

            libClose(true);

            return libOpen(true);
        }

        /// <summary>
        /// getStatus: Get status of the TAPI lib
        /// </summary>
        /// <param name="ref status">Input parameter that will be updated with the status</param>
        /// <returns></returns>
        public TAPI_result_e getStatus(ref Structs.TAPI_status_e status)
        {
            return TAPI_Status(ref status);
        }

        /// <summary>
        /// switchToDebug: Does nothing on older EyeQ Applications, but on EyeQ Debug apps, stops the processing and switch to debug.
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e switchToDebug()
        {
            return TAPI_Debug();
        }

        /// <summary>
        /// burnCode: Downloads COFF image and burns it to EyeQ FLASH memory (Manual download)
        /// </summary>
        /// <param name="string fileName">COFF file name</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e burnCode(string fileName)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            return TAPI_BurnCode(fileName, ref progress);     
        }

        /// <summary>
        /// libTrace: Changes trace level of the Library
        /// </summary>
        /// <param name="Structs.TAPI_traceLevel_t traceLevel">Trace level of the lib</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e libTrace(Structs.TAPI_traceLevel_t traceLevel = Structs.TAPI_traceLevel_t.e_TRACE_BASIC)
        {
            defaultTrace = new Structs.TAPI_libTrace_t();
            defaultTrace.fout = defaultTraceOutFunction;
            defaultTrace.ferr = defaultTraceErrorFunction;
            defaultTrace.traceLevel = traceLevel;
            LibOutTrace = new StringBuilder();

            return TAPI_LibTrace(ref defaultTrace);
        }


        /// <summary>
        /// libTrace: saveLibTrace saves the libOutTrace string into a file at the directory "Logs" under the specified path
        /// </summary>
        /// <param name="traceOutFile">Path for the file.</param>
        /// <returns>TAPI_result_e status</returns>
        public TAPI_result_e saveLibTrace(String traceOutFile)
        {
            try
            {
                // Create a new directory if does not exist
                DirectoryInfo Directory = System.IO.Directory.CreateDirectory("Logs");
                string file = Path.Combine(Directory.FullName, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + traceOutFile);
                // Access the new Directory and write in a file the Lib output trace from the TapiLib and clear the LibOutTrace
                System.IO.File.WriteAllText(file, LibOutTrace.ToString());
                LibOutTrace.Clear();
            }
            catch (Exception)
            {
                return TAPI_result_e.e_RESULT_WRITE_FILE_FAILED;
            }
            return TAPI_result_e.e_RESULT_OK;
        }
        /// <summary>
        /// burnCode: Downloads COFF image and burns it to EyeQ FLASH memory (Manual download)
        /// </summary>
        /// <param name="string fileName">COFF file name</param>
        /// <param name="TAPI_progressEvent_t progress">Progress events callback</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e burnCode(string fileName, ref Structs.TAPI_progressEvent_t progress)
        {
            return TAPI_BurnCode(fileName, ref progress);
        }

        /// <summary>
        /// LoadApplication: Downloads COFF image and burns it to EyeQ Ram memory (Manual download)
        /// </summary>
        /// <param name="string fileName">COFF file name</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e LoadApplication(string fileName)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            return TAPI_LoadApplication(fileName, null, null, ref progress);
        }

        /// <summary>
        /// LoadApplication: Downloads COFF image and burns it to EyeQ Ram memory (Manual download)
        /// </summary>
        /// <param name="string fileName">COFF file name</param>
        /// <param name="TAPI_progressEvent_t progress">Progress events callback</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e LoadApplication(string fileName, ref Structs.TAPI_progressEvent_t progress)
        {
            return TAPI_LoadApplication(fileName, null, null, ref progress);               
        }

        /// <summary>
        /// reset
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e reset()
        {
            return TAPI_Reset();
        }

        /// <summary>
        /// ReadFile (READ_MESSAGE)
        /// </summary>
        /// <param name="string fileName">File name</param>
        /// <param name="string reply"> out string with the result</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e ReadFile(string fileName, ref string reply)
        {
            // Fix bug caused by an internal bug on TAPI : 
            // If the the file name is in configuration files (etc/), the file size may do not equal to 0x7FFFFFFF
            // so, we get the file size from the listFFS
            // If we talk about Aws_setup file, we want to support the 0x7FFFFFFF
            if (!fileName.Contains("etc/"))
            {
                 return ReadFile(fileName, ref reply, _defaultFileMaxSize, 1);
            }

            Dictionary<string, ulong> ffs = new Dictionary <string, ulong>();
            TAPI_result_e status = getListFFS(ref ffs);

            if (status != TAPI_result_e.e_RESULT_OK)
            {
                return status;
            }

            if (!ffs.ContainsKey(fileName))
            {
                return TAPI_result_e.e_RESULT_NO_SUCH_FILE;
            }

            return ReadFile(fileName, ref reply, ffs[fileName]);
        }

        /// <summary>
        /// ReadFile using a maximum size (READ_MESSAGE)
        /// </summary>
        /// <param name="string fileName">File name</param>
        /// <param name="string reply"> out string with the result</param>
        /// <param name="ulong maxsize"> max size of the file</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e ReadFile(string fileName, ref string reply, ulong maxsize)
        {
            return ReadFile(fileName, ref reply, maxsize, _retryNumber);
        }

        /// <summary>
        /// ReadFile using a maximum size and retry with always the same buffer size (READ_MESSAGE)
        /// </summary>
        /// <param name="string fileName">File name</param>
        /// <param name="string reply"> out string with the result</param>
        /// <param name="ulong maxsize"> max size of the file</param>
        /// <param name="int retry"> number of retries before returning with an error</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e ReadFile(string fileName, ref string reply, ulong maxsize, int retry)
        {
            StringBuilder EyeQList = new StringBuilder((int)maxsize);

            TAPI_result_e status = TAPI_result_e.e_RESULT_ERROR;
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();

            uint uSize = (uint)EyeQList.Capacity;

            for (int i = 0; i < retry; i++)
            {
                // return the size of the string
                status = TAPI_ReadFile(fileName, EyeQList, &uSize, null);

                if (status == TAPI_result_e.e_RESULT_OK)
                {
                    reply = EyeQList.Remove((int)uSize, EyeQList.Length - (int)uSize).ToString();
                    break;
                }

                // try doesn't success
                if (i + 1 == retry)
                {
                    break;
                }

                Thread.Sleep(_defaultTx);
            }

            return status;
        }

        /// <summary>
        /// WriteFile (WRITE_MESSAGE)
        /// </summary>
        /// <param name="string filePath">Path of the file</param>
        /// <param name="string data">Data to write in a file</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e WriteFile(string filePath, string data)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            TAPI_result_e status = TAPI_result_e.e_RESULT_UNKNOWN_STATUS;


            uint size = Convert.ToUInt32(data.Length);

            // Retry mechanism (5 times)
            for (int i = 0; i < _retryNumber; i++)
            {
                status = TAPI_WriteFile(filePath, data, size, progress);

                if (status == TAPI_result_e.e_RESULT_OK)
                {
                    return status;
                }
                Thread.Sleep(1000);
            }
            return status;
        }

        /// <summary>
        /// WriteFile (WRITE_MESSAGE)
        /// </summary>
        /// <param name="string filePath">Path of the file</param>
        /// <param name="byte[] data">Data to write in a file</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e WriteFile(string filePath, byte[] data)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            TAPI_result_e status = TAPI_result_e.e_RESULT_UNKNOWN_STATUS;

            uint size = Convert.ToUInt32(data.Length);

            // Retry mechanism (5 times)
            for (int i = 0; i < _retryNumber; i++)
            {
                status = TAPI_WriteFile(filePath, data, size, progress);

                if (status == TAPI_result_e.e_RESULT_OK)
                {
                    return status;
                }
                Thread.Sleep(1000);
            }
            return status;
        }

        /// <summary>
        /// eyeSphereCommand: Executes a command on the EyeSphere of the EyeQ TAPI
        /// </summary>
        /// <param name="string command">command to execute on the EyeSphere</param>
        /// <param name="string reply">reply from the EyeSphere</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e eyeSphereCommand(string command, ref string reply)
        {
            StringBuilder EyeQList = new StringBuilder(_defaultFileMaxSize);
            uint uSize = Convert.ToUInt32(EyeQList.Capacity);
            TAPI_result_e status = TAPI_EyeSphereCommand(EyeQList, &uSize, command);
            reply = EyeQList.ToString();
            return status;
        }

        /// <summary>
        /// GetAbout report various version informations (HIMM version, Board version, Brain version, ...ect )
        /// </summary>
        /// <param name="ref about"></param>
        /// <returns></returns>
        public unsafe TAPI_result_e GetAbout(ref string about)
        {
            StringBuilder SBa = new StringBuilder(_defaultAboutMaxSize);
            uint uSize = Convert.ToUInt32(SBa.Capacity);
            TAPI_result_e status = TAPI_About(SBa, &uSize);
            about = SBa.ToString();
            return status;
        }

        /// <summary>
        /// GetMestVersion gets only the mest version from the about
        /// </summary>
        /// <param name="ref version"></param>
        /// <returns></returns>
        public TAPI_result_e GetMestVersion(ref string version)
        {
            string about = string.Empty;
            TAPI_result_e status = GetAbout(ref about);

            if (status != TAPI_result_e.e_RESULT_OK)
            {
                version = string.Empty;
            }
            else
            {
                version = getVersionFromString(about);
            }
            return status;
        }

        /// <summary>
        /// GetAboutVersions returns a Dictionary with the versions from the About.
        /// </summary>
        /// <param name="ref version"></param>
        /// <returns></returns>
        public TAPI_result_e GetAboutVersions(ref Dictionary<Structs.VersionType_e, string> versions)
        {
            versions.Clear();

            string about = string.Empty;
            TAPI_result_e status = GetAbout(ref about);

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                getVersionsFromString(about, ref versions);
            }

            return status;
        }

        /// <summary>
        /// switchApplication change the actual application
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public TAPI_result_e switchApplication(Structs.TAPI_APPLICATION_e application)
        {
            TAPI_result_e status;

            switch (application)
            {
                case Structs.TAPI_APPLICATION_e.e_OPERATIONAL_APP:
                    status = switchApplication(_operationalAppString);
                    break;

                case Structs.TAPI_APPLICATION_e.e_VIDEO_APP:
                    status = switchApplication(_videoRAWLevelString);
                    break;

                default:
                    status = Structs.TAPI_result_e.e_RESULT_NOT_SUPPORTED_APPLICATION;
                    break;
            }

            return status;
        }

        /// <summary>
        /// switchApplication change the actual application by command line
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public unsafe TAPI_result_e switchApplication(string application)
        {
            return TAPI_SwitchApplication(application, null, getDefaultProgressEvent());
        }

        /// <summary>
        /// GetSerialNumber gets the serial number from the otp file
        /// </summary>
        /// <param name="ref sn"></param>
        /// <returns></returns>
        public TAPI_result_e GetSerialNumber(ref string sn)
        {
            string otp = string.Empty;

            TAPI_result_e status = ReadFile(@"OTP/SN.txt", ref otp, 200);

            if (status != TAPI_result_e.e_RESULT_OK)
            {
                sn = string.Empty;
                return status;
            }

            sn = OTP2SN(otp);

            if (sn == string.Empty)
            {
                return TAPI_result_e.e_RESULT_ERROR;
            }
            
            return TAPI_result_e.e_RESULT_OK;
        }

        /// <summary>
        /// UploadFFS : Upload the FFS from the PC to the board
        /// </summary>
        /// <param name="Dictionary of the FFS"></param>
        /// <returns></returns>
        public unsafe TAPI_result_e UploadFFS(Dictionary<string, string> listFFS)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            TAPI_result_e status = TAPI_result_e.e_RESULT_UNKNOWN_STATUS;

            Structs.TAPI_file_t[] FFSfiles = new Structs.TAPI_file_t[listFFS.Count];
            int i = 0;

            foreach (KeyValuePair<string, string> kvp in listFFS)
            {
                // SetName and SetData fill buffers that must exist: the name's is zeroed past its
                // text, and both are freed once the library has read them.
                FFSfiles[i].name = (byte*)Marshal.AllocHGlobal(kvp.Key.Length + 1);
                FFSfiles[i].name[kvp.Key.Length] = 0;
                FFSfiles[i].data = (void*)Marshal.AllocHGlobal(kvp.Value.Length);
                FFSfiles[i].size = (ulong)kvp.Value.Length;
                FFSfiles[i].SetName(kvp.Key);
                FFSfiles[i].SetData(kvp.Value);
                i++;
            }

            Structs.TAPI_ffs_t FFS = new Structs.TAPI_ffs_t();
            FFS.numFiles = (uint)listFFS.Count;

            // The array stays pinned while the library reads it.
            fixed (Structs.TAPI_file_t* p = FFSfiles)
            {
                FFS.files = p;
                status = TAPI_WriteFFS(&FFS, progress);
            }

            foreach (Structs.TAPI_file_t file in FFSfiles)
            {
                Marshal.FreeHGlobal((IntPtr)file.name);
                Marshal.FreeHGlobal((IntPtr)file.data);
            }

            return status;
        }

        /// <summary>
        /// downloadFFS : Download the FFS from the board to the PC
        /// </summary>
        /// <param name="Dictionary of the FFS"></param>
        /// <returns></returns>
        public TAPI_result_e downloadFFS(ref Dictionary<string, string> listFFS)
        {
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();
            TAPI_result_e status = TAPI_result_e.e_RESULT_UNKNOWN_STATUS;

            string data = string.Empty;

            string pratterFile = string.Empty;

            Dictionary<string, ulong> ffs = new Dictionary<string, ulong>();
            status = getListFFS(ref ffs);

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                listFFS.Clear();
                foreach (KeyValuePair<string, ulong> kvp in ffs)
                {
                    string readFile = string.Empty;
                    TAPI_result_e readStatus = ReadFile(kvp.Key, ref readFile, kvp.Value);

                    if (readStatus == TAPI_result_e.e_RESULT_OK)
                    {
                        listFFS.Add(kvp.Key, readFile);
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// EraseFile : Delete a flash mcf file from flash.
        /// </summary>
        /// <param name="fileName">File name to erase from Flash File System</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e EraseFile(string fileName)
        {
            if (fileExist(fileName) == false)
            {
                return TAPI_result_e.e_RESULT_NO_SUCH_FILE;
            }
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();

            return TAPI_EraseFile(fileName, progress);
        }

        /// <summary>
        /// RemoveFile : Remove a flash mcf file from flash.
        /// </summary>
        /// <param name="fileName">File name to remove from Flash File System</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e removeFile(string fileName)
        {
            if (fileExist(fileName) == false)
            {
                return TAPI_result_e.e_RESULT_NO_SUCH_FILE;
            }
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();

            return TAPI_RemoveFile(fileName, progress); 
        }

        /// <summary>
        /// RenameFile : Rename a mcf file in FFS.
        /// </summary>
        /// <param name="fileName">Current file name</param>
        /// <param name="fileName">New file name</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e renameFile(string oldName, string newName)
        {
            if (fileExist(oldName) == false)
            {
                return TAPI_result_e.e_RESULT_NO_SUCH_FILE;
            }
            Structs.TAPI_progressEvent_t progress = getDefaultProgressEvent();

            return TAPI_RenameFile(oldName, newName, progress);  
        }

        // on line ///////////////////////
        /// <summary>
        /// readOnlineFrame: readOnlineFrame
        /// </summary>
        /// <param name="List string filesNameList">List of the filename to get in online</param>
        /// <param name="Dictionary<string, byte[]> filesDictionary">Dictionary of the filename queried</param>
        /// <param name="int frameID">Id of the online frame</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e readOnlineFrame(List<string> filesNameList, ref Dictionary<string, byte[]> filesDictionary, ref int frameID)
        {
            TAPI_result_e status;

            try
            {
                // allocate object for get readOnlineFrame
                Structs.TAPI_outputFrame_t* outputFrame;
                Structs.TAPI_inputFrame_t* inputFrame;

                //Get input or output frame
                //Read data into structs
                status = TAPI_ReadOnlineFrame(&outputFrame, &inputFrame, null);

                if (status != TAPI_result_e.e_RESULT_OK)
                {
                    TAPI_LibReleaseOutputFrame(outputFrame);
                    TAPI_LibReleaseInputFrame(inputFrame);

                    return status;
                }

                // get files content 
                readFiles(*outputFrame, *inputFrame, filesNameList, ref filesDictionary, ref frameID);

                // free inputFrame data
                status = TAPI_LibReleaseInputFrame(inputFrame);
                inputFrame = null;
                if (status != TAPI_result_e.e_RESULT_OK)
                {
                    TAPI_LibReleaseInputFrame(inputFrame);

                    return status;
                }

                // Frame can be either an input or an output frame
                // it may be either qualified to one or another type on function call, and released accordingly
                Structs.TAPI_outputFrame_t tmpOut = *outputFrame;

                IntPtr addr = (IntPtr)outputFrame;

                status = (TAPI_LibReleaseOutputFrame((Structs.TAPI_outputFrame_t*)(void*)addr));
                tmpOut.dirData = null;

                if (status != TAPI_result_e.e_RESULT_OK)
                {
                    return status;
                }
            }
            catch (Exception)
            {
                return TAPI_result_e.e_RESULT_ERROR;
            }
            return status;
        }

        /// <summary>
        /// Attach : Attach TAPI
        /// </summary>
        /// <param name="command">Command to send</param>
        /// <param name="cb_rf">Callback for the new frame</param>
        /// <param name="List string fileNameList">List of the FileName</param>
        /// <param name="cb_error">Callback for the error in reading frame</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e Attach(string command, Structs.callback_ReadFrame cb_rf, List<string> fileNameList, Structs.callback_CommunicationError cb_error = null)
        {
            if (IsAttached)
            {
                return TAPI_result_e.e_RESULT_ERROR;
            }

            Structs.timeval timeout = new Structs.timeval() { tv_sec = 5 };
            Structs.TAPI_outputFrame_t outputFrame;
            Structs.TAPI_outputFrame_t* outFramePtr = &outputFrame;
            Structs.TAPI_inputFrame_t* StateInput = null;
               
            TAPI_result_e status = TAPI_Attach(command, (uint)command.Length, &outFramePtr, StateInput, &timeout);       
            
            if (status == TAPI_result_e.e_RESULT_OK)
            {
                IsAttached = true;
                _readFrames = new Thread(() => readFramesThread(cb_rf, fileNameList, cb_error));
                _readFrames.Start();                
            }

            return status;
        }

        /// <summary>
        /// Attach : Attach TAPI
        /// </summary>
        /// <param name="command">Command to send</param>
        /// <param name="cb_rf">Callback for the new frame</param>
        /// <param name="List string fileNameList">List of the FileName</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e Attach(string command, Structs.callback_ReadFrameWI cb_rf, List<string> fileNameList)
        {
            if (IsAttached)
            {
                return TAPI_result_e.e_RESULT_ERROR;
            }


            Structs.timeval timeout = new Structs.timeval() { tv_sec = 5 };
            Structs.TAPI_outputFrame_t outputFrame;
            Structs.TAPI_outputFrame_t* outFramePtr = &outputFrame;
            Structs.TAPI_inputFrame_t* StateInput = null;
            
            TAPI_result_e status = TAPI_Attach(command, (uint)command.Length, &outFramePtr, StateInput, &timeout);

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                IsAttached = true;
                _readFrames = new Thread(() => readFramesThread(cb_rf, fileNameList));
                _readFrames.Start();
            }
            
            return status;
        }

        /// <summary>
        /// readFramesThread : Read thread for the online frame callback
        /// </summary>
        /// <param name="callBack ReadFrame cb_rf">Callback for the new frame</param>
        /// <param name="List string fileNameList">List of the FileName</param>
        /// <param name="callback_CommunicationError cb_error">Callback for the error in reading frame</param>
        private void readFramesThread(Structs.callback_ReadFrame cb_rf, List<string> fileNameList, Structs.callback_CommunicationError cb_error)
        {
            _readFramesAllowed = true;
            
            while (_readFramesAllowed)
            {
                Dictionary<string, byte[]> filesDictionary = new Dictionary<string, byte[]>();
                int frameID = 0;

                TAPI_result_e readOnlineStatus = readOnlineFrame(fileNameList, ref filesDictionary, ref frameID);

                if (readOnlineStatus == TAPI_result_e.e_RESULT_OK)
                {
                    if (cb_rf != null)
                    {
                        cb_rf(filesDictionary);
                    }
                }

                if (readOnlineStatus == TAPI_result_e.e_RESULT_COMMUNICATION_ERROR)
                {
                    if (cb_error != null)
                    {
                        _readFramesAllowed = false;
                        cb_error();
                    }
                }
            }
        }

        /// <summary>
        /// readFramesThread : Read thread for the online frame callback with a frame id as parameter
        /// </summary>
        /// <param name="callBack_ReadFrameWI cb_rf">Callback for the new frame</param>
        /// <param name="List string fileNameList">List of the FileName</param>
        private void readFramesThread(Structs.callback_ReadFrameWI cb_rf, List<string> fileNameList)
        {
            _readFramesAllowed = true;

            while (_readFramesAllowed)
            {
                Dictionary<string, byte[]> filesDictionary = new Dictionary<string, byte[]>();
                int frameID = 0;

                TAPI_result_e readOnlineStatus = readOnlineFrame(fileNameList, ref filesDictionary, ref frameID);

                if (readOnlineStatus == TAPI_result_e.e_RESULT_OK)
                {
                    if (cb_rf != null)
                    {
                        cb_rf(filesDictionary, frameID);
                    }
                }
            }
        }

        /// <summary>
        /// Detach : Detach TAPI from attached application.
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e Detach()
        {
            // check attach
            if (!IsAttached)
            {
                return TAPI_result_e.e_RESULT_OK;
            }

            // stop loop for frame
            _readFramesAllowed = false;
            DateTime beginTime = DateTime.Now;
            bool hasAborted = false;

            while (_readFrames.IsAlive)
            {
                // abort the thread
                if (((DateTime.Now - beginTime).TotalMilliseconds > 2000) && !hasAborted)
                {
                    _readFrames.Abort();
                    hasAborted = true;
                }
                Thread.Sleep(10);
            }

            // Detach TAPI
            TAPI_result_e status = TAPI_Detach();

            if (status == TAPI_result_e.e_RESULT_OK)
            {
                IsAttached = false;
            }
            
            return status;
        }
        public TAPI_result_e openOnline(Structs.TAPI_VIDEO_APP_e level)
        {
            string cmdLine = string.Empty;

            switch (level)
            {
                case Structs.TAPI_VIDEO_APP_e.e_RAW_LEVEL:
                    cmdLine = _videoRAWLevelString;
                    break;
                case Structs.TAPI_VIDEO_APP_e.e_LEVEL0:
                    cmdLine = _videoLevel0String;
                    break;
                case Structs.TAPI_VIDEO_APP_e.e_LEVEL1:
                    cmdLine = _videoLevel1String;
                    break;
                case Structs.TAPI_VIDEO_APP_e.e_LEVEL2:
                    cmdLine = _videoLevel2String;
                    break;
                case Structs.TAPI_VIDEO_APP_e.e_LEVEL3:
                    cmdLine = _videoLevel3String;
                    break;
                case Structs.TAPI_VIDEO_APP_e.e_TAC:
                    cmdLine = _videoTACString;
                    break;
                default:
                    cmdLine = _videoRAWLevelString;
                    break;
            }


            unsafe
            {
                Structs.timeval timeout = new Structs.timeval() { tv_sec = 60 };
                Structs.TAPI_outputFrame_t outputFrame;
                Structs.TAPI_outputFrame_t* outFramePtr = &outputFrame;
                Structs.TAPI_inputFrame_t* StateInput = null;

                TAPI_result_e status = TAPI_OpenOnline(null, cmdLine, &outFramePtr, StateInput, &timeout);
                TAPI_LibReleaseOutputFrame(outFramePtr);

                if (status == TAPI_result_e.e_RESULT_OK)
                {
                    string readFile = string.Empty;
                    ReadFile("AM_AWS_SETUP.CONF", ref readFile, _defaultFileMaxSize);
                }

                return status;
            }
                      
        }

        public TAPI_result_e closeOnline()
        {
            return TAPI_CloseOnline();
        }
        #endregion

        #region library configuration

        /// <summary>
        /// setParameters: Sets parameters to TAPILAN. Used with DryDock.
        /// </summary>
        /// <param name="Dictionary<Structs.ParameterTypes, object> parameters">Contains parameters to update and their new value.</param>
        /// <returns>returns TAPI_result_e</returns>
        public TAPI_result_e setParameters(Dictionary<Structs.ParameterTypes, object> parametersDic)
        {
            foreach (KeyValuePair<Structs.ParameterTypes, object> pair in parametersDic)
            {
                switch (pair.Key)
                {
                    case Structs.ParameterTypes.BOOT_MODE_PARAM:
                        try
                        {
                            _bootMode = (bool)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.BURN_CODE_PROTOCOL_PARAM:
                        try
                        {
                            _burnCodeProtocol = (Structs.Burn_Code_Protocol)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.FFS_PROTOCOL_PARAM:
                        try
                        {
                            _ffsProtocol = (Structs.FFS_Protocol)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.INPUT_CRITERIA_PARAM:
                        try
                        {
                            _inputCriteria = (List<Structs.Input_Criteria_Mask>)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.LOAD_DLL_PATH_PARAM:
                        try
                        {
                            _loadDllPath = (string)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.MANAGEMENT_PROTOCOL_PARAM:
                        try
                        {
                            _managementProtocol = (Structs.Management_Protocol)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.RECEIVED_THREAD_PRIORITY_PARAM:
                        try
                        {
                            _receiveThreadPriority = (Structs.Received_Thread_Priority)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.SET_CODE_PROTOCOL_PARAM:
                        try
                        {
                            _setCodeProtocol = (Structs.Set_Code_Protocol)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.TIMEOUT_END_OF_DOWNLOAD_PARAM:
                        try
                        {
                            _timeoutEndOfDownload = (int)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.TIMEOUT_RX_MSGS_PARAM:
                        try
                        {
                            _timeoutRxMsgs = (int)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.TIMEOUT_TX_MSGS_PARAM:
                        try
                        {
                            _timeoutTxMsgs = (int)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    case Structs.ParameterTypes.VERBOSITY_PARAM:
                        try
                        {
                            _verbosity = (bool)pair.Value;
                        }
                        catch
                        {
                            throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Invalid_Parameter_Exception,
                                TAPI_result_e.e_RESULT_ERROR); ;
                        }
                        break;
                    default:
                        continue;
                }
            }
            TAPI_result_e ret = libConfig();
            if (ret != TAPI_result_e.e_RESULT_OK)
            {
                throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
            }

            return TAPI_result_e.e_RESULT_OK;
        }


        #endregion

        #region public methods

        /// <summary>
        /// CoreDump: TAPI method to download the last run core dump and save it to the core dump path
        /// </summary>
        /// <returns></returns>
        public TAPI_result_e CoreDump()
        {
            TAPI_result_e result = TAPI_CoreDump(CoreCatcher.CorePath,getDefaultProgressEvent());
            return result;
        }
        /// <summary>
        /// The property IsLibOpen
        /// </summary>
        public Boolean IsLibOpen 
        {
            get;
            protected set;
        }

        /// <summary>
        /// Property Host get host address
        /// </summary>
        public string Host
        {
            get { return _host; }
            set
            {
                string savedHost = _host;
                _host = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _host = savedHost;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property bootMode get bool to open Bootmode
        /// </summary>
        public Boolean bootMode             
        {
            get { return _bootMode; }
            set 
            {
                Boolean savedBootMode = _bootMode;
                _bootMode = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _bootMode = savedBootMode;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property ffsProtocol get ffsProtocol
        /// </summary>
        public Structs.FFS_Protocol ffsProtocol
        {
            get { return _ffsProtocol; }
            set 
            {
                Structs.FFS_Protocol savedFFSProtocol = _ffsProtocol;
                _ffsProtocol = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _ffsProtocol = savedFFSProtocol;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property inputCriteria get InputCriteria
        /// </summary>
        public List<Structs.Input_Criteria_Mask> inputCriteria
        {
            get { return _inputCriteria; }
            set
            {
                List<Structs.Input_Criteria_Mask> savedInputCriteria = _inputCriteria;
                _inputCriteria = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _inputCriteria = savedInputCriteria;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property setCodeProtocol get SetCodeProtocol
        /// </summary>
        public Structs.Set_Code_Protocol setCodeProtocol
        {
            get { return _setCodeProtocol; }
            set 
            {
                Structs.Set_Code_Protocol saveSetCodeProtocol = _setCodeProtocol;
                _setCodeProtocol = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _setCodeProtocol = saveSetCodeProtocol;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property burnCodeProtocol get BurnCodeProtocol
        /// </summary>
        public Structs.Burn_Code_Protocol burnCodeProtocol
        {
            get { return _burnCodeProtocol; }
            set 
            {
                Structs.Burn_Code_Protocol saveBurnCodeProtocol = _burnCodeProtocol;
                _burnCodeProtocol = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _burnCodeProtocol = saveBurnCodeProtocol;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property managementProtocol get ManagementProtocol
        /// </summary>
        public Structs.Management_Protocol managementProtocol
        {
            get { return _managementProtocol; }
            set
            {
                Structs.Management_Protocol saveManagementProtocol = _managementProtocol;
                _managementProtocol = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _managementProtocol = saveManagementProtocol;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property receiveThreadPriority get ReceiveThreadPriority
        /// </summary>
        public Structs.Received_Thread_Priority receiveThreadPriority
        {
            get { return _receiveThreadPriority; }
            set 
            {
                Structs.Received_Thread_Priority savedReceiveThreadPriority = _receiveThreadPriority;
                _receiveThreadPriority = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _receiveThreadPriority = savedReceiveThreadPriority;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property timeoutRxMsgs get TimeoutRxMsgs
        /// </summary>
        public int timeoutRxMsgs            
        {
            get { return _timeoutRxMsgs; }
            set 
            {
                int savedTimeOutRxMsgs = _timeoutRxMsgs;
                _timeoutRxMsgs = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _timeoutRxMsgs = savedTimeOutRxMsgs;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property timeoutTxMsgs get TimeoutTxMsgs
        /// </summary>
        public int timeoutTxMsgs            
        {
            get { return _timeoutTxMsgs; }
            set 
            {
                int savedTimeOutTxMsgs = _timeoutTxMsgs;
                _timeoutTxMsgs = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _timeoutTxMsgs = savedTimeOutTxMsgs;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property timeoutEndOfDownload get timeoutEndOfDownload
        /// </summary>
        public int timeoutEndOfDownload     
        {
            get { return _timeoutEndOfDownload; }
            set 
            {
                int savedTimeoutEndOfDownload = _timeoutEndOfDownload;
                _timeoutEndOfDownload = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _timeoutEndOfDownload = savedTimeoutEndOfDownload;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property loadDllPath get LoadDllPath where the dll dir
        /// </summary>
        public string loadDllPath
        {
            get { return _loadDllPath; }
            set 
            {
                string savedLoadDllPath = _loadDllPath;
                _loadDllPath = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _loadDllPath = savedLoadDllPath;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret);
                }
            }
        }
        /// <summary>
        /// Property verbosity get Verbosity
        /// </summary>
        public Boolean verbosity            
        {
            get { return _verbosity; }
            set 
            {
                Boolean savedVerbosity = _verbosity;
                _verbosity = value;
                TAPI_result_e ret = libConfig();
                if (ret != TAPI_result_e.e_RESULT_OK)
                {
                    _verbosity = savedVerbosity;
                    throw new Structs.TAPI_Exception(Structs.TAPI_Exception_e.e_Configuration_Exception, ret); 
                }
            }
        }
        /// <summary>
        /// Property is Attached
        /// </summary>
        public Boolean IsAttached 
        {
            get;
            private set;
        }

        /// <summary>
        /// Get default ip and burn address
        /// </summary>
        public static string DefaultHost
        {
            get { return _defaultHost; }
        }
        public static string DefaultBurn
        {
            get { return _defaultBurn; }
        }
        /// <summary>
        /// Change the configuration for burning
        /// </summary>
        public string BurnAddress
        {
            get { return _burnAddress; }
            set
            {
                _burnAddress = value;
                TAPI_result_e ret = libConfig();
                // If this fails, no exception is thrown
            }
        }

        #endregion


        /// <summary>
        /// libConfig: Configures TAPI lib with the local datas
        /// </summary>
        /// <returns>returns TAPI_result_e</returns>
        private TAPI_result_e libConfig()
        {
            string configurationString = string.Format(_configurationString, this._host, this._burnAddress);

            TAPI_result_e ret = TAPI_LibConfig(configurationString);
            
            return ret;
        }
              
        /// <summary>
        /// DefaultPorgressFunction progress funcition for Downloads
        /// </summary>
        /// <param name="string context"></param>
        /// <param name="TAPI_progress_t progress"></param>
        /// <returns></returns>
        private TAPI_result_e defaultProgressFunction([MarshalAs(UnmanagedType.LPStr)] string context, ref Structs.TAPI_progress_t progress)
        {
            return TAPI_result_e.e_RESULT_OK;
        }

        /// <summary>
        /// defaultTraceErrorFunction default Trace function for TraceLib.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        unsafe private TAPI_result_e defaultTraceErrorFunction(void* context, byte* str)
        {
            string temp = byteArray2String(str);
            temp = "Err - " + temp;
            LibOutTrace.AppendLine(temp);

            return TAPI_result_e.e_RESULT_OK;
        }

        /// <summary>
        /// defaultTraceOutFunction default Trace function for TraceLib.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        unsafe private TAPI_result_e defaultTraceOutFunction(void* context, byte* str)
        {
            string temp = byteArray2String(str);
            temp = "Out - " + temp;
            LibOutTrace.AppendLine(temp);
            
            return TAPI_result_e.e_RESULT_OK;
        }

        /// <summary>
        /// byteArray2String: Reads a byte pointer and converts it to a time-stamped string.
        /// </summary>
        /// <param name="str">Pointer to the null-terminated buffer containing the log line</param>
        /// <returns>returns the converted string</returns>
        unsafe private string byteArray2String(byte* str)
        {
            int i = 0;
            byte[] byteCopy = new byte[1000];

            while (str[i] != 0x00 && i < 1000)
            {
                byteCopy[i] = str[i];
                i++;
            }
            string convertedString = System.Text.Encoding.ASCII.GetString(byteCopy);

            convertedString = convertedString.Substring(0, i);
            convertedString = (DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss") + " - " + convertedString);
            
            return convertedString;
        }

        private TAPI_result_e defaultProgressFunctionNET(IntPtr EyeQList_NET, uint maxSizeEyeQList_NET)
        {
            return TAPI_result_e.e_RESULT_OK;
        }

        /// <summary>
        /// getDefaultInputCriteria : get default Input Criteria funcition for Input Criteria
        /// </summary>
        /// <returns></returns>
        private static List<Structs.Input_Criteria_Mask> getDefaultInputCriteria()
        {
            List<Structs.Input_Criteria_Mask> inputCriteria = new List<Structs.Input_Criteria_Mask>();

            inputCriteria.Add(Structs.Input_Criteria_Mask.USE_CATALOG);
            inputCriteria.Add(Structs.Input_Criteria_Mask.USE_HEURISTIC);

            return inputCriteria;
           
        }

        /// <summary>
        /// getInputCriteriaString: 
        /// </summary>
        /// <param name="List<Input_Criteria_Mask> list"></param>
        /// <returns></returns>
        private string getInputCriteriaString(List<Structs.Input_Criteria_Mask> list)
        {
            string ret = "{";

            foreach (Structs.Input_Criteria_Mask val in _inputCriteria)
            {
                ret += '\"' + val.ToString() + "\",";
            }

            ret = ret.Remove(ret.Length - 1, 1) + "}";
            
            return ret;
        }

        private string getVersionFromString(string about)
        {
            string[] splited = about.Split('\n');
            string currentGroup = string.Empty;

            foreach (string element in splited)
            {
                if (element.Contains("["))
                {
                    currentGroup = element;
                    continue;
                }
                if (currentGroup == "[Application]" && element.Contains("Version = "))
                {
                    return element.Substring("Version = ".Length);
                }
            }

            return string.Empty;
        }

        private void getVersionsFromString(string about, ref Dictionary<Structs.VersionType_e, string> versions)
        {
            string[] splited = about.Split('\n');
            string currentGroup = string.Empty;

            foreach (string line in splited)
            {
                if (line.Contains("["))
                {
                    currentGroup = line;
                    continue;
                }

                if (currentGroup == "[Application]" && line.Contains("Version = "))
                {
                    versions.Add(Structs.VersionType_e.MEST, line.Substring("Version = ".Length));
                    continue;
                }

                if (currentGroup == "[Brain]" && line.Contains("Version = "))
                {
                    versions.Add(Structs.VersionType_e.BRAIN, line.Substring("Version = ".Length));
                    continue;
                }

                if (currentGroup == "[BootManager]" && line.Contains("Version="))
                {
                    versions.Add(Structs.VersionType_e.BOOT_MANAGER, line.Substring("Version=".Length));
                    continue;
                }

                if (currentGroup == "[Hardware]" && line.Contains("Board="))
                {
                    versions.Add(Structs.VersionType_e.BOARD, line.Substring("Board=".Length));
                    continue;
                }

                if (currentGroup == "[Hardware]" && line.Contains("Revision="))
                {
                    versions.Add(Structs.VersionType_e.BOARD_REVISION, line.Substring("Revision=".Length));
                    continue;
                }

                if (currentGroup == "[Camera]" && line.Contains("Channel 1 Camera chip revision = "))
                {
                    versions.Add(Structs.VersionType_e.CAMERA_CHIP_REVISION, line.Substring("Channel 1 Camera chip revision = ".Length));
                    continue;
                }

                if (currentGroup == "[Camera]" && line.Contains("Channel 1 Camera OTP data = "))
                {
                    versions.Add(Structs.VersionType_e.CAMERA_OTP, line.Substring("Channel 1 Camera OTP data = ".Length));
                    continue;
                }

                if (currentGroup == "[Camera_main]" && line.Contains("cameraChipRevision = "))
                {
                    versions.Add(Structs.VersionType_e.CAMERA_CHIP_REVISION, line.Substring("cameraChipRevision = ".Length));
                    continue;
                }

                if (currentGroup == "[Camera_main]" && line.Contains("OTPData = "))
                {
                    versions.Add(Structs.VersionType_e.CAMERA_OTP, line.Substring("OTPData = ".Length));
                    continue;
                }
            }
        }

        private string OTP2SN(string otp)
        {
            string[] splited = otp.Split('\n');
            string Sn = string.Empty;

            foreach (string line in splited)
            {
                if (line.IndexOf("SN: ")>=0)
                {
                    Sn = line.Substring("SN: ".Length);
                    break;
                }
            }

            return Sn;
        }

        private Structs.TAPI_progressEvent_t getDefaultProgressEvent()
        {
            Structs.TAPI_progressEvent_t progress = new Structs.TAPI_progressEvent_t();

            progress.onStart = this.defaultProgressFunction;
            progress.OnProgress = this.defaultProgressFunction;
            progress.OnDone = this.defaultProgressFunction;

            return progress;
        }

        private Boolean? fileExist(string fileName)
        {
            Dictionary<string, ulong> ffs = new Dictionary<string, ulong>();
            if (getListFFS(ref ffs) == TAPI_result_e.e_RESULT_OK)
            {
                return ffs.ContainsKey(fileName);
            }
            
            return null;
        }
    }
}
