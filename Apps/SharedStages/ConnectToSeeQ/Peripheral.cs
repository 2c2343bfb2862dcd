/*
 * Checks a device's modem, gyro and GPS through the TAPILAN/SeeQ log interface and records what it
 * reads into an AppReportModel. The gyro, GPS and log-based modem checks all go through Validate.
 * Validate resets the shared state and attaches to the named log files with one of the *LogData
 * callbacks. It then waits until that callback sets _valid or the timeout passes. The callbacks
 * append each incoming chunk to _data, re-scan everything collected so far and leave their verdict
 * in _valid and _statusCodes. The info.cfg modem check instead re-reads a config file until its
 * values pass.
 */
using SOLSANEX.SharedModels;
using IxteVos;
using AlvoMex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TAPILAN;
using TAPILAN.Structs;

namespace Apps.SharedStages.ConnectToSeeQ
{
    public class Peripheral
    {
        private delegate bool ValidateDelegate(out List<PeripheralStatusCode> statusCodes);
        /// <summary>
        /// Report that the checks write into: Modem, and LocationRawData from a valid GPS fix.
        /// </summary>
        AppReportModel _appReport;
        string[] _apnsRegistry;

        /// <summary>
        /// Text received so far, keyed by log file path, one ASCII string per chunk. Validate
        /// rebuilds the keys on each run, so CollectData can only append to files named in that
        /// run.
        /// </summary>
        Dictionary<string, List<string>> _data = new Dictionary<string, List<string>>();
        /// <summary>
        /// Absolute bound on yaw, pitch and roll; for example, a reading of -9.5 fails.
        /// </summary>
        double _gyroLimit = 9.0;
        /// <summary>
        /// Timeout shared by the Validate wait loop and the info.cfg polling loop.
        /// </summary>
        int _timeoutSec = 150;
        /// <summary>
        /// Set by the log callbacks; Validate's wait loop ends once it is true.
        /// </summary>
        bool _valid = false;
        List<PeripheralStatusCode> _statusCodes = new List<PeripheralStatusCode>();

        public Peripheral(AppReportModel appReport)
        {
            _appReport = appReport;
        }

        /// <summary>
        /// useInfoCfg chooses between polling the info.cfg file and reading the GSM log; only the
        /// log path forces the app switch on attach.
        /// </summary>
        public bool ValidateModem(out List<PeripheralStatusCode> statusCodes, bool useInfoCfg)
        {
            return useInfoCfg ? ValidateModemInfoCfg(out statusCodes) : Validate(new List<string> { "/dev/log/GSM" }, 
                ValidateModemLogData, out statusCodes, true);
        }

        public bool ValidateGyro(out List<PeripheralStatusCode> statusCodes)
        {
            return Validate(new List<string> { "/dev/gyro/LSM6DSL.gyro" }, ValidateGyroLogData, out statusCodes);
        }

        public bool ValidateGPS(out List<PeripheralStatusCode> statusCodes)
        {
            return Validate(new List<string> { "/dev/gps/read1.nmea", "/dev/gps/read1.pps" }, ValidateGPSLogData, out statusCodes);
        }

