/*
 * Runs a peripherals check stage. On entry it reads which of GPS, GSM and Gyro the product's test
 * list contains, decides from a camera clock setting whether the unit is a side or a master unit,
 * and registers device log paths in _data. It then attaches in a background task to video and, on
 * a master unit, to those log streams. Log chunks arrive through GetDataCallback, are appended to
 * per-path byte buffers capped in size, and are parsed into status codes on GsmModel, GpsModel and
 * GyroModel. In info.cfg mode a one-second timer polls that file for GSM values instead. On leave
 * the timer stops, the attachment is detached, and each buffer is zipped and added to the stage
 * report together with the first and last camera images.
 */
using Apps;
using Apps.MVVM;
using Apps.SharedStages.ConnectToSeeQ.Models;

using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.AppSettings;

using IxteVos;

using Peripherals.Stages.Models;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TAPILAN;
using TAPILAN.Structs;

namespace Peripherals.Stages.ViewModels
{
    /// <summary>
    /// Stage view model whose _data keys decide both which paths are attached and which files are
    /// zipped into the report.
    /// </summary>
    public class PeripheralsViewModel : StageTemplate
    {

        #region Members

        private MT_SeeQAttach _mtSeeQAttach;
        private PeripheralsSettings _settings;

        /// <summary>
        /// Set on a master unit in OnEntry, unless "infoCfgFile" is a denied feature. When true,
        /// GSM values come from polling /proc/ims/info.cfg; when false, they are parsed from the
        /// GSM log stream.
        /// </summary>
        private bool _useInfoCfg;

        public GsmModel GsmModel { get; } = new GsmModel();
        public GpsModel GpsModel { get; } = new GpsModel();
        public GyroModel GyroModel { get; } = new GyroModel();
        public VideoModel VideoModel { get; } = new VideoModel();

        private bool _isSideUnit;
        private bool _isMasterUnit;
        private bool _showGPSFields;
        private bool _showGSMFields;
        private bool _showGyroFields;

        /// <summary>
        /// Key/value pairs gathered from GSM log chunks across callbacks. They are cleared at the
        /// start of every attach, so a reconnect starts the GSM parsing from nothing.
        /// </summary>
        private Dictionary<string, string> _gsmValues = new Dictionary<string, string>();
        /// <summary>
        /// Snapshot of the last polled info.cfg values, used only to detect a change before
        /// appending to _gsmLog.
        /// </summary>
        private Dictionary<string, string> _gsmPrevValues = new Dictionary<string, string>();
        private ConnectToSeeQModel _connectToSeeQ;
        /// <summary>
        /// Last PPS counter seen. InitStatuses resets it to 0, so the first positive counter after
        /// a reset counts as OK.
        /// </summary>
        private long _prevPps = 0;

        /// <summary>
        /// System.Timers timer with a 1000 ms interval; its Elapsed handler runs on thread-pool
        /// threads, not the UI thread.
        /// </summary>
        private readonly Timer _timerGsm = new Timer(1000);
        /// <summary>
        /// Maps a device path to its buffered bytes. The same keys are attached (except info.cfg),
        /// filled by GetDataCallback and zipped in OnLeave.
        /// </summary>
        private readonly Dictionary<string, List<byte>> _data = new Dictionary<string, List<byte>>();
        /// <summary>
        /// Per-buffer byte cap. The 1,000,000 default is replaced by the LogFileSize setting in
        /// OnEntry.
        /// </summary>
        private int _reportFilesSizeInBytes = 1000000;
        /// <summary>
        /// The seven GSM keys that ReadInfoFile accepts and that AreDictionaryEquals compares.
        /// </summary>
        private readonly List<string> _gsmFields = new List<string>() { "apn", "fw_ver", "modem_imei", "modem_model", "sim_imei", "ip_address", "provider" };
        /// <summary>
        /// Text lines recorded each time the polled GSM values change. At leave they replace the
        /// info.cfg buffer in the report.
        /// </summary>
        private readonly List<string> _gsmLog = new List<string>();
        /// <summary>
        /// Counts GSM updates that have an IP address but no provider. Only on reaching
        /// _noProviderMax (10) does HandleGSM report the provider as missing.
        /// </summary>
        private int _noProviderCounter = 0;
        private int _noProviderMax = 10;
        /// <summary>
        /// Volatile because the attach task writes it on a worker thread while OnLeave spins on it
        /// from another thread.
        /// </summary>
        private volatile bool _inProcess = false;

        #endregion

        public PeripheralsViewModel(string title, InstallationCenterData installationCenterData, ConnectToSeeQModel connectToSeeQ) : base(title, installationCenterData)
        {
            AlwaysEnable = true;
            _mtSeeQAttach = new MT_SeeQAttach(TAPILAN.TAPILAN_Wrapper.Instance);
            // The base class calls this hook to reconnect; it resets statuses and re-runs the
            // attach.
            CB_ReconnectAsync = RenewAttachAsync;

            _timerGsm.Elapsed += TimerGsm_Elapsed;

            _connectToSeeQ = connectToSeeQ;
            // Settings are read once here. LogFileSize, GPSMessageTimespan, GPSMinMessageCount and
            // AdditionalLogs are used later.
            _settings = _connectToSeeQ.GetAppSettings<PeripheralsSettings>();
        }

