/*
 * Runs peripheral checks that collect matching log files and report a pass, failure or in-progress
 * status. The GSM, temperature and MTFV ReceiveFiles keep only the entries whose key is a
 * registered file name. They stamp those entries with one shared arrival time and then pass the
 * test itself to the callback. The GSM and temperature checks pass as soon as a file is stored.
 * The MTFV check waits for ten stored files, parses the oldest one into per-target rows and a
 * summary line, and drops it once a verdict is reached. All timeouts count from the static
 * StartTime shared by every PeripheralTest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static IxteVos.MT_SeeQAttach;

namespace IxteVo.PeripheralTest
{
    /// <summary>
    /// The GSM, G-sensor and temperature checks only need their log to arrive (see
    /// LogFileReceived); the G-sensor class registers no file names.
    /// </summary>
    public class GSMTest : PeripheralTest
    {

        public GSMTest(callback_PeripheralTest cb) : base(PeripheralType_e.GSM , cb)
        {
            // Keys are matched with List.Contains, so a newFiles entry is stored only when its key
            // equals this path exactly, including case.
            FilesName.Add("/dev/log/GSM");
        }

        public override void ReceiveFiles(Dictionary<string, string> newFiles)
        {
            // Taken once before the loop, so every file stored from one batch carries the same
            // timestamp.
            DateTime dt = DateTime.Now;
            foreach (KeyValuePair<string, string> kvp in newFiles)
            {
                if (FilesName.Contains(kvp.Key))
                {

                    ReceivedFiles.Add(new StreamingFile<string>(kvp.Key, kvp.Value, dt));
                }

            }
            // The callback runs after every batch, even when no key matched.
            CB_PeripheralTest(this);
        }

        public override TestResult_e Test() => LogFileReceived();
    }
    public class Gsensor : PeripheralTest
    {
        public Gsensor(callback_PeripheralTest cb) : base(PeripheralType_e.GSensor, cb)
        {
        }

        public override void ReceiveFiles(Dictionary<string, string> newFiles)
        {
            // newFiles is ignored here; only the callback runs.
            CB_PeripheralTest(this);
        }

        public override TestResult_e Test() => LogFileReceived();
    }
    public class TemparatureSensor : PeripheralTest
    {

        public TemparatureSensor(callback_PeripheralTest cb) : base(PeripheralType_e.Temperature, cb)
        {
            FilesName.Add("/dev/log/TemperSensor");
        }

        public override void ReceiveFiles(Dictionary<string, string> newFiles)
        {
            DateTime dt = DateTime.Now;
            foreach (KeyValuePair<string, string> kvp in newFiles)
            {
                if (FilesName.Contains(kvp.Key))
                {

                    ReceivedFiles.Add(new StreamingFile<string>(kvp.Key, kvp.Value, dt));
                }

            }
            CB_PeripheralTest(this);
        }

        public override TestResult_e Test() => LogFileReceived();
    }
    public class MTFVTest : PeripheralTest
    {

        /// <summary>
        /// Rebuilt at the start of each parse, with one entry per targetResult line read before the
        /// summary line.
        /// </summary>
        public List<CMResult> CMResults;
        /// <summary>
        /// Set only when a testResult line with at least 12 parts is parsed; otherwise it keeps its
        /// earlier value.
        /// </summary>
        public MTFVtestResult MTFResult;
        public MTFVTest(callback_PeripheralTest cb) : base(PeripheralType_e.Temperature, cb)
        {
            FilesName.Add("/dev/log/MTFV");

        }

        public override void ReceiveFiles(Dictionary<string, string> newFiles)
        {
            DateTime dt = DateTime.Now;
            foreach (KeyValuePair<string, string> kvp in newFiles)
            {
                if (FilesName.Contains(kvp.Key))
                {

                    ReceivedFiles.Add(new StreamingFile<string>(kvp.Key, kvp.Value, dt));
                }

            }
            CB_PeripheralTest(this);
        }

        public override TestResult_e Test()
        {
            TestResult_e result = TestResult_e.Test_In_Progress;
            // Parsing waits until ten files are stored. Before that, the only outcomes are a
            // timeout (more than 10 s since StartTime) or in progress.
            if (ReceivedFiles.Count < 10)
            {
                if ((DateTime.Now - PeripheralTest.StartTime).TotalMilliseconds > 10000d)
                {
                    result = TestResult_e.Test_Failed_Timeout;
                    return result;
                }
                result = TestResult_e.Test_In_Progress;
                return result;
            }
            CMResults = new List<CMResult>();
            // Only the oldest stored file is read per call; the rest wait their turn.
            if (this.FilesName.Contains(ReceivedFiles[0].Name))
            {
                StreamingFile<string> sf = (StreamingFile<string>)ReceivedFiles[0];
                foreach (string line in sf.Data.Split('\n'))
                {
                    // Splitting on ':', ',' and '=' turns "tag:
                    // targetResult,target_id=3,x=10,y=20,f=1.5,avrgMtf=0.4,result=True" into 14
                    // parts. The keyword is param[1] after trimming, each field name sits at an
                    // even index from 2, and its value follows it. Field names are compared
                    // untrimmed, so a space after a comma leaves that field at its default.
                    string[] param = line.Split(':', ',', '=');
                    if (param.Length < 2)
                        continue;
                    else if (param[1].TrimStart() == "MTFV Calculating")
                        continue;
                    else if(param[1].TrimStart() == "targetResult")
                    {
                        // A targetResult line with fewer than 14 parts stops parsing while the
                        // result is still in progress.
                        if (param.Length < 14)
                            break;
                        CMResult tmp = new CMResult();
                        if (param[2] == "target_id")
                            tmp.targetID = Convert.ToInt32(param[3]);
                        if (param[4] == "x")
                            tmp.x = Convert.ToInt32(param[5]);
                        if (param[6] == "y")
                            tmp.y = Convert.ToInt32(param[7]);
                        if (param[8] == "f")
                            tmp.f = Convert.ToDouble(param[9]);
                        if (param[10] == "avrgMtf")
                            tmp.avrgMTF = Convert.ToDouble(param[11]);
                        if (param[12] == "result")
                            tmp.result = Convert.ToBoolean(param[13]);
                        CMResults.Add(tmp);
                        continue;
                    }
                    else if(param[1].TrimStart() == "testResult")
                    {
                        if (param.Length < 12)
                            break;
                        MTFResult = new MTFVtestResult();
                        if (param[2] == "non_calculated_targets")
                            MTFResult.non_calculated_targets = Convert.ToInt32(param[3]);
                        if (param[4] == "calculated_targets")
                            MTFResult.calculated_targets = Convert.ToInt32(param[5]);
                        // The count is checked before the remaining fields are read. For example,
                        // calculated_targets=5 after four targetResult lines fails at once,
                        // without reading the result flag.
                        if(MTFResult.calculated_targets != CMResults.Count)
                        {
                            result = TestResult_e.Test_Failed_Unkown_Reason;
                            break;
                        }
                        if (param[6] == "failed_targets")
                            MTFResult.failed_targets = Convert.ToInt32(param[7]);
                        if (param[8] == "passed_targets")
                            MTFResult.passed_targets = Convert.ToInt32(param[9]);
                        if (param[10] == "result")
                            MTFResult.MTFVresult = Convert.ToBoolean(param[11]);
                        // The verdict comes only from the result flag; failed and passed counts
                        // are stored but not compared.
                        if (MTFResult.MTFVresult)
                        {
                            result = TestResult_e.Test_Success;
                        }
                        else
                            result = TestResult_e.Test_Failed_Unkown_Reason;

                        break;
                    }
                    else
                    {
                        // Any line whose second part is not a known keyword stops parsing, so
                        // lines after it, including a later summary, are not read.
                        break;
                    }
                }

            }
            if (result != TestResult_e.Test_In_Progress)
            {
                // Once a verdict exists, the parsed file is dropped so the next call reads the
                // next file. An in-progress result keeps the file for another attempt.
                ReceivedFiles.RemoveAt(0);
            }
            else if ((DateTime.Now - PeripheralTest.StartTime).TotalMilliseconds > 10000d)
            {
                // A file read to its end without a summary line still times out 10 s after
                // StartTime.
                result = TestResult_e.Test_Failed_Timeout;
            }
            return result;
        }

        public class MTFVtestResult
        {
            public int non_calculated_targets;
            public int calculated_targets;
            public int failed_targets;
            public int passed_targets;
            public bool MTFVresult;


            public override string ToString()
            {
                // The fields are joined by commas with no space, e.g. "non_calculated_targets =
                // 0,calculated_targets = 4,...".
                return string.Format("non_calculated_targets = {0}," +
            "calculated_targets = {1}," +
            "failed_targets = {2}," +
            "passed_targets = {3}," +
            "result = {4}",
            this.non_calculated_targets,
            this.calculated_targets,
            this.failed_targets,
            this.passed_targets,
            this.MTFVresult);
            }
        }
        public class CMResult
        {
            public int targetID;
            public int x;
            public int y;
            public double f;
            public double avrgMTF;
            public bool result;
        }
    }



}