        /// <summary>
        /// Runs one attach-and-wait cycle. It returns true with the callback's status codes once
        /// _valid is set. On timeout it returns false: with LogTimeout if some file never delivered
        /// data, otherwise with the codes from the callback's last run. If detaching or attaching
        /// fails, it returns false with AttachFailed.
        /// </summary>
        private bool Validate(List<string> files, callback_ReadFrame validate, out List<PeripheralStatusCode> statusCodes, bool forceSwitchApp = false)
        {
            // State is cleared before attaching so a verdict or data from an earlier check cannot
            // carry over.
            _valid = false;
            _statusCodes.Clear();
            _data.Clear();

            foreach (var file in files)
            {
                _data.Add(file, new List<string>());
            }


            //We need it in case switching between modem logs and gpsnmea logs

            var result = TAPI_result_e.Success;
            // An existing attachment is dropped first so the new attach can switch to a different
            // set of log files.
            if (TAPILAN_Wrapper.Instance.IsAttached)
                result = TAPILAN_Wrapper.Instance.Detach();

            if (result == TAPI_result_e.Success)
            {
                var seeqAttach = new MT_SeeQAttach(TAPILAN_Wrapper.Instance as ITAPILAN_Wrapper);
                result = seeqAttach.AttachToLog(validate, files, null, forceSwitchApp);
                if (result == TAPI_result_e.Success)
                {
                    var start = DateTime.Now;
                    // The loop does not sleep between checks; it ends only when the callback sets
                    // _valid or the timeout passes.
                    while (!_valid)
                    {
                        var elapsed = (DateTime.Now - start).TotalSeconds;
                        if (elapsed > _timeoutSec)
                        {
                            seeqAttach.Detach(false);
                            // Counts files with at least one chunk; with the two GPS files, if
                            // only the NMEA file has data, 1 < 2 gives LogTimeout.
                            if (_data.Count(d => d.Value.Count > 0) < files.Count)
                                statusCodes = new List<PeripheralStatusCode> { PeripheralStatusCode.LogTimeout };
                            else
                                statusCodes = _statusCodes;
                            return false;
                        }
                    }

                    seeqAttach.Detach(false);
                    statusCodes = _statusCodes;
                    return true;
                }
            }

            statusCodes = new List<PeripheralStatusCode> { PeripheralStatusCode.AttachFailed };
            return false;
        }

        /****************** Validate Method ********************/

        private void FillReportModem(Dictionary<string, string> values)
        {
            // The Modem section is replaced on every call, and only keys present in values are
            // copied, so fields read in earlier passes are lost.
            _appReport.Modem = new ModemModel();

            if (values.ContainsKey("modem_imei"))
                _appReport.Modem.Imei = values["modem_imei"];

            if (values.ContainsKey("modem_model"))
                _appReport.Modem.Model = values["modem_model"];

            if (values.ContainsKey("sim_imei"))
                _appReport.Modem.SimImei = values["sim_imei"];

            if (values.ContainsKey("apn"))
                _appReport.Modem.Apn = values["apn"];

            if (values.ContainsKey("ip_address"))
                _appReport.Modem.Ip = values["ip_address"]?.Replace("\"", "");

            if (values.ContainsKey("provider"))
                _appReport.Modem.Provider = values["provider"];
        }

        /// <summary>
        /// Returns the first table entry whose key starts the trimmed SIM id, or null if none does.
        /// There is no longest-prefix rule, so with overlapping prefixes the entry found first
        /// wins.
        /// </summary>
        private KeyValuePair<string, List<string>>? GetProviderInfo(string imei)
        {
            var providers = new Dictionary<string, List<string>>
            {
                 { "8988301", new List<string>{ "rem8.com" } },
                 { "8997201", new List<string>{ "pelritec8", "rem8.com" } },
                 { "898601", new List<string>{ "UNIM2M.NJM2MAPN", "rem8.com" } },
                 { "898606", new List<string>{ "UNIM2M.NJM2MAPN", "rem8.com" } },
                 { "898609", new List<string>{ "UNIM2M.NJM2MAPN", "rem8.com" } },
                 { "898600", new List<string>{ "cmnet" } },
                 { "898602", new List<string>{ "cmnet" } },
                 { "898604", new List<string>{ "cmnet" } },
                 { "898607", new List<string>{ "cmnet" } }
            };

            // Registry entries are added to the built-in table. A prefix that is already present
            // takes the APNs from the registry entry.
            GetApnsFromRegistry(providers);

            foreach (var provider in providers)
            {
                if (imei.Trim().StartsWith(provider.Key))
                    return provider;
            }

            return null;
        }

