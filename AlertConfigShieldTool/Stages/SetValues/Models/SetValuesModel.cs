/*
 * Reads alert threshold values from the PCW.conf virtual file through the MT_FfsIo singleton,
 * shows them as ten FeatureModel sliders, and writes them back. Load clears the file cache, reads
 * PCW.conf, and fills the features with _skip set so that no change handling runs. It then derives
 * CameraPosition from meio.cfg. After that, a PropertyChanged on any feature turns BurnEnabled on,
 * and a Toggled or Value change pushes linked thresholds apart to keep fixed minimum gaps. Burn
 * rebuilds PCW.conf from the current feature state, writes every cached file, and records the
 * files that succeeded in the StageReport, so it depends on Load having succeeded first.
 */
using Apps;
using Apps.MVVM;
using IxteVos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TAPILAN.Structs;

namespace AlertConfig.Stages.SetValues.Models
{
    public class SetValuesModel : BaseModel
    {
        #region variables

        /// <summary>
        /// Indicates whether burn is enabled. If there was no change, burn will be disabled
        /// </summary>
        public bool BurnEnabled
        {
            get => _burnEnabled;
            set => SetField(ref _burnEnabled, value, () => BurnEnabled);
        }
        private bool _burnEnabled = false;

        /// <summary>
        /// Set only by LoadCameraPosition, to a position label or to "&lt;unknown&gt;" when no
        /// listed protocol code is found.
        /// </summary>
        private string _cameraPosition = null;
        public string CameraPosition
        {
            get => _cameraPosition;
            set => SetField(ref _cameraPosition, value, () => CameraPosition);
        }
        /// <summary>
        /// Each feature holds one threshold from PCW.conf: its slider ticks, its value, and a
        /// Toggled flag. An untoggled feature is stored in the file as a sentinel value (0 for
        /// lateral thresholds, 10 for TTC thresholds) rather than as its slider value.
        /// </summary>
        public FeatureModel L1 { get; set; } = new FeatureModel();
        public FeatureModel L2 { get; set; } = new FeatureModel();
        public FeatureModel L2TTC { get; set; } = new FeatureModel();
        public FeatureModel L4 { get; set; } = new FeatureModel();
        public FeatureModel L5 { get; set; } = new FeatureModel();
        public FeatureModel L5TTC { get; set; } = new FeatureModel();
        public FeatureModel L3Type { get; set; } = new FeatureModel();
        public FeatureModel L3 { get; set; } = new FeatureModel();
        public FeatureModel L6 { get; set; } = new FeatureModel();
        public FeatureModel L6TTC { get; set; } = new FeatureModel();

        private MT_FfsIo _ffsIo;
        private StageReport _stageReport;
        /// <summary>
        /// Cache of virtual files read by Load, keyed by file name. Burn writes every entry, and
        /// GetNewFile only replaces names that are already present.
        /// </summary>
        private Dictionary<string, VirtualFile> _files = new Dictionary<string, VirtualFile>();

        private InstallationCenterData _icData;

        /// <summary>
        /// True only while LoadFromFiles fills the features, so that loaded values neither enable
        /// burning nor trigger SynchronizeValues.
        /// </summary>
        private Boolean _skip = false;

        #endregion

        public SetValuesModel(StageReport stageReport, InstallationCenterData icData)
        {
            _stageReport = stageReport;
            _ffsIo = MT_FfsIo.Instance;

            _icData = icData;

            // The lateral features get titles from the yellow or red distance resource, formatted
            // with the current unit name. The TTC features and L3Type get no title here.
            L1.Title = L3.Title = L4.Title = string.Format(FindResource("DistanceYellow"), GetDistanceUnit());
            L2.Title = L5.Title = L6.Title = string.Format(FindResource("DistanceRed"), GetDistanceUnit());

            // All ten features share one handler, which enables burning and keeps related
            // thresholds consistent.
            L1.PropertyChanged += L_PropertyChanged;
            L2.PropertyChanged += L_PropertyChanged;
            L2TTC.PropertyChanged += L_PropertyChanged;
            L4.PropertyChanged += L_PropertyChanged;
            L5.PropertyChanged += L_PropertyChanged;
            L5TTC.PropertyChanged += L_PropertyChanged;
            L3.PropertyChanged += L_PropertyChanged;
            L3Type.PropertyChanged += L_PropertyChanged;
            L6.PropertyChanged += L_PropertyChanged;
            L6TTC.PropertyChanged += L_PropertyChanged;
        }

