using System;
using System.Collections.Generic;
using static IxteVos.MT_TelneRiaAttach.MT_TelneRiaAttach;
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

        public abstract void ReceiveFiles(Dictionary<string,string> newFiles);
    }



}