        #region Properties

        public bool IsSideUnit { get => _isSideUnit; set => SetField(ref _isSideUnit, value); }
        public bool IsMasterUnit { get => _isMasterUnit; set => SetField(ref _isMasterUnit, value); }
        public bool ShowGPSControls { get => _showGPSFields; set => SetField(ref _showGPSFields, value); }
        public bool ShowGSMControls { get => _showGSMFields; set => SetField(ref _showGSMFields, value); }
        public bool ShowGyroControls { get => _showGyroFields; set => SetField(ref _showGyroFields, value); }

        #endregion

        #region Methods

        /// <summary>
        /// Classifies the unit from the CMR1 section of meio.cfg. Only the exact string pair clkIn
        /// "25000000" and pclkDiv "10" marks a side unit; any other values, including absent ones,
        /// make it a master unit.
        /// </summary>
        public void SetUnit()
        {
            MT_FfsIo mtFfsIO = MT_FfsIo.Instance;
            mtFfsIO.ReadVirtualFile("meio.cfg", out VirtualFile mevVirtualFile);
            string clkIn = mevVirtualFile.GetValue<string>("CMR1", "clkIn");
            string pclkDiv = mevVirtualFile.GetValue<string>("CMR1", "pclkDiv");

            //The only distinct is at the Video
            IsSideUnit = clkIn == "25000000" && pclkDiv == "10";

            // The two flags are always opposite, and the rest of the class branches on
            // IsMasterUnit.
            IsMasterUnit = !IsSideUnit;
        }

        #endregion

        #region Events