        private void L_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_skip)
                return;

            // Any property change on any feature enables burning, not only Toggled and Value.
            BurnEnabled = true;
            FeatureModel l = sender as FeatureModel;

            if (e.PropertyName == "Toggled")
            {
                // Toggling a lateral feature also toggles its TTC partner, so the pair is written
                // as enabled or disabled together. L5TTC has no such link.
                if (l == L2)
                    L2TTC.Toggled = L2.Toggled;

                if (l == L6)
                    L6TTC.Toggled = L6.Toggled;

                SynchronizeValues(l);
            }

            if (e.PropertyName == "Value")
            {
                SynchronizeValues(l);
            }
        }

        /// <summary>
        /// Keeps minimum gaps between related thresholds: L1 ≥ L2 + 0.2 and L5 ≥ L2 + 0.5 (both
        /// only while L2 is toggled), L4 ≥ L1 + 0.5, L4 ≥ L5 + 0.2, and L3 ≥ L6 + 0.2 (only while
        /// L6 is toggled). When a gap is broken, only the partner of the feature the user changed
        /// is moved. For example, with L2 toggled and L1 = 1.0, setting L2 to 0.9 breaks 1.0 &lt;
        /// 1.1, so L1 becomes 1.1.
        /// </summary>
        private void SynchronizeValues(FeatureModel l)
        {
            //Straight forward
            if (L1.Value < (L2.Value + 0.2) && L2.Toggled)
            {
                if (l == L1) L2.Value = Round(L1.Value - 0.2);
                if (l == L2) L1.Value = Round(L2.Value + 0.2);
            }
            // A change to a feature outside a pair leaves that pair alone, so a gap broken by some
            // other route stays broken until one of its two members changes.
            if (L4.Value < (L1.Value + 0.5))
            {
                if (l == L4) L1.Value = Round(L4.Value - 0.5);
                if (l == L1) L4.Value = Round(L1.Value + 0.5);
            }

            //Turn
            if (L4.Value < (L5.Value + 0.2))
            {
                if (l == L4) L5.Value = Round(L4.Value - 0.2);
                if (l == L5) L4.Value = Round(L5.Value + 0.2);
            }
            if (L5.Value < (L2.Value + 0.5) && L2.Toggled)
            {
                if (l == L5) L2.Value = Round(L5.Value - 0.5);
                if (l == L2) L5.Value = Round(L2.Value + 0.5);
            }

            //Stationary
            if (L3.Value < (L6.Value + 0.2) && L6.Toggled)
            {
                if (l == L3) L6.Value = Round(L3.Value - 0.2);
                if (l == L6) L3.Value = Round(L6.Value + 0.2);
            }
        }

        /// <summary>
        /// Rounds to one decimal, the same step the tick lists use, so adjusted values land on a
        /// slider tick and the float drift from adding 0.2 or 0.5 does not carry through.
        /// </summary>
        private Double Round(Double num)
        {
            return Math.Round(num, 1);
        }

        /// <summary>
        /// Read files from GUTS
        /// </summary>
        public Boolean Load()
        {
            Mouse.SetCursor(Cursors.Wait);
            // Burning stays off after a load until the user changes a feature.
            BurnEnabled = false;

            // Clearing the cache first lets Load run again without ReadFile failing on a duplicate
            // key.
            _files.Clear();

            TAPI_result_e result;
            // Only PCW.conf is cached, so it is the only file that Burn writes. meio.cfg is read
            // separately and never written.
            result = ReadFile("PCW.conf");
            if (result != TAPI_result_e.Ok)
            {
                Message("Error : " + result.ToString());
                return false;
            }

            LoadFromFiles();

            // A camera position is required. Load fails if meio.cfg cannot be read or contains
            // none of the listed protocol codes.
            if(!LoadCameraPosition())
            {
                Message(FindResource("NoCameraPosition"), FindResource("Error"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            Mouse.SetCursor(Cursors.Arrow);
            return true;
        }

        /// <summary>
        /// Burns files to GUTS
        /// </summary>
        public void Burn()
        {
            Mouse.SetCursor(Cursors.Wait);
            //Prepare files to be sent to GUTS
            Dictionary<FFSFile, TAPI_result_e> prepared = new Dictionary<FFSFile, TAPI_result_e>();
            // Every cached file is handed to WriteFiles marked as modified. The per-file results
            // come back through the same dictionary passed by ref.
            TAPI_result_e returnCode = TAPI_result_e.ModifiedVirtualFile;

            #region update pcw file

            // Must run before the files are collected, because it swaps the cached PCW.conf for a
            // freshly built file holding the current values.
            CollectToPCW();

            #endregion

            foreach (var f in _files.Values)
            {
                prepared.Add(f, returnCode);
            }

            WriteFiles_Result_e ret = _ffsIo.WriteFiles(ref prepared, _icData.SystemInfo.SerialNumber.SerialNumber);

            LastWriteChanged(ret);

            //Fill the Report
            foreach (var kvp in prepared)
            {
                // Only files whose own result is Ok are added to the report, even when the overall
                // write fails. The file content is its ASCII text, tagged with the "Text File"
                // report type id when the lookup has one.
                if (kvp.Value == TAPI_result_e.Ok)
                {
                    _stageReport.AddFile(kvp.Key.FullFileName, System.Text.Encoding.ASCII.GetBytes(kvp.Key.ToString()),
                        _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
                }
            }

            // Only a fully successful write validates the stage and turns burning off again, so
            // after a failure the user can retry.
            if (ret == WriteFiles_Result_e.Ok)
            {
                IsNextValidated(true);
                BurnEnabled = false;
                Message(FindResource("FfsBurnSuccessful").ToString(), FindResource("Success").ToString());
            }
            else
            {
                Message(FindResource("ErrorBurn") + ret.ToString(), FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                IsNextValidated(false);
            }

            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Loads the camera position by looking at meio.cfg and PCW protocols
        /// </summary>
        /// <returns>Returns true if found something</returns>
        private Boolean LoadCameraPosition()
        {
            VirtualFile meioFile;
            // meio.cfg is read directly and not cached, so Burn never writes it back.
            TAPI_result_e returnCode = _ffsIo.ReadVirtualFile("meio.cfg", out meioFile);
            if (returnCode != TAPI_result_e.Ok) return false;

            String pcwProtocol = meioFile.GetValue<String>("CAN2", "protocolOffsets");

            // Normalises a list such as {0x710, 0x800} into plain codes ("710", "800") by removing
            // braces, quotes, "0x" prefixes and spaces, then splitting on commas. A missing value
            // becomes a single empty entry, which matches no code.
            List<string> protocols = (pcwProtocol ?? "").Replace("{", "").Replace("}", "").Replace("\"", "").Replace("0x", "").Replace(" ", "").Split(',').ToList();

            CameraPosition = "<unknown>";

            // The checks run in order and each match overwrites the last. A list holding both 710
            // and 750 therefore yields "Rear Right".
            if (protocols.Contains("710"))
                CameraPosition = "Left";
            if (protocols.Contains("720"))
                CameraPosition = "Right";
            if (protocols.Contains("730"))
                CameraPosition = "Corner";
            if (protocols.Contains("740"))
                CameraPosition = "Rear Left";
            if (protocols.Contains("750"))
                CameraPosition = "Rear Right";

            return CameraPosition != "<unknown>";
        }

        /// <summary>
        /// Reads one file
        /// </summary>
        private TAPI_result_e ReadFile(string file)
        {
            VirtualFile f;

            // The file is cached only when the read succeeds. Any other result is returned to the
            // caller unchanged.
            TAPI_result_e result = _ffsIo.ReadVirtualFile(file, out f);
            if (result == TAPI_result_e.Ok)
                _files.Add(file, f);

            return result;
        }

        /// <summary>
        /// Generates a list with the ticks
        /// </summary>
        private List<double> GetTicks(double startVal, double endVal)
        {
            List<double> ticks = new List<double>();
            double i;
            // Each step is rounded to one decimal so that float error cannot build up and drop the
            // end value. GetTicks(0.5, 4) yields 0.5, 0.6, …, 4.0, which is 36 ticks.
            for (i = startVal; i <= endVal; i = Math.Round(i + 0.1, 1))
            {
                ticks.Add(i);
            }
            return ticks;
        }
        /// <summary>
        /// This method is used to load the values from the files into the corresponding variable 
        /// according to the last configuration found in the files
        /// </summary>
        private void LoadFromFiles()
        {
            // Set and reset around all three loaders, so that loading values, including linked
            // toggles, never enables burning or moves other sliders.
            _skip = true;
            LoadDrivingStraight();
            LoadTurn();
            LoadStationary();
            _skip = false;
        }

        /// <summary>
        /// Gets a text with a unit string (Inches, Meters)
        /// </summary>
        private String GetDistanceUnit()
        {
            return _icData.UserInfo.UseImperialUnits == true ? FindResource("Inches") : FindResource("Meters");
        }

        /// <summary>
        /// Generates a dictionary of tick values and tick text according to the given ticks and selected unit
        /// </summary>
        private Dictionary<double, string> GetTicksText(List<double> ticks)
        {
            Dictionary<double, string> dic = new Dictionary<double, string>();
            foreach (var tick in ticks)
            {
                // Tick values are in meters. In imperial mode the label is the value × 39.37
                // rounded to a whole number, so 0.5 shows as "20". Otherwise the raw value is
                // shown.
                if (_icData.UserInfo.UseImperialUnits == true)
                    dic.Add(tick, Math.Round(tick * 39.37, 0).ToString());
                else
                    dic.Add(tick, tick.ToString());
            }

            return dic;
        }

        /// <summary>
        /// Loads the Driving Straight (L1, L2, L2TTC) features
        /// </summary>
        private void LoadDrivingStraight()
        {
            // The keys sit in the file's unnamed section. A missing key leaves its feature
            // disabled rather than failing the load.
            double? L1SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L1_BS_thrLat");
            double? L2SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L2_BS_thrLat");
            double? L2SthrTTC = _files["PCW.conf"].GetValue<double?>("", "PCW_L2_BS_thrTTC");

            if (L1SthrLat != null)
            {
                L1.TicksList = GetTicks(0.5, 4);
                L1.TicksText = GetTicksText(L1.TicksList);

                L1.Toggled = true;
                L1.Value = (double)L1SthrLat;
            }
            else
            {
                L1.IsEnabled = false;
            }
            if (L2SthrLat != null)
            {
                L2.TicksList = GetTicks(0.1, 3.8);
                L2.TicksText = GetTicksText(L2.TicksList);

                // A stored 0 means the feature is off. The slider then rests at its 0.1 minimum,
                // and Burn writes 0 again as long as the feature stays untoggled.
                L2.Toggled = (double)L2SthrLat != 0;
                L2.Value = L2.Toggled ? (double)L2SthrLat : 0.1;
            }
            else
            {
                L2.IsEnabled = false;
            }
            if (L2SthrTTC != null)
            {
                L2TTC.TicksList = GetTicks(1, 2.5);

                // For TTC thresholds the off value is 10. Off maps to a slider value of 1, the
                // first tick of the 1–2.5 range. TTC features get no tick text, only tick values.
                L2TTC.Toggled = (double)L2SthrTTC != 10;
                L2TTC.Value = L2TTC.Toggled ? (double)L2SthrTTC : 1;
            }
            else
            {
                L2TTC.IsEnabled = false;
            }
        }

        /// <summary>
        /// Loads the Turn features (L4, L5, L5TTC)
        /// </summary>
        private void LoadTurn()
        {
            double? L4SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L4_BS_thrLat");
            double? L5SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L5_BS_thrLat");
            double? L5SthrTTC = _files["PCW.conf"].GetValue<double?>("", "PCW_L5_BS_thrTTC");

            if (L4SthrLat != null)
            {
                L4.TicksList = GetTicks(3, 6);
                L4.TicksText = GetTicksText(L4.TicksList);

                L4.Toggled = true;
                L4.Value = (double)L4SthrLat;
            }
            else
            {
                L4.IsEnabled = false;
            }
            if (L5SthrLat != null)
            {
                L5.TicksList = GetTicks(2.5, 5.8);
                L5.TicksText = GetTicksText(L5.TicksList);

                L5.Toggled = true;
                L5.Value = (double)L5SthrLat;
            }
            else
            {
                L5.IsEnabled = false;
            }
            if (L5SthrTTC != null)
            {
                L5TTC.TicksList = GetTicks(2, 5);

                L5TTC.Toggled = true;
                L5TTC.Value = (double)L5SthrTTC;
            }
            else
            {
                L5TTC.IsEnabled = false;
            }
        }

        /// <summary>
        /// Loads the Stationary features (L3, L3Type, L6, L6TTC)
        /// </summary>
        private void LoadStationary()
        {
            double? L3SthrTgtTypeIndicator = _files["PCW.conf"].GetValue<double?>("", "PCW_L3_BS_tgtTypeIndicator");
            double? L3SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L3_BS_thrLat");
            double? L6SthrLat = _files["PCW.conf"].GetValue<double?>("", "PCW_L6_BS_thrLat");
            double? L6SthrTTC = _files["PCW.conf"].GetValue<double?>("", "PCW_L6_BS_thrTTC");

            // A missing target type is held as -1, and Burn writes it back as the integer -1.
            if (L3SthrTgtTypeIndicator != null)
            {
                L3Type.Value = (double)L3SthrTgtTypeIndicator;
            }
            else
            {
                L3Type.Value = -1;
            }
            if (L3SthrLat != null)
            {
                L3.TicksList = GetTicks(0.5, 4);
                L3.TicksText = GetTicksText(L3.TicksList);

                L3.Toggled = true;
                L3.Value = (double)L3SthrLat;
            }
            else
            {
                L3.IsEnabled = false;
            }
            if (L6SthrLat != null)
            {
                L6.TicksList = GetTicks(0.1, 3.8);
                L6.TicksText = GetTicksText(L6.TicksList);

                L6.Toggled = (double)L6SthrLat != 0;
                L6.Value = L6.Toggled ? (double)L6SthrLat : 0.1;
            }
            else
            {
                L6.IsEnabled = false;
            }
            if (L6SthrTTC != null)
            {
                L6TTC.TicksList = GetTicks(1, 2.5);

                L6TTC.Toggled = (double)L6SthrTTC != 10;
                L6TTC.Value = L6TTC.Toggled ? (double)L6SthrTTC : 1;
            }
            else
            {
                L6TTC.IsEnabled = false;
            }
        }

        /// <summary>
        /// Renew vFile and return
        /// </summary>
        private VirtualFile GetNewFile(string name)
        {
            // Returns null for a name that was never read, so CollectToPCW depends on a prior
            // successful Load having cached PCW.conf.
            if (!_files.ContainsKey(name))
                return null;
            // The replacement starts empty. The rebuilt PCW.conf therefore holds only the ten keys
            // that CollectToPCW sets, not other keys from the file that was read.
            _files[name] = new VirtualFile(name);
            return _files[name];
        }

        /// <summary>
        /// Writes the current values into a new PCW.conf virtual file
        /// </summary>
        private void CollectToPCW()
        {
            VirtualFile f = GetNewFile("PCW.conf");

            // Keys of disabled features are still written, using the current toggle state and
            // value.
            f.SetValue<double>("", "PCW_L1_BS_thrLat", L1.Toggled ? L1.Value : 0);
            f.SetValue<double>("", "PCW_L2_BS_thrLat", L2.Toggled ? L2.Value : 0);
            f.SetValue<double>("", "PCW_L2_BS_thrTTC", L2TTC.Toggled ? L2TTC.Value : 10);
            f.SetValue<double>("", "PCW_L4_BS_thrLat", L4.Toggled ? L4.Value : 0);
            f.SetValue<double>("", "PCW_L5_BS_thrLat", L5.Toggled ? L5.Value : 0);
            f.SetValue<double>("", "PCW_L5_BS_thrTTC", L5TTC.Toggled ? L5TTC.Value : 10);
            // The target type is written as an integer, so any fraction in L3Type.Value is
            // truncated.
            f.SetValue<int>("", "PCW_L3_BS_tgtTypeIndicator", (int)L3Type.Value);
            f.SetValue<double>("", "PCW_L3_BS_thrLat", L3.Toggled ? L3.Value : 0);
            f.SetValue<double>("", "PCW_L6_BS_thrLat", L6.Toggled ? L6.Value : 0);
            f.SetValue<double>("", "PCW_L6_BS_thrTTC", L6TTC.Toggled ? L6TTC.Value : 10);
        }
    }
}
