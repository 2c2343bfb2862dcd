/*
 * Registers the GPS NMEA and PPS paths, then copies matching files from each incoming batch into
 * ReceivedFiles under one shared timestamp and notifies the callback. Test reports success whether
 * or not anything arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static IxteVos.MT_SeeQAttach;

namespace IxteVo.PeripheralTest
{
    public class GPSTest : PeripheralTest
    {
        /// <summary>
        /// Both the NMEA and PPS files are gathered, but Test never reads them.
        /// </summary>
        public GPSTest(callback_PeripheralTest cb) : base(PeripheralType_e.GPS, cb)
        {
            FilesName.Add("/dev/gps/read1.nmea");
            FilesName.Add("/dev/gps/read1.pps");
        }

        public override void ReceiveFiles(Dictionary<string, string> newFiles)
        {
            DateTime dt = DateTime.Now;
            foreach (KeyValuePair<string, string> kvp in newFiles)
            {
                // Unlisted paths are dropped. A path that comes again in a later batch is added
                // again.
                if (FilesName.Contains(kvp.Key))
                {

                    ReceivedFiles.Add(new StreamingFile<string>(kvp.Key, kvp.Value, dt));
                }

            }
            CB_PeripheralTest(this);
        }

        public override TestResult_e Test()
        {
            // Unlike the log-only checks, this never times out.
            return TestResult_e.Test_Success;
        }
    }
}
