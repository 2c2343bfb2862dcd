/*
 * Checks a gyroscope log. Once ten files have arrived, every call re-reads all stored files from
 * the start and counts lines whose yaw, pitch and roll all stay within the limit. ReceiveFiles
 * stores matching files under one timestamp and notifies the callback, Test decides the verdict,
 * and getValue pulls each number out of a line. An Error line, an axis beyond the limit, or
 * reaching SamplesRequired samples ends the scan. Samples add up across files within one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static IxteVos.MT_SeeQAttach;

namespace IxteVo.PeripheralTest
{
    public class GyroTest : PeripheralTest
    {
        TestResult_e t_result;
        public GyroTest(callback_PeripheralTest cb) : base(PeripheralType_e.Gyro,cb)
        {
            // Defaults: each axis must stay within ±0.01, 100 samples give a pass, and the check
            // times out 10 s after StartTime if fewer than ten files have arrived.
            Limits = 0.01d;
            SamplesRequired = 100;
            SamplesCount = 0;
            TimeoutMs = 10000;
            FilesName.Add("/dev/gyro/LSM6DSL.gyro");
        }

        public double Limits { get; set; }
        int SamplesCount { get; set; }
        public int SamplesRequired { get; set; }
        public int TimeoutMs { get; set; }


        public override TestResult_e Test()
        {
            TestResult_e result = TestResult_e.Test_Unknown_Status;
            // Before ten files are stored, the only results are timeout or in progress; after
            // that, TimeoutMs is not checked.
            if (ReceivedFiles.Count < 10)
            {
                if ((DateTime.Now - StartTime).TotalMilliseconds > TimeoutMs)
                {
                    result = TestResult_e.Test_Failed_Timeout;
                    return result;
                }
                result = TestResult_e.Test_In_Progress;
                return result;
            }

            SamplesCount = 0;
            foreach (IStreamingFile sf in ReceivedFiles)
            {
                if (FilesName.Contains(sf.Name))
                {
                    StreamingFile<string> data = (StreamingFile<string>)sf;
                    // Counted per file: after six all-zero samples in one file, the next line read
                    // in that file fails with ReportError.
                    int error_cnt = 0;

                    foreach (string line in data.Data.Split('\n'))
                    {
                        double yaw = 0d;
                        double pitch = 0d;
                        double roll = 0d;
                        if (line.Contains("Error")|| error_cnt >5)
                        {
                            result = TestResult_e.Test_Failed_Gyro_ReportError;
                            break;
                        }
                        else if (line.Contains("yaw"))
                        {
                            yaw = getValue(line, "yaw");
                        }
                        else continue;

                        // A line must hold yaw, pitch and roll together; a line missing any of
                        // them is skipped without counting or changing result.
                        if (line.Contains("pitch"))
                        {
                            pitch = getValue(line, "pitch");
                        }
                        else continue;
                        if (line.Contains("roll"))
                        {
                            roll = getValue(line, "roll");
                        }
                        else continue;

                        // An all-zero sample still passes the limit check below and counts toward
                        // SamplesRequired.
                        if (yaw == 0d && pitch == 0d && roll == 0d)
                        {
                            error_cnt++;
                        }

                        // Math.Abs(Limits) makes a negative limit act as its positive value. The
                        // Double.MinValue that getValue returns for an unparsable number exceeds
                        // any finite limit, so that sample fails here.
                        if(Math.Abs(yaw) > Math.Abs(Limits)
                            ||Math.Abs(pitch) > Math.Abs(Limits)
                            ||Math.Abs(roll) > Math.Abs(Limits))
                        {
                            result = TestResult_e.Test_Failed_Gyro_Out_Of_Bounderies;
                            break;
                        }

                        // SamplesCount is reset on each call to Test, so samples are counted once
                        // per call.
                        SamplesCount++;
                        if (SamplesCount >= SamplesRequired)
                        {
                            result = TestResult_e.Test_Success;

                            break;
                        }
                        else result = TestResult_e.Test_In_Progress;

                    }

                    // A verdict stops the scan of the remaining files; a file that ends in
                    // progress moves on to the next one.
                    if (result == TestResult_e.Test_Success
                        || result == TestResult_e.Test_Failed_Gyro_Out_Of_Bounderies
                        || result == TestResult_e.Test_Failed_Gyro_ReportError)
                        break;
                }
            }
            // Unknown remains only when no matched file holds an Error line or a full
            // yaw/pitch/roll line.
            if (result == TestResult_e.Test_Unknown_Status)
                result = TestResult_e.Test_failed_Missing_Log_Files;
            return result;
        }

        /// <summary>
        /// The value is the text after the name, up to the next space. For "yaw 0.003 pitch", the
        /// result is 0.003. A value at the end of the line runs to the end of the line.
        /// </summary>
        double getValue(string line, string var)
        {
            try
            {
                string tmp = line.Substring(line.IndexOf(var) + var.Length).TrimStart();
                if (tmp.IndexOf(' ') > -1) tmp = tmp.Substring(0, tmp.IndexOf(' '));
                return Convert.ToDouble(tmp);
            }
            catch
            {
                return Double.MinValue;
            }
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
    }
}
