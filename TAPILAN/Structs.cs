/*
 * Declares managed copies of a native library's result codes, enums, structures and callback
 * signatures for use through platform invoke. Structures marked sequential or packed keep the
 * native field order. The unsafe structures hold raw pointers, and their helper methods read and
 * write through those pointers directly, without allocating or freeing the buffers. The result and
 * status enums add alias names that share values with the native codes, and the result enum adds
 * codes from 100 upward. Each delegate is declared with the Cdecl calling convention.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TAPILAN
{
	namespace Structs
	{
        /// <summary>
        /// Levels run from 0 for no output up to 3 for all output, each one showing more traces
        /// than the one before it.
        /// </summary>
        public enum TAPI_traceLevel_t
		{
			e_TRACE_SILENT = 0,			// no traces are issued 
			e_TRACE_BASIC,				// all default traces shown
			e_TRACE_EXTENDED,			// include more traces mainly related to the application level
			e_TRACE_DEBUG				// all traces
		}

        /// <summary>
        /// Native trace callback: receives the opaque context pointer and a byte pointer to the
        /// text, and returns a result code to the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate TAPI_result_e traceDelegate(void* context, byte* str);

        /// <summary>
        /// Fields are laid out in declaration order. The two delegates are passed as function
        /// pointers, so the delegate objects must stay referenced for as long as native code may
        /// call them, or the garbage collector can reclaim them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TAPI_libTrace_t
        {
            public unsafe void* context;                // unused currently
            public TAPI_traceLevel_t traceLevel;		// trace level
            public traceDelegate fout;                  // print function - 'printf' on Windows
            public traceDelegate ferr;                  // print function - 'printf' on Windows
        }


        /// <summary>
        /// A name without an explicit value takes the previous value plus one. Because several
        /// names share a value, Enum.ToString, which TAPI_Exception uses for its message, may
        /// return any of the names for that value.
        /// </summary>
        public enum TAPI_result_e : int
        {
            e_RESULT_OK,
            e_RESULT_ERROR,
            e_RESULT_NOT_IMPLEMENTED,
            e_RESULT_OPERATION_CANCELED,
            e_RESULT_INIT_FAILED,
            e_RESULT_RECEIVE_BUFFER_TOO_SHORT,
            e_RESULT_TIMEOUT,
            e_RESULT_PROCESS_OTHER_TASK,
            e_RESULT_WRONG_STATUS,
            e_RESULT_INVALID_PARAMETERS,
            e_RESULT_LIB_ALREADY_OPENED,
            e_RESULT_LIB_NOT_OPEN,
            e_RESULT_SIM_ERROR,
            /// <summary>
            /// Set to 14, which leaves 13 unnamed; the names after it count 15 through 20.
            /// </summary>
            e_RESULT_OPERATION_NOT_SUPPORTED = 14,
            e_RESULT_EXTRACT_FRAME_FAILED,
            e_RESULT_COMMUNICATION_ERROR,
            e_RESULT_RECEIVED_UNEXPECTED_DATA,
            e_RESULT_WRONG_REG_VALUE,
            e_RESULT_SEND_DATA_FAILED,
            e_RESULT_LATENCY_FRAME,
            /// <summary>
            /// Set to 22, which leaves 21 unnamed; counting resumes at 23, so e_RESULT_NO_SUCH_FILE
            /// is 51 and the next three names are 52, 53 and 54.
            /// </summary>
            e_RESULT_FLASH_FS_FAILURE = 22,
            e_RESULT_RESET_ERROR,
            e_RESULT_LOAD_CODE_FAILED,
            e_RESULT_SEND_CODE_FAILED,
            e_RESULT_SET_FFS_FAILED,
            e_RESULT_LIST_FILES_FAILED,
            e_RESULT_READ_FFS_FAILED,
            e_RESULT_READ_FILE_FAILED,
            e_RESULT_WRITE_FILE_FAILED,
            e_RESULT_ERASE_FILE_FAILED,
            e_RESULT_REMOVE_FILE_FAILED,
            e_RESULT_RENAME_FILE_FAILED,
            e_RESULT_BUFFER_TOO_SHORT,
            e_RESULT_RESOURCE_NOT_RELEASED,
            e_RESULT_FINISHED_PROCESSING_INPUT,
            e_RESULT_COREDUMPED,
            e_RESULT_NO_COREDUMP,
            e_RESULT_COREDUMP_FAILED,
            e_RESULT_UNKNOWN_STATUS,
            e_RESULT_RESTART_ERROR,
            e_RESULT_RPC_ERROR,
            e_RESULT_CAN_NOT_SET_COMMAND_LINE_OR_STATE,
            e_RESULT_MATCHING_ERROR,
            e_RESULT_PERMISSION_DENIED,
            e_RESULT_CODE_MISMATCH,
            e_RESULT_EYESPHERE_COMMAND_FAILED,
            e_RESULT_CRASH_INTERACTIVE_MODE,
            e_RESULT_NOT_IN_CRASH_INTERACTIVE_MODE,
            e_RESULT_ALREADY_IN_CRASH_INTERACTIVE_MODE,
            e_RESULT_NO_SUCH_FILE,
            e_RESULT_ERASE_APPLICATION_FAILED,
            e_RESULT_SWITCH_CHANNEL_FAILED,
            e_RESULT_SET_CANCARD_FAILED,
            /// <summary>
            /// Set explicitly to 52, the value that e_RESULT_ERASE_APPLICATION_FAILED already gets
            /// by counting, so both names stand for one result.
            /// </summary>
            e_RESULT_LAST_ERROR = 52,
            e_RESULT_FILES_DIFFERENT = 56,
            e_RESULT_NOT_SUPPORTED_APPLICATION = 57,

            // Names the callers use for the results above
            OK = e_RESULT_OK,
            Ok = e_RESULT_OK,
            Success = e_RESULT_OK,
            NO_ERROR = e_RESULT_OK,
            RES_SUCCESS = e_RESULT_OK,
            tr_ok = e_RESULT_OK,
            TAPI_OK = e_RESULT_OK,
            TAPI_RES_OK = e_RESULT_OK,
            TAPI_RESULT_OK = e_RESULT_OK,
            TAPI_SUCCESS = e_RESULT_OK,
            TAPI_NO_ERROR = e_RESULT_OK,
            TAPI_RESULT_CANCELED = e_RESULT_OPERATION_CANCELED,
            Timeout = e_RESULT_TIMEOUT,
            TAPI_RESULT_UNEXPECTED_DEVICE_STATE = e_RESULT_WRONG_STATUS,
            TAPI_BAD_INPUT = e_RESULT_INVALID_PARAMETERS,
            TAPI_RESULT_LIB_VERSION = e_RESULT_LIB_ALREADY_OPENED,
            TAPI_RESULT_DEVICE_NOT_FOUND = e_RESULT_COMMUNICATION_ERROR,
            FilenotWritten = e_RESULT_WRITE_FILE_FAILED,
            CoreDumpException = e_RESULT_COREDUMPED,
            tr_file_not_found = e_RESULT_NO_SUCH_FILE,

            /// <summary>
            /// Results the callers set themselves; numbered from 100, apart from the native ones.
            /// </summary>
            ErrorFlagSet = 100,
            /// <summary>
            /// Counts on from ErrorFlagSet, so Exceptions is 101 and TAPI_RESULT_ATTACHED is 113;
            /// inserting a name here shifts every value after it.
            /// </summary>
            Exceptions,
            SwitchApplicationExceptions,
            SwitchFailure,
            TAPILAN_INTERNAL_ERROR,
            FilenotWrittenVerifyFailed,
            ApplicationDownloadID,
            ModifiedVirtualFile,
            Address_NotFound,
            OpertaionFailed,
            FSIO_BURNING_FILE_ERROR,
            TAPI_NO_CHANGES,
            TAPI_ERROR_STARTING_MEST,
            TAPI_RESULT_ATTACHED
        }

        /****************************************/
        /**************** ENUM ******************/
        /****************************************/

        /* TAPI_CAN_channel_T */
        public enum CAN_Channel : int
        {
            channel0,
            channel1,
            channel2,
            channel3,
            channel4,
            channel5,
            channel6,
            channel7,
            /// <summary>
            /// Not a channel: it equals 8, the number of named channels, so it can serve as a loop
            /// bound or an array size.
            /// </summary>
            num_of_channels
        }

        /* TAPI_CAN_Card_T */
        public enum CAN_Card : int
        {
            Kvaser,
            UDR,
            Vector
        }

        /* TAPI_CAN_Baudrate_T */
        public enum Baudrate : int
        {
            /// <summary>
            /// Each value is the rate in bits per second; for example, Kbps500 is 500000.
            /// </summary>
            Kbps50 = 50000,
            Kbps100 = 100000,
            Kbps125 = 125000,
            Kbps250 = 250000,
            Kbps500 = 500000,
            Kbps1000 = 1000000
        }

        public enum Management_Protocol : int
        {
            legacy,

            native_eyeSphere,

            eyeSphere_over_rpc,

            try_all
        }

        public enum Set_Code_Protocol : int
        {
            code,
            file
        }

        public enum Burn_Code_Protocol : int
        {
            elf,
            mcf,
            code,
            file
        }

        public enum Received_Thread_Priority : int
        {
            IDLE,
            LOWEST,
            BELOW_NORMAL,
            NORMAL,
            ABOVE_NORMAL,
            HIGHEST,
            TIME_CRITICAL
        }

        public enum Input_Criteria_Mask : int
        {
            UNDEFINED,
            USE_REGEX,
            USE_STRINGS,
            USE_CATALOG,
            USE_HEURISTIC,
            ALWAYS_INPUT,
            NEVER_INPUT
        }

        public enum TAPI_status_e : int
        {
            e_UNKNOWN_MODE,
            e_PENDING_MODE,
            e_RUNNING_MODE,
            e_DEBUG_MODE,
            e_CRASH_INTERACTIVE_MODE,
            e_OFFLINE_MODE,

            // Names the callers use for the states above
            OK = e_RUNNING_MODE,
            ONLINE = e_RUNNING_MODE,
            TAPI_STATUS_OK = e_RUNNING_MODE,
            TAPI_STATUS_BUSY = e_PENDING_MODE,
            TAPI_BOOT_MANAGER_STARTED = e_RUNNING_MODE,
            TAPI_BOOT_MANAGER_RUNNING = e_DEBUG_MODE
        }

        public enum ParameterTypes : int
        {
            BOOT_MODE_PARAM,
            FFS_PROTOCOL_PARAM,
            INPUT_CRITERIA_PARAM,
            SET_CODE_PROTOCOL_PARAM,
            BURN_CODE_PROTOCOL_PARAM,
            MANAGEMENT_PROTOCOL_PARAM,
            RECEIVED_THREAD_PRIORITY_PARAM,
            TIMEOUT_RX_MSGS_PARAM,
            TIMEOUT_TX_MSGS_PARAM,
            TIMEOUT_END_OF_DOWNLOAD_PARAM,
            LOAD_DLL_PATH_PARAM,
            VERBOSITY_PARAM
        }

        public enum FFS_Protocol : int
		{
			FFSProtocol0,
			FFSProtocol1,
			FFSProtocol2,
			FFSProtocol3,
			FFSProtocol4
		}

		public enum TAPI_VIDEO_APP_e : int {
			e_RAW_LEVEL,
			e_LEVEL0,
			e_LEVEL1,
			e_LEVEL2,
			e_LEVEL3,
			e_TAC,
			e_NO_VIDEO
		}

		public enum TAPI_APPLICATION_e {
			e_OPERATIONAL_APP,
			e_VIDEO_APP,
			e_SPC_APP,
			e_FOCUS_APP,
			e_IDLE_APP,
			e_MNM_APP,
			e_SPTAC_APP,
			e_UMSPTA_APP
		}

		public enum UnitEnum : int {
			e_ELEMENTS,
			e_BYTES,
			e_FILES,
			e_PERCENTAGE,
			/// <summary>
			/// An alias for e_PERCENTAGE, with value 3.
			/// </summary>
			Percent = e_PERCENTAGE
		}

		public enum VersionType_e : int {
			MEST,
			BOOT_MANAGER,
			BRAIN,
			BOARD,
			BOARD_REVISION,
			CAMERA_CHIP_REVISION,
			CAMERA_OTP
		}

        public enum UDR_GPIO : int
        {
            UDR_GPIO_0,
            UDR_GPIO_1,
            UDR_GPIO_2,
            UDR_GPIO_3,
            UDR_GPIO_4,
            UDR_GPIO_5,
            UDR_GPIO_6,
            UDR_GPIO_7,
            UDR_GPIO_8,
            UDR_GPIO_9,
            UDR_GPIO_10,
            UDR_GPIO_11,
            UDR_GPIO_12,
            UDR_GPIO_13,
            UDR_GPIO_14,
            UDR_GPIO_15,
            UDR_GPIO_16,
            UDR_GPIO_17,
            UDR_GPIO_18,
            UDR_GPIO_19,
            UDR_GPIO_20,
            UDR_GPIO_21,
            UDR_GPIO_22,
            UDR_GPIO_23,
            UDR_GPIO_24,
            UDR_GPIO_25,
            UDR_GPIO_26,
            UDR_GPIO_27,
            UDR_GPIO_28,
            UDR_GPIO_29,
            UDR_GPIO_30,
            UDR_GPIO_31
        }

        public enum UDR_GPIO_STATUS : int
        {
            UDR_GPIO_STATUS_LOW,
            UDR_GPIO_STATUS_HIGH
        }

		/// <summary>
		/// Progress record: workDone out of workPlan, measured in unit, plus a pointer to a
		/// zero-terminated description.
		/// </summary>
		public struct TAPI_progress_t {
			public UnitEnum unit;
			public uint workPlan;
			public uint workDone;
			public unsafe Byte *description;

            /// <summary>
            /// Reads bytes from description up to the first zero and turns each into the character
            /// with the same code, so a byte above 127 becomes a Latin-1 character rather than
            /// decoded text. description must point to a zero-terminated buffer. The 1000 is only
            /// the builder's starting capacity, not a length limit.
            /// </summary>
            public unsafe string getDescription()
            {
                System.Text.StringBuilder  res = new System.Text.StringBuilder (1000);
                Byte* curr = description;

                while (*curr > 0)
                {
                    res.Append ((Char) (*curr));
                    curr = curr + 1; // advance one element
                }
                return res.ToString();
            }
		}

        /// <summary>
        /// Receives a context string, marshalled as an ANSI char pointer, and the progress record
        /// by reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate TAPI_result_e ProgressDelegate([MarshalAs(UnmanagedType.LPStr)] string context, ref TAPI_progress_t progress);

        /// <summary>
        /// Holds the context string and three progress callbacks in declaration order. The
        /// delegates must stay referenced while native code can still call them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TAPI_progressEvent_t
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string context;
            public ProgressDelegate onStart;
            public ProgressDelegate OnProgress;
            public ProgressDelegate OnDone;
        };


        public enum TAPI_Bus_e : int
        {
            CAN,
            LAN
        }

        public enum TAPI_Exception_e : int
        {
            e_DLL_Missing_Exception,
            e_Configuration_Exception,
            e_Invalid_Parameter_Exception,
            e_Unknown_Exception
        }

		/// <summary>
		/// ExceptionType carries the category. The message is the result's name from
		/// res.ToString(), or its number if the value has no name.
		/// </summary>
		public class TAPI_Exception : Exception
		{
            TAPI_Exception_e _exceptionType;
            public TAPI_Exception(TAPI_Exception_e type, TAPI_result_e res) : base(res.ToString())
			{
                _exceptionType = type;
			}

            public TAPI_Exception_e ExceptionType { get { return _exceptionType; } }
		}

		/****************************************/
		/**************** STRUCT ****************/
		/****************************************/

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct TAPI_file_t {
			/// <summary>
			/// Packed with no padding: two pointers, then a 64-bit size. name is a zero-terminated
			/// byte string and data holds size bytes.
			/// </summary>
			public unsafe Byte *name ;
			public unsafe void *data ;
			public UInt64 size ;
			
            /// <summary>
            /// Same zero-terminated walk as TAPI_progress_t.getDescription; 100 is only the
            /// starting capacity.
            /// </summary>
            public unsafe string getName()
            {
                System.Text.StringBuilder  res = new System.Text.StringBuilder (100);
                Byte* curr = name;

                while (*curr > 0)
                {
                    res.Append ((Char) (*curr));
                    curr = curr + 1; // advance one element
                }
                return res.ToString();
            }

            /// <summary>
            /// Writes the ASCII bytes of fileName into the existing name buffer, replacing
            /// non-ASCII characters with '?'. No terminating zero is written, so the buffer must
            /// hold at least that many bytes, and getName stops only at a zero already present
            /// after them.
            /// </summary>
            public unsafe void SetName(string fileName)
            {
                Byte[] buf = System.Text.Encoding.ASCII.GetBytes(fileName);
                fixed (Byte* src = buf)
                {
                    for (int i = 0; i < buf.Length; i++)
                    {
                        name[i] = src[i];
                    }
                }
            }

            /// <summary>
            /// Copies exactly size bytes from data into a new managed array, so later changes to
            /// the native buffer do not affect the result. A size of 0 gives an empty array without
            /// reading data.
            /// </summary>
            public unsafe byte[] getData()
            {
                byte[] res = new byte[size];

                // copy data from target
                byte* i = (byte*) data;
                for (UInt64 j = 0; j < size; j++)
                {
                    res[j] = *(i);
                    i = i + 1;
                }
                return res;
            }

            /// <summary>
            /// Writes the ASCII bytes of fileData into data from its start; the buffer must be at
            /// least as long as the text. size is left unchanged, so getData still returns size
            /// bytes whatever length was written.
            /// </summary>
            public unsafe void SetData(string fileData)
            {
                Byte[] buf = System.Text.Encoding.ASCII.GetBytes(fileData);
                fixed (Byte* src = buf)
                {
                    for (int i = 0; i < buf.Length; i++)
                    {
                        ((byte*) data)[i] = (src[i]);
                    }
                }
            }

            /// <summary>
            /// Decodes the copied bytes as ASCII, so any byte above 127 becomes '?'.
            /// </summary>
            public string getDataString()
            {
                string str = System.Text.Encoding.ASCII.GetString(getData());
                return str;
            }

		}

		/// <summary>
		/// Input and output frames share one layout: a frame number and a pointer to its directory
		/// data.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TAPI_inputFrame_t {
			public Int32 frameID;
			public unsafe TAPI_dirData_t * dirData;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct TAPI_outputFrame_t {
			public Int32 frameID;
			public unsafe TAPI_dirData_t * dirData;
		}

		/// <summary>
		/// Pairs a file count with a pointer to TAPI_file_t entries; TAPI_ffs_t below has the same
		/// layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TAPI_dirData_t {
			public UInt32 numFiles;
			public unsafe TAPI_file_t *files;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct TAPI_ffs_t {
			public UInt32     numFiles;
			public unsafe TAPI_file_t *files;
		}

		/// <summary>
		/// Packed CAN message: the four 32-bit fields make 16 bytes and data is marshalled as 8
		/// inline bytes, giving the 24 held in size. The constant itself takes no space in the
		/// layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct MEcanmsg_t // size = 24
		{
			public uint flags;
			public uint id;
			public uint timestamp;
			public uint length;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
			public Byte[] data;
			public const int size = 24;
		}

        /// <summary>
        /// Seconds and microseconds as two 32-bit ints. C# structs are sequential by default, so
        /// field order is kept without an attribute.
        /// </summary>
        public struct timeval
        {
            public int tv_sec;
            public int tv_usec;
        }


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_ReadFrame(Dictionary<string, byte[]> files);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_ReadFrameWI(Dictionary<string, byte[]> files, Int32 frameID);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_Signals(MEcanmsg_t[] msg);

        /// <summary>
        /// Internal form of callback_Signals that receives a raw pointer and a message count
        /// instead of a managed array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void callback_SignalsIntern(IntPtr msp_ptr, UInt32 numOfMessages);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void callback_CommunicationError();

        /// <summary>
        /// Receives a raw list pointer and a maximum size, and returns a result code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate TAPI_result_e Progress_NET_Delegate
        (IntPtr EyeQList_NET,
        uint maxSizeEyeQList_NET);

        public enum ProtocolState : int
        {
            READ_LEGACY_HEADER,
            READ_LEGACY_DATA_HEADER,
            READ_LEGACY_DATA,
            READ_EYESPHERE_DATA,
            END_LOOP
        }
        public enum t_TAPICAN_NET_CommandType : int
        {
            TAPICAN_NET_COMMAND_GET_STATUS,
            TAPICAN_NET_COMMAND_SWITCH_TO_DEBUG_MODE,
            TAPICAN_NET_COMMAND_RESET,
            TAPICAN_NET_COMMAND_BURN_CODE
        }

        public enum t_ENUM_EYEQ_NET_STATUS : int
        {
            EYEQ_NET_STATUS_FAILED,
            EYEQ_NET_STATUS_DETECTED,
            EYEQ_NET_STATUS_RUNNING,
            EYEQ_NET_STATUS_DEBUG,
            EYEQ_NET_STATUS_CODE_DOWNLOAD,
            EYEQ_NET_STATUS_INACTIVE
        }

        /// <summary>
        /// With sequential layout and default packing, three padding bytes follow result, so
        /// _progress starts on a four-byte boundary. _lastError is an inline fixed buffer of 256
        /// characters including its terminator, so longer text is cut short. _comment is a raw
        /// pointer paired with _commentSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct t_TAPICAN_NET_ListNode
        {
            public uint _nodeSN;
            public t_TAPICAN_NET_CommandType _command;
            public t_ENUM_EYEQ_NET_STATUS _status;
            public ProtocolState _state;
            public byte result;
            public uint _progress;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string _lastError;
            public IntPtr _comment;
            public uint _commentSize;
        };

        /// <summary>
        /// Values are set explicitly and are not contiguous, so they cannot be range-checked or
        /// stepped through by counting.
        /// </summary>
        public enum GPIOMode_TypeDef : int
        {
            GPIO_Mode_AIN = 0x0, // 0b0000000
            GPIO_Mode_IN_FLOATING = 0x04, // 0b0000100
            GPIO_Mode_IPD = 0x28, // 0b0101000
            GPIO_Mode_IPU = 0x48, // 0b1001000
            GPIO_Mode_Out_OD = 0x14, // 0b0010100
            GPIO_Mode_Out_PP = 0x10, // 0b0010000
            GPIO_Mode_AF_OD = 0x1C, // 0b0011100
            GPIO_Mode_AF_PP = 0x18 // 0b0011000
        }
    }

}