        /// <summary>
        /// Passed as the error callback to both attach calls. It marks the video as failed, stops
        /// GSM polling and resets every status before showing the message.
        /// </summary>
        private void CommunicationError()
        {
            VideoModel.SetImageError();
            _timerGsm.Stop();
            InitStatuses();
            MessageBox.Show(FindResource("CommunicationErrorMessage").ToString(), FindResource("CommunicationErrorTitle").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The file is read before checking Enabled, so a read that finishes after the timer was
        /// stopped does not overwrite the status reset by OnLeave or CommunicationError.
        /// </summary>
        private void TimerGsm_Elapsed(object sender, ElapsedEventArgs e)
        {
            TAPI_result_e res = ReadInfoFile(out Dictionary<string, string> values);
            if (!_timerGsm.Enabled)
                return;


            if (res == TAPI_result_e.tr_ok)
                GsmModel.StatusCode = HandleGSM(values);
            else
                GsmModel.StatusCode = PeripheralStatusCode.ReadFileFailed;
        }

        /// <summary>
        /// Reconnect path: statuses are reset first, so old results do not show while the new
        /// attach is running.
        /// </summary>
        private Task<TAPI_result_e> RenewAttachAsync()
        {
            InitStatuses();

            if (_useInfoCfg)
                _timerGsm.Start();

            return AttachToVideoAndLogs();
        }

        /// <summary>
        /// Runs as async void, so the attach result is reported here through a message box and
        /// never returned to the caller.
        /// </summary>
        public override async void OnEntry()
        {
            base.OnEntry();
            PeripheralsTest peripheralsTest = _connectToSeeQ.GetAppSettings<PeripheralsTest>();
            // The current product's entry in Product2PeripheralsTest is searched for each
            // peripheral name; a product with no entry makes the indexer throw.
            ShowGPSControls = peripheralsTest.Product2PeripheralsTest[_connectToSeeQ.Product].Contains("GPS");
            ShowGSMControls = peripheralsTest.Product2PeripheralsTest[_connectToSeeQ.Product].Contains("GSM");
            ShowGyroControls = peripheralsTest.Product2PeripheralsTest[_connectToSeeQ.Product].Contains("Gyro");

            // Must run before the IsMasterUnit check below, because that flag is set by SetUnit.
            SetUnit();

            GpsModel.initMessageCountTimer(_settings.GPSMessageTimespan);
            _reportFilesSizeInBytes = _settings.LogFileSize;

            // A side unit registers no peripheral paths, so it gets video plus only the
            // AdditionalLogs paths.
            if (IsMasterUnit)
            {
                _useInfoCfg = !_installationCenterData.FeaturesDenied.Contains("infoCfgFile");
                // _data outlives a single visit to the stage, so each key is added only if absent;
                // Dictionary.Add would throw on a duplicate key.
                if (!_data.ContainsKey("/dev/gyro/LSM6DSL.gyro"))
                {
                    _data.Add("/dev/gyro/LSM6DSL.gyro", new List<byte>());
                }

                GyroModel.StatusCode = PeripheralStatusCode.Empty;

                // In info.cfg mode, the info.cfg buffer is a placeholder filled from _gsmLog at
                // leave, and CloudManager supplies API responses. In log mode, the Initial_GSM and
                // GSM logs are buffered and parsed instead.
                if (ShowGSMControls)
                {
                    if (_useInfoCfg)
                    {
                        if (!_data.ContainsKey("/proc/ims/info.cfg"))
                        {
                            _data.Add("/proc/ims/info.cfg", new List<byte>());
                        }

                        if (!_data.ContainsKey("/dev/log/CloudManager"))
                        {
                            _data.Add("/dev/log/CloudManager", new List<byte>());
                        }
                    }
                    else
                    {
                        if (!_data.ContainsKey("/dev/log/Initial_GSM"))
                            _data.Add("/dev/log/Initial_GSM", new List<byte>());
                        if (!_data.ContainsKey("/dev/log/GSM"))
                            _data.Add("/dev/log/GSM", new List<byte>());
                    }

                    GsmModel.FirmwareVersion = "";
                    GsmModel.IpAddress = "";
                    GsmModel.ModemIMEI = "";
                    GsmModel.ModemModel = "";
                    GsmModel.Provider = "";
                    GsmModel.SimIMEI = "";
                    GsmModel.StatusCode = PeripheralStatusCode.Empty;
                }

                if (ShowGPSControls)
                {
                    if (!_data.ContainsKey("/dev/gps/read1.nmea"))
                    {
                        _data.Add("/dev/gps/read1.nmea", new List<byte>());
                    }

                    if (!_data.ContainsKey("/dev/gps/read1.pps"))
                    {
                        _data.Add("/dev/gps/read1.pps", new List<byte>());
                    }

                    GpsModel.Latitude = "";
                    GpsModel.Longitude = "";
                    GpsModel.DeviceStatus = "";
                    GpsModel.StatusCode = PeripheralStatusCode.Empty;
                }
            }

            // Extra paths from settings are added for both unit types; paths already registered
            // are skipped.
            if (_settings.AdditionalLogs != null)
            {
                foreach (string log in _settings.AdditionalLogs)
                {
                    if (_data.ContainsKey(log))
                    {
                        continue;
                    }
                    else
                        _data.Add(log, new List<byte>());
                }
            }

            IsNextValidated = true;

            // Statuses are reset before the attach so the view shows NoData/NoVideo until the
            // first callbacks arrive.
            InitStatuses();
            TAPI_result_e res = await AttachToVideoAndLogs();

            if (res != TAPI_result_e.tr_ok)
                MessageBox.Show(res.ToString());

            // Polling starts only after the attach task has finished, and only when GSM is tested
            // in info.cfg mode.
            if (_useInfoCfg && ShowGSMControls)
                _timerGsm.Start();
        }

        /// <summary>
        /// Resets the PPS baseline and puts every peripheral back into its waiting status; it is
        /// called on entry, on reconnect and on a communication error.
        /// </summary>
        private void InitStatuses()
        {
            _prevPps = 0;
            VideoModel.StatusCode = PeripheralStatusCode.NoVideo;
            GpsModel.StatusCode = PeripheralStatusCode.NoData;
            GsmModel.StatusCode = PeripheralStatusCode.NoData;
            GyroModel.StatusCode = PeripheralStatusCode.NoData;
        }

        /// <summary>
        /// Order matters: stop polling, wait for any running attach call to return, detach, and
        /// only then read the buffers. This keeps the buffers from being packaged while an attach
        /// is still starting.
        /// </summary>
        public override bool OnLeave()
        {
            _timerGsm.Stop();

            while (_inProcess)
            {
            }

            TAPI_result_e res = _mtSeeQAttach.Detach();


            if (IsMasterUnit)
            {
                // The info.cfg buffer holds no streamed data, so at leave its contents become the
                // recorded change log, ASCII-encoded.
                if (_useInfoCfg)
                    _data["/proc/ims/info.cfg"] = _gsmLog.SelectMany(s => Encoding.ASCII.GetBytes(s)).ToList();

                Dictionary<string, byte[]> dicZipInBytes = LogsToZip(_data);
                foreach (KeyValuePair<string, byte[]> item in dicZipInBytes)
                {
                    // Each report entry is named after the flattened path plus ".zip". The file
                    // type id comes from the lookup row named "Text File", or is the default value
                    // when no such row exists.
                    _stageReport.AddFile($"{item.Key}.zip", item.Value, _installationCenterData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
                }
            }

            // Images are added only when the video model captured them; a failed encode yields an
            // empty byte array rather than an exception.
            if (VideoModel.FirstImage != null)
                _stageReport.AddFile("FirstImage.bmp", GetByteArrayFromImage(VideoModel.FirstImage), _installationCenterData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Camera Image").Select(x => x.AppReportFileTypeId).FirstOrDefault());
            if (VideoModel.LastImage != null)
                _stageReport.AddFile("LastImage.bmp", GetByteArrayFromImage(VideoModel.LastImage), _installationCenterData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Camera Image").Select(x => x.AppReportFileTypeId).FirstOrDefault());

            bool ret = base.OnLeave();
            return ret;
        }

        /// <summary>
        /// Encodes the bitmap into memory. Any exception during encoding returns an empty array, so
        /// one bad image cannot stop OnLeave.
        /// </summary>
        private byte[] GetByteArrayFromImage(Bitmap image)
        {
            try
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    image.Save(mStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    mStream.Position = 0;
                    return mStream.ToArray();
                }

            }
            catch { return new byte[0]; }
        }

        /// <summary>
        /// Zips each buffer separately. The key has every '/' replaced by '_', so
        /// "/dev/gps/read1.nmea" becomes "_dev_gps_read1.nmea".
        /// </summary>
        private Dictionary<string, byte[]> LogsToZip(Dictionary<string, List<byte>> data)
        {
            Dictionary<string, byte[]> ret = new Dictionary<string, byte[]>();

            foreach (KeyValuePair<string, List<byte>> item in data)
            {
                ret.Add(item.Key.Replace("/", "_"), LogFileToZip(item));
            }

            return ret;
        }

        /// <summary>
        /// Builds a zip archive in memory with one entry named after the flattened path. leaveOpen
        /// is true so the memory stream survives disposal of the archive.
        /// </summary>
        private byte[] LogFileToZip(KeyValuePair<string, List<byte>> log)
        {
            byte[] ret;

            using (MemoryStream mStream = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(mStream, ZipArchiveMode.Create, true))
                {
                    var zipItem = archive.CreateEntry(log.Key.Replace("/", "_"));
                    using (var stream = zipItem.Open())
                    {
                        using (var sw = new StreamWriter(stream))
                        {
                            // The raw bytes are written straight to the entry stream; an empty
                            // buffer gives an entry of zero length.
                            stream.Write(log.Value.ToArray(), 0, log.Value.Count);
                        }
                    }
                }

                // Read only after the archive has been disposed, because disposal is what writes
                // the zip's central directory into the stream.
                ret = mStream.ToArray();
            }

            return ret;
        }


        #region Data
        /// <summary>
        /// Copies the GSM fields into the model ("" for absent keys) and derives a status in order
        /// of precedence. If any of modem_imei, modem_model, sim_imei, apn or fw_ver is missing,
        /// the result is GSMDataMissing. Otherwise a missing ip_address gives GSMIpAddressMissing.
        /// A missing provider gives None until ten such calls, then GSMProviderMissing. With
        /// everything present, the status comes from the API response. Example: nine calls with an
        /// IP but no provider return None, and the tenth returns GSMProviderMissing.
        /// </summary>
        private PeripheralStatusCode HandleGSM(Dictionary<string, string> values)
        {
            GsmModel.Apn = values.ContainsKey("apn") ? values["apn"] : "";
            GsmModel.FirmwareVersion = values.ContainsKey("fw_ver") ? values["fw_ver"] : "";
            GsmModel.ModemIMEI = values.ContainsKey("modem_imei") ? values["modem_imei"] : "";
            GsmModel.ModemModel = values.ContainsKey("modem_model") ? values["modem_model"] : "";
            GsmModel.SimIMEI = values.ContainsKey("sim_imei") ? values["sim_imei"] : "";
            GsmModel.IpAddress = values.ContainsKey("ip_address") ? values["ip_address"] : "";
            GsmModel.Provider = values.ContainsKey("provider") ? values["provider"] : "";

            PeripheralStatusCode ret = PeripheralStatusCode.None;
            if (!values.ContainsKey("modem_imei") || !values.ContainsKey("modem_model") || !values.ContainsKey("sim_imei") || !values.ContainsKey("apn") || !values.ContainsKey("fw_ver"))
                ret = PeripheralStatusCode.GSMDataMissing;
            else
            {
                if (!values.ContainsKey("ip_address") || !values.ContainsKey("provider"))
                {
                    if (!values.ContainsKey("ip_address"))
                    {
                        ret = PeripheralStatusCode.GSMIpAddressMissing;
                    }
                    else
                    {
                        _noProviderCounter++;
                        if (_noProviderCounter >= _noProviderMax)
                        {
                            ret = PeripheralStatusCode.GSMProviderMissing;
                        }
                    }
                }
                else
                {
                    // Only a complete set of values resets the provider counter; the other
                    // branches leave it as it is.
                    _noProviderCounter = 0;
                    // A Response of "OK" gives OK, a null or empty Response gives GSMNoResponse,
                    // and any other text gives GSMErrorInResponse.
                    ret = GsmModel.Response == "OK" ? PeripheralStatusCode.OK : string.IsNullOrEmpty(GsmModel.Response) ? PeripheralStatusCode.GSMNoResponse : PeripheralStatusCode.GSMErrorInResponse;
                }
            }

            // In info.cfg mode each read is a new dictionary. All its pairs are appended, followed
            // by a blank line, only when one of the seven fields differs from the previous read.
            if (_useInfoCfg)
            {
                if (!AreDictionaryEquals(_gsmPrevValues, values))
                {
                    foreach (KeyValuePair<string, string> item in values)
                    {
                        _gsmLog.Add(item.Key + " = " + item.Value + "\n");
                    }
                    _gsmLog.Add("\n");
                }

                _gsmPrevValues = values;
            }



            return ret;
        }

        /// <summary>
        /// Compares only the seven _gsmFields keys. A key absent from both dictionaries counts as
        /// equal, because both lookups yield null.
        /// </summary>
        private bool AreDictionaryEquals(Dictionary<string, string> prevGsmVals, Dictionary<string, string> actGsmVals)
        {
            foreach (string item in _gsmFields)
            {
                if (prevGsmVals.GetValueOrDefault(item) != actGsmVals.GetValueOrDefault(item))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a cold task and starts it explicitly, so the whole body runs on a thread-pool
        /// thread. Any existing attachment is detached first; if that detach fails, its result is
        /// returned without attaching.
        /// </summary>
        private Task<TAPI_result_e> AttachToVideoAndLogs()
        {
            Task<TAPI_result_e> task = new Task<TAPI_result_e>(() =>
            {
                _gsmValues.Clear();
                TAPI_result_e res = TAPILAN_Wrapper.Instance.Detach();
                VideoModel.SetImageLoading();

                if (res == TAPI_result_e.tr_ok)
                {
                    // info.cfg is read through ReadFile by the timer, so it is kept out of the
                    // list of streamed paths.
                    List<string> lst = (_data.Keys).ToList();
                    string infoCfg = lst.SingleOrDefault(i => i == "/proc/ims/info.cfg");
                    if (infoCfg != null)
                    {
                        lst.Remove(infoCfg);
                    }
                    // _inProcess marks the attach call as running, so OnLeave waits for it to
                    // finish before it detaches; it is cleared even when the call throws.
                    _inProcess = true;
                    try
                    {
                        // A master unit streams the log paths to GetDataCallback as well as video;
                        // a side unit attaches to video only.
                        if (IsMasterUnit)
                            res = _mtSeeQAttach.AttachToVideoAndLogs(VideoModel.GetImage, GetDataCallback, lst, CommunicationError);
                        else
                            res = _mtSeeQAttach.AttachToVideo(VideoModel.GetImage, CommunicationError);
                    }
                    finally
                    {
                        _inProcess = false;
                    }


                    if (res != TAPI_result_e.tr_ok)
                        VideoModel.SetImageError();
                    else
                    {
                        // On a successful master attach the GPS timer restarts, so the wait for
                        // the first NMEA data begins now.
                        if (IsMasterUnit)
                            GpsModel.ResetTimer();
                    }


                }

                return res;
            });

            task.Start();

            return task;
        }

        /// <summary>
        /// Handles each batch of streamed files: the bytes are buffered under their path, and the
        /// text is routed to the parser for that path. After the batch the GPS status is combined.
        /// </summary>
        private void GetDataCallback(Dictionary<string, byte[]> files)
        {
            foreach (KeyValuePair<string, byte[]> item in files)
            {
                string txt = Encoding.ASCII.GetString(item.Value);

                // Chunks for paths not registered in _data are ignored entirely.
                if (!_data.ContainsKey(item.Key))
                    continue;

                // Drops the oldest bytes so the buffer stays at the cap. Example: with a cap of
                // 1,000,000, a buffer of 999,500 bytes and a chunk of 800 bytes, the first 300
                // bytes are removed and the buffer ends at exactly 1,000,000.
                if (_data[item.Key].Count + item.Value.Length > _reportFilesSizeInBytes)
                    _data[item.Key].RemoveRange(0, (_data[item.Key].Count + item.Value.Length) - _reportFilesSizeInBytes);
                _data[item.Key].AddRange(item.Value);

                if (item.Key == "/dev/gyro/LSM6DSL.gyro")
                {
                    GyroModel.StatusCode = HandleGyroLog(txt);
                }
                else
                if (item.Key == "/dev/gps/read1.nmea")
                {
                    GpsModel.ResetTimer();
                    PeripheralStatusCode res = HandleNmeaLog(txt);
                    if (res != PeripheralStatusCode.None)
                        GpsModel.LastStatusNMEA = res;
                }
                else
                if (item.Key == "/dev/gps/read1.pps")
                {
                    PeripheralStatusCode res = HandlePpsLog(txt);
                    if (res != PeripheralStatusCode.None)
                        GpsModel.LastStatusPPS = res;

                }
                else
                if (item.Key == "/dev/log/GSM")
                {
                    // While fewer than seven GSM values have been gathered, each GSM chunk is also
                    // copied into the Initial_GSM buffer, which keeps the early part of the log
                    // separately.
                    if (_gsmValues.Count < 7 && _data.ContainsKey("/dev/log/Initial_GSM"))
                        _data["/dev/log/Initial_GSM"].AddRange(item.Value);
                    GsmModel.StatusCode = HandleGSMLog(txt);
                    HandleResponseLog(txt, false);
                }
                else
                if (item.Key == "/dev/log/CloudManager")
                {
                    HandleResponseLog(txt, true);
                }
            }

            // Runs after every batch, but changes GpsModel.StatusCode only once both NMEA and PPS
            // results are pending.
            SetGpsModelStatus();
        }

        //Both NMEA & PPS are needed to return a valid status
        private void SetGpsModelStatus()
        {
            // When both parts are ready, a non-OK PPS result wins; otherwise the NMEA result is
            // used. Example: NMEA GPSNoReception with PPS OK gives GPSNoReception. Both parts are
            // then cleared, so the next status needs a fresh result from each.
            if (GpsModel.LastStatusNMEA != PeripheralStatusCode.None && GpsModel.LastStatusPPS != PeripheralStatusCode.None)
            {
                //Special Case
                if (GpsModel.LastStatusNMEA == PeripheralStatusCode.GPSNoReception && GpsModel.LastStatusPPS == PeripheralStatusCode.GPSInvalidPPS)
                    GpsModel.StatusCode = PeripheralStatusCode.GPSNoReceptionAndInvalidPPS;
                else
                    GpsModel.StatusCode = GpsModel.LastStatusPPS != PeripheralStatusCode.OK ? GpsModel.LastStatusPPS : GpsModel.LastStatusNMEA;

                GpsModel.LastStatusNMEA = PeripheralStatusCode.None;
                GpsModel.LastStatusPPS = PeripheralStatusCode.None;
            }
        }

        /// <summary>
        /// Last API name taken from a ":path:" line of the GSM log; the ":status:" lines that
        /// follow are credited to it.
        /// </summary>
        private string _gsmLastApi = "<unknown>";
        private Visibility _apiPanelVisibility = Visibility.Collapsed;
        public Visibility ApiPanelVisibility { get => _apiPanelVisibility; set => SetField(ref _apiPanelVisibility, value); }
        /// <summary>
        /// One entry per API name, whose Value starts with a three-digit status code followed by an
        /// optional description.
        /// </summary>
        public ObservableCollection<TextValuePair<string>> Responses { get; set; } = new ObservableCollection<TextValuePair<string>>();

        /// <summary>
        /// A new RelayCommand is created on each read of the property; the command toggles the
        /// response panel.
        /// </summary>
        public ICommand OpenApiPanelCommand => new RelayCommand(param => OpenApiPanel());

        private void OpenApiPanel()
        {
            ApiPanelVisibility = ApiPanelVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Two log formats are handled. The GSM log names the API on a ":path:" line and gives the
        /// code on a later ":status:" line. CloudManager lines carry the API name and
        /// "response_code=" on the same line.
        /// </summary>
        private void HandleResponseLog(string str, bool isCloudManager)
        {
            string starPhrase = isCloudManager ? "response_code=" : ":status:";

            string[] lines = str.Split('\n');

            foreach (string line in lines)
            {
                if (!isCloudManager && line.Contains(":path:"))
                {
                    // Takes the fifth '/'-separated segment of the path. Example: "/a/b/c/upload"
                    // splits into "", "a", "b", "c", "upload", so the API name is "upload".
                    _gsmLastApi = GetValueByKeyFromLine(line, ":path:")?.Split('/')?[4]?.Trim();
                }

                if (line.Contains(starPhrase))
                {
                    string value = GetValueByKeyFromLine(line, starPhrase)?.Trim();
                    if (value == null) continue;
                    // Codes shorter than three characters are skipped, because the overall check
                    // below reads the first three characters of each Value.
                    if (value.Length < 3)
                        continue;

                    string api = isCloudManager ? GetApiCloudManager(line) : _gsmLastApi;
                    TextValuePair<string> txtVal = Responses.Where(x => x.Text == api).FirstOrDefault();
                    if (txtVal == null)
                    {
                        txtVal = new TextValuePair<string>(api, GetStatusCodeWithMsg(value));
                        // The add is marshalled to the application dispatcher, the thread that
                        // owns the bound collection.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Responses.Add(txtVal);
                        });
                    }
                    else
                        txtVal.Value = GetStatusCodeWithMsg(GetStatusCodeWithMsg(value));

                    try
                    {
                        // The overall Response is "Error" if any API's code does not begin with
                        // "200", and "OK" otherwise. The result feeds the GSM status in HandleGSM.
                        GsmModel.Response = Responses.Any(x => x.Value.Substring(0, 3) != "200") ? "Error" : "OK";
                        GsmModel.ResponseColor = GsmModel.Response == "OK" ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.Red;
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Appends the description from the application resource "Res" + code when such a resource
        /// exists. Example: "404" looks up "Res404" and gives "404 - " followed by its text.
        /// </summary>
        private string GetStatusCodeWithMsg(string statusCode)
        {
            if (Application.Current.Resources.Contains($"Res{statusCode}"))
                statusCode += " - " + Application.Current.Resources[$"Res{statusCode}"].ToString();
            return statusCode;
        }

        /// <summary>
        /// Takes the text before the first ':', keeps its last space-separated word and strips
        /// "FinishNotify". Example: "x UploadFinishNotify: response_code=200" gives "Upload".
        /// </summary>
        private string GetApiCloudManager(string line)
        {
            string end = line.Split(':')?[0]?.Split(' ')?.Last();
            return end.Replace("FinishNotify", "");
        }

        /// <summary>
        /// Scans each line for known markers and updates the accumulated _gsmValues, then derives
        /// the status from the whole accumulated set.
        /// </summary>
        private PeripheralStatusCode HandleGSMLog(string str)
        {
            var lines = str.Split('\n');

            foreach (string line in lines)
            {
                // A re-established connection discards the old IP, so the status falls back to
                // GSMIpAddressMissing until the next "Got IP:" line.
                if (line.Contains("the connection reestablished") && _gsmValues.ContainsKey("ip_address"))
                {
                    _gsmValues.Remove("ip_address");
                }
                if (line.Contains("model="))
                {
                    _gsmValues.Update("modem_model", GetValueByKeyFromLine(line, "model="));
                    _gsmValues.Update("fw_ver", GetValueByKeyFromLine(line, "fw_ver="));
                    _gsmValues.Update("modem_imei", GetValueByKeyFromLine(line, "sn="));
                    _gsmValues.Update("apn", GetValueByKeyFromLine(line, "APN="));
                }

                if (line.Contains("sim_id="))
                {
                    _gsmValues.Update("sim_imei", GetValueByKeyFromLine(line, "sim_id="));
                }

                if (line.Contains("operator="))
                {
                    _gsmValues.Update("provider", GetValueByKeyFromLine(line, "operator="));

                }

                if (line.Contains("Got IP:"))
                {
                    _gsmValues.Update("ip_address", GetValueByKeyFromLine(line, "Got IP:"));
                }
            }

            return HandleGSM(_gsmValues);
        }

        /// <summary>
        /// Limit applied to the absolute value of yaw, pitch and roll.
        /// </summary>
        private readonly double _gyroLimit = 9;
        /// <summary>
        /// The first line that matters decides the result. An "Error" line gives ErrorData. The
        /// first line containing yaw, pitch and roll stores the negated yaw, and if any angle is
        /// beyond 9 in size the result is GyroOutOfBoundaries. Example: pitch 9.5 gives out of
        /// bounds; an unparsable angle becomes double.MinValue and therefore also gives out of
        /// bounds. A chunk with neither kind of line returns None.
        /// </summary>
        private PeripheralStatusCode HandleGyroLog(string str)
        {
            var lines = str.Split('\n');

            foreach (string line in lines)
            {
                if (line.Contains("Error"))
                {
                    return PeripheralStatusCode.ErrorData;
                }
                else
                 if (line.Contains("yaw") && line.Contains("pitch") && line.Contains("roll"))
                {
                    GyroModel.Yaw = GetValue(line, "yaw") * -1;
                    double pitch = GetValue(line, "pitch");
                    double roll = GetValue(line, "roll");

                    if (Math.Abs(GyroModel.Yaw) > Math.Abs(_gyroLimit) || Math.Abs(pitch) > Math.Abs(_gyroLimit) || Math.Abs(roll) > Math.Abs(_gyroLimit))
                        return PeripheralStatusCode.GyroOutOfBoundaries;

                    return PeripheralStatusCode.OK;
                }
            }

            return PeripheralStatusCode.None;
        }

        /// <summary>
        /// Time of the last NMEA result returned, used to throttle results to about one per second.
        /// </summary>
        DateTime _dtNmea = DateTime.Now;
        /// <summary>
        /// A "$GNTXT" line gives GPSTxtError at once. Each "$GNRMC" line increments the message
        /// count, but a result is produced only after the count exceeds GPSMinMessageCount and more
        /// than a second has passed. Field 2 "A" gives OK and stores fields 3–6 as latitude and
        /// longitude with their hemisphere letters; any other value gives GPSNoReception. Throttled
        /// or skipped chunks return None, which leaves LastStatusNMEA unchanged.
        /// </summary>
        private PeripheralStatusCode HandleNmeaLog(string str)
        {
            var lines = str.Split('\n');

            foreach (string line in lines)
            {
                if (line.Contains("$GNTXT"))
                {
                    return PeripheralStatusCode.GPSTxtError;
                }
                else
                if (line.Contains("$GNRMC"))
                {
                    GpsModel.MessageCount++;
                    var arr = line.Split(',');
                    if (arr.Length < 3)
                        continue;

                    if (GpsModel.MessageCount > _settings.GPSMinMessageCount)
                    {
                        GpsModel.ResetMessageCountTimer();
                    }
                    else
                        continue;

                    //Limit to one message per second;
                    if ((DateTime.Now - _dtNmea).TotalSeconds > 1)
                    {
                        _dtNmea = DateTime.Now;
                        GpsModel.DeviceStatus = arr[2] == "A" ? "Active" : "Void";

                        if (arr[2] == "A")
                        {
                            GpsModel.Latitude = arr[3] + ", " + arr[4];
                            GpsModel.Longitude = arr[5] + ", " + arr[6];
                        }

                        return arr[2] == "A" ? PeripheralStatusCode.OK : PeripheralStatusCode.GPSNoReception;
                    }
                }
            }

            return PeripheralStatusCode.None;
        }

        DateTime _dtPps = DateTime.Now;
        /// <summary>
        /// The whole chunk is parsed as one counter, at most once per 1.1 seconds, and the counter
        /// must strictly increase. Example: after a reset the previous value is 0, so a reading of
        /// 5 gives OK; a later reading of 5 gives GPSInvalidPPS. Text that is not a number gives
        /// ErrorData, and throttled calls return None.
        /// </summary>
        private PeripheralStatusCode HandlePpsLog(string str)
        {
            //Limit to one message per second;
            if ((DateTime.Now - _dtPps).TotalSeconds <= 1.1)
            {
                return PeripheralStatusCode.None;
            }
            _dtPps = DateTime.Now;

            if (long.TryParse(str.Trim(), out long data))
            {
                if (data > _prevPps)
                {
                    _prevPps = data;
                    return PeripheralStatusCode.OK;
                }
                else
                {
                    return PeripheralStatusCode.GPSInvalidPPS;
                }
            }
            else
            {
                return PeripheralStatusCode.ErrorData;
            }
        }

        /// <summary>
        /// Parses "key=value" lines, keeping only the seven GSM fields. Because empty parts are
        /// removed, lines such as "apn=" or "a=b=c" do not yield two parts and are skipped. A key
        /// repeated in the file makes Add throw, which is reported as tr_file_not_found.
        /// </summary>
        private TAPI_result_e ReadInfoFile(out Dictionary<string, string> values)
        {
            string str = string.Empty;
            values = new Dictionary<string, string>();
            MT_FfsIo ffsIO = MT_FfsIo.Instance;

            TAPI_result_e res = ffsIO.ReadFile("/proc/ims/info.cfg", ref str);
            if (res == TAPI_result_e.tr_ok)
            {
                try
                {
                    string[] lines = str.TrimEnd().Split('\n');

                    foreach (string line in lines)
                    {
                        string[] vals = line.Trim().Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                        if (vals.Length != 2)
                            continue;

                        if (_gsmFields.Contains(vals[0].Trim()))
                            values.Add(vals[0].Trim(), vals[1].Trim());
                    }
                }
                catch (Exception)
                {
                    res = TAPI_result_e.tr_file_not_found;
                }
            }

            return res;
        }

        /// <summary>
        /// Reads the number that follows the name, up to the next space, using the invariant
        /// culture. Example: "yaw 1.5 pitch 2" gives 1.5 for "yaw". A value with no trailing space
        /// or that does not parse returns double.MinValue.
        /// </summary>
        private double GetValue(string line, string var)
        {
            try
            {
                string s = line.Substring(line.IndexOf(var) + var.Length).TrimStart();
                s = s.Substring(0, s.IndexOf(' '));
                return Convert.ToDouble(s, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.MinValue;
            }
        }

        /// <summary>
        /// Returns the text after the key, with spaces trimmed, cut at the first space and with
        /// single quotes removed. Example: "operator='abc' rssi=3" gives "abc" for "operator=".
        /// When the key is absent, s stays null, Replace throws, and the method returns null.
        /// </summary>
        private string GetValueByKeyFromLine(string line, string var)
        {
            string s = null;
            try
            {
                int ind = line.IndexOf(var);
                if (ind > -1)
                {
                    line = line.Substring(ind + var.Length).Trim(new char[] { ' ' });

                    int ind1 = line.IndexOf(' ');
                    if (ind1 > -1)
                    {
                        line = line.Substring(0, ind1);
                    }

                    s = line;
                }

                return s.Replace("'", "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Guid.Empty when there are no lookup tables; otherwise the id of the "PeripheralsMonitor"
        /// stage type, or the default Guid if that row is absent.
        /// </summary>
        public override Guid StageTypeId
        {
            get
            {
                return _installationCenterData.LookupTables == null ? Guid.Empty : _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "PeripheralsMonitor").Select(x => x.AppReportStageTypeId).FirstOrDefault();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// The base class's GUI-building hook is left without any action here.
        /// </summary>
        protected override void GUIBuilder(object sender, RoutedEventArgs e) { }
    }
}
