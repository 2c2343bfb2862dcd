using System;
using System.Collections.Generic;
using static IxteVos.MT_SeeQAttach;
namespace IxteVo.PeripheralTest
{
    /// <summary>
    /// The base for every peripheral check. Subclasses list the file names they accept in FilesName
    /// and gather matching files into ReceivedFiles.
    /// </summary>
    public abstract class PeripheralTest
    {
        
        public PeripheralType_e PeripheralType { get; protected set; }
        public callback_PeripheralTest CB_PeripheralTest;
        public List<IStreamingFile> ReceivedFiles { get; protected set; }
        public List<string> FilesName { get; protected set; }

        /// <summary>
        /// This is static, so one start time is shared by every check's timeout.
        /// </summary>
        public static DateTime StartTime;

        
        public PeripheralTest(PeripheralType_e type, callback_PeripheralTest cb)
        {
            FilesName = new List<string>();
            ReceivedFiles = new List<IStreamingFile>();
            PeripheralType = type;
            CB_PeripheralTest = cb;


        }
        public abstract TestResult_e Test();

        /// <summary>
        /// For a check that only needs its log: passed once one of its files has arrived, timed
        /// out 10 seconds after StartTime without one, in progress before that.
        /// </summary>
        protected TestResult_e LogFileReceived()
        {
            if (ReceivedFiles.Count > 0)
                return TestResult_e.Test_Success;
            return (DateTime.Now - StartTime).TotalMilliseconds > 10000d ? TestResult_e.Test_Failed_Timeout : TestResult_e.Test_In_Progress;
        }

        public abstract void ReceiveFiles(Dictionary<string,string> newFiles);
    }



}