        /// <summary>
        /// Each registry entry must split on ':' into exactly two parts. For example, "123:a, b"
        /// maps prefix 123 to [a, b] after spaces are removed. Entries with no colon, or with more
        /// than one, are ignored.
        /// </summary>
        private void GetApnsFromRegistry(Dictionary<string, List<string>> providers)
        {
            if (IC_MEConfigs.Instance.Apns.Count > 0)
            {
                _apnsRegistry = IC_MEConfigs.Instance.Apns.ToArray();
                if (_apnsRegistry != null)
                {
                    foreach (var apnData in _apnsRegistry)
                    {
                        var data = apnData.Split(':');
                        if (data.Length == 2)
                        {
                            providers[data[0]] = data[1].Replace(" ", string.Empty).Split(',').ToList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses info.cfg into key/value pairs, trimmed. Lines that do not split on '=' into
        /// exactly two non-empty parts are skipped, so "a=b=c" and "key=" are dropped. A repeated
        /// key makes Add throw, which turns the result into OpertaionFailed and leaves values
        /// partly filled.
        /// </summary>
        private TAPI_result_e ReadInfoFile(out Dictionary<string, string> values)
        {
            var fileContent = string.Empty;
            values = new Dictionary<string, string>();
            var ffsIO = MT_FfsIo.Instance;
            var result = ffsIO.ReadFile("/proc/ims/info.cfg", ref fileContent);
            if (result == TAPI_result_e.Success)
            {
                try
                {
                    var lines = fileContent.TrimEnd().Split('\n');

                    foreach (var line in lines)
                    {
                        var values_split = line.Trim()
                            .Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (values_split.Length != 2)
                        {
                            continue;
                        }
                        values.Add(values_split[0].Trim(), values_split[1].Trim());
                    }
                }
                catch (Exception)
                {
                    result = TAPI_result_e.OpertaionFailed;
                }
            }
            return result;
        }

        /// <summary>
        /// Re-reads info.cfg every 200 ms until the values pass. A failed read returns at once with
        /// ReadFileFailed. On timeout it returns false with the codes from the last attempt.
        /// </summary>
        private bool ValidateModemInfoCfg(out List<PeripheralStatusCode> statusCodes)
        {
            bool valid = false;
            statusCodes = new List<PeripheralStatusCode>();

            Dictionary<string, string> modemValues;

            DateTime start = DateTime.Now;
            while (!valid)
            {
                var elapsed = (DateTime.Now - start).TotalSeconds;
                if (elapsed > _timeoutSec)
                {
                    return false;
                }

                statusCodes.Clear();
                var result = ReadInfoFile(out modemValues);
                if (result == TAPI_result_e.Success)
                {
                    valid = ValidateModemValues(modemValues, out statusCodes, true);
                }
                else
                {
                    statusCodes.Add(PeripheralStatusCode.ReadFileFailed);
                    return false;
                }

                if (!valid)
                    Task.Delay(200).Wait();
            }

            return true;
        }

        /// <summary>
        /// GSM log callback. Each call appends the new chunk, then re-parses all chunks collected
        /// so far into a fresh dictionary.
        /// </summary>
        private void ValidateModemLogData(Dictionary<string, byte[]> files)
        {
            if (_valid) return;

            /***** READ StageData Files ******/

            CollectData(files);

            /***** Validation Modem Log *******/

            _statusCodes = new List<PeripheralStatusCode>();

            var modemData = new List<string> (_data["/dev/log/GSM"]);

            var values = new Dictionary<string, string>();


            foreach (var data in modemData)
            {
                var lines = data.Split('\n');

                foreach (var line in lines)
                {
                    if (line.Contains("model="))
                    {
                        // AddNotNull never overwrites a key, so the first occurrence found across
                        // chunks and lines is the one kept.
                        values.AddNotNull("modem_model", GetValueByKeyFromLine(line, "model="));
                        values.AddNotNull("fw_ver", GetValueByKeyFromLine(line, "fw_ver="));
                        values.AddNotNull("modem_imei", GetValueByKeyFromLine(line, "sn="));
                        values.AddNotNull("apn", GetValueByKeyFromLine(line, "APN="));
                    }
                    if (line.Contains("sim_id="))
                    {
                        values.AddNotNull("sim_imei", GetValueByKeyFromLine(line, "sim_id="));
                    }
                }
            }

            _valid = ValidateModemValues(values, out _statusCodes);
        }

        /// <summary>
        /// Fills the report first, so partial values are recorded even when validation fails. The
        /// five base keys are required. A key present with an empty value still counts as present.
        /// The missing-IP and missing-provider codes do not change the result.
        /// </summary>
        private bool ValidateModemValues(Dictionary<string, string> values, out List<PeripheralStatusCode> statusCodes, bool fromInfoCfg = false)
        {
            var result = true;
            statusCodes = new List<PeripheralStatusCode>();

            FillReportModem(values);

            if (values.Count == 0 || !values.ContainsKey("modem_imei")
                || !values.ContainsKey("modem_model")
                || !values.ContainsKey("sim_imei") 
                || !values.ContainsKey("apn")
                || !values.ContainsKey("fw_ver") )
            {
                statusCodes.Add(PeripheralStatusCode.FieldMissingOrEmpty);
                result = false;
            }

            if (fromInfoCfg)
            {
                if (!values.ContainsKey("ip_address"))
                    statusCodes.Add(PeripheralStatusCode.IpAddressMissing);
                
                if (!values.ContainsKey("provider"))
                    statusCodes.Add(PeripheralStatusCode.ProviderMissing);
            }

            if (values.ContainsKey("sim_imei") && values.ContainsKey("apn"))
            {
                var provider = GetProviderInfo(values["sim_imei"]);
                if (!provider.HasValue)
                {
                    statusCodes.Add(PeripheralStatusCode.InvalidSimImei);
                    result = false;
                }
                else if (!provider.Value.Value.Contains(values["apn"]))
                {
                    statusCodes.Add(PeripheralStatusCode.InvalidApn);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Gyro callback. Every collected chunk is scanned line by line. The first line with
        /// "Error", more than five all-zero lines, or any axis beyond the limit stops the scan and
        /// fails it.
        /// </summary>
        private void ValidateGyroLogData(Dictionary<string, byte[]> files)
        {
            if (_valid) return;

            /***** READ StageData Files ******/

            CollectData(files);

            /***** Validation Gyro Log *******/

            _statusCodes = new List<PeripheralStatusCode>();

            var gyroData = new List<string>(_data["/dev/gyro/LSM6DSL.gyro"]);

            // Stays empty until a chunk for the gyro file has arrived; _valid stays false and the
            // wait continues.
            if (gyroData.Count == 0)
            {
                _valid = false;
                return;
            }

            var valid = true;
            foreach (var data in gyroData)
            {
                // The count restarts with each chunk. Six zero lines are allowed through, and the
                // check at the top of the seventh line then fails it.
                var zeroLines = 0;
                var lines = data.Split('\n');
                foreach (var line in lines)
                {
                    double yaw = 0.0, pitch = 0.0, roll = 0.0;

                    if (line.Contains("Error") || zeroLines > 5)
                    {
                        _statusCodes.Add(PeripheralStatusCode.GyroError);
                        valid = false;
                        break;
                    }

                    if (line.Contains("yaw"))
                    {
                        yaw = GetValue(line, "yaw");
                    }
                    if (line.Contains("pitch"))
                    {
                        pitch = GetValue(line, "pitch");
                    }
                    if (line.Contains("roll"))
                    {
                        roll = GetValue(line, "roll");
                    }

                    // A line naming none of the three axes also counts, because all three values
                    // stay 0.0; this includes the empty string after a trailing newline.
                    if (yaw == 0.0 && pitch == 0.0 && roll == 0.0)
                    {
                        zeroLines++;
                    }

                    // A value GetValue could not parse comes back as Double.MinValue, whose
                    // absolute value exceeds the limit, so it is reported as out of bounds.
                    if (Math.Abs(yaw) > Math.Abs(_gyroLimit) || Math.Abs(pitch) > Math.Abs(_gyroLimit) || Math.Abs(roll) > Math.Abs(_gyroLimit))
                    {
                        _statusCodes.Add(PeripheralStatusCode.GyroOutOfBoundaries);
                        valid = false;
                        break;
                    }
                }

                if (!valid)
                {
                    break;
                }
            }

            _valid = valid;
        }

        /// <summary>
        /// GPS callback. It passes once the NMEA data holds an RMC sentence and the PPS data holds
        /// an integer.
        /// </summary>
        private void ValidateGPSLogData(Dictionary<string, byte[]> files)
        {
            if (_valid) return;

            /***** READ StageData Files ******/

            CollectData(files);

            /***** Validation GPS Log *******/

            _statusCodes = new List<PeripheralStatusCode>();

            var gpsNmeaData = new List<string>(_data["/dev/gps/read1.nmea"]);
            var gpsPpsData = new List<string>(_data["/dev/gps/read1.pps"]);

            bool RMCFound = false;
            bool PPSFound = false;
            foreach (var data in gpsNmeaData)
            {
              var lines = data.Split('\n');
              foreach (var line in lines)
              {
                    if (line.Contains("$GNRMC"))
                    {
                        // In an RMC sentence, field 2 is the status: A for a valid fix, V for no
                        // fix. Fields 3 to 6 are latitude, N/S, longitude and E/W.
                        var attrs = line.Split(',');
                        if (attrs.Length < 3)
                        {
                            continue;
                        }

                        if (attrs[2] == "V")
                        {
                            // A V sentence still counts as found, so the check can pass while
                            // GPSNoReception is in the codes; each V line in the chunk adds one
                            // more code.
                            RMCFound = true;
                            _statusCodes.Add(PeripheralStatusCode.GPSNoReception);
                        }

                        if (attrs[2] == "A")
                        {
                            RMCFound = true;

                            if (attrs.Length > 6)
                                _appReport.LocationRawData = "{ \"Latitude\": \"" + attrs[3] + ", " + attrs[4] + "\", \"Longitude\": \"" + attrs[5] + ", " + attrs[6] + "\" }";
                        }

                    }
              }

              // The whole chunk in which an RMC line was first found is still read to the end;
              // later chunks are not.
              if (RMCFound)
              {
                    break;
              }
            }

            if (!RMCFound)
                _statusCodes.Add(PeripheralStatusCode.RMCNotFound);

            foreach (var data in gpsPpsData)
            {
                // Passes on the first chunk that trims to a whole number, for example "1234\n".
                if (long.TryParse(data.Trim(), out _))
                {
                    PPSFound = true;
                    break;
                }
            }

            if (!PPSFound)
                _statusCodes.Add(PeripheralStatusCode.PPSNotFound);

            _valid = PPSFound & RMCFound;
        }

        private void CollectData(Dictionary<string, byte[]> files)
        {
            foreach (var file in files)
            {
                // Throws KeyNotFoundException for a file path that Validate did not register.
                _data[file.Key].Add(Encoding.ASCII.GetString(file.Value));
            }
        }

        /// <summary>
        /// Returns the token after the name, up to the next space, e.g. 1.5 from "yaw 1.5 pitch". A
        /// value at the end of a line runs to the end of the line.
        /// </summary>
        private Double GetValue(string line, string var)
        {
            try
            {
                var str = line.Substring(line.IndexOf(var) + var.Length).TrimStart();
                if (str.IndexOf(' ') > -1) str = str.Substring(0, str.IndexOf(' '));
                return Convert.ToDouble(str, CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any failure, such as an empty token or a "yaw=1" form that leaves "=1", yields
                // Double.MinValue.
                return Double.MinValue;
            }
        }

        /// <summary>
        /// Returns the space-delimited token after the key with single quotes removed; for example,
        /// key "model=" in "model='X1' sn=5" gives X1. If the key is absent, result stays null and
        /// Replace throws; the catch then returns null.
        /// </summary>
        private String GetValueByKeyFromLine(string line, string var)
        {
            string result = null;

            try
            {
                int index = line.IndexOf(var);
                if (index > -1)
                {
                    line = line.Substring(index + var.Length).Trim(new char[] { ' ' });

                    index = line.IndexOf(' ');
                    if (index > -1)
                    {
                        line = line.Substring(0, index);
                    }

                    result = line;
                }

                return result.Replace("'", "");
            }
            catch
            {
                return null;
            }
        }
    }

    public static class DictionaryExtensions
    {
        /// <summary>
        /// Ignores null values and keeps any existing entry rather than replacing it.
        /// </summary>
        public static void AddNotNull<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key, TValue val)
        {
            if (val is null)
                return;

            if (!dic.ContainsKey(key))
            {
                dic.Add(key, val);
            }
        }


    }
}
