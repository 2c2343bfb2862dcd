/*
 * Loads a unit's alert and warning settings through an AlfHandler, turns them into slider and
 * toggle models for the stage's UI, and later writes the user's choices back and burns the files.
 * Load creates the handler from the connection's FfsMap, decides whether IHC output is supported,
 * and then runs one loader per feature. Burn runs Collect, which pushes every model back into the
 * handler's virtual files, and then writes those files through MT_FfsIo and adds each one that was
 * written to the stage report. Load must run before Burn, because _alfHandler is only assigned in
 * Load. A regulation lock, the denied-feature list and the user's roles decide which controls are
 * enabled and which ranges are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Globalization;
using Apps.MVVM;
using TAPILAN.Structs;
using System.IO;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using IxteVos;

using DataLayer;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.AppSettings;
using AlvoMex;
using System.Windows;
using Apps;


namespace AlertConfig.Stages.SetValues.Models
{
    /// <summary>
    /// Message, FindResource, IsNextValidated and LastWriteChanged are called without qualification
    /// and are not declared here, so they come from BaseModel.
    /// </summary>
    public class SetValuesModel : BaseModel
    {
        /// <summary>
        /// Stays null until Load runs; every loader and collector reads or writes unit values
        /// through this handler.
        /// </summary>
        private AlfHandler _alfHandler;
        /// <summary>
        /// Shared singleton, used only by Burn to turn the handler's virtual files into a writable
        /// set and write them to the unit.
        /// </summary>
        private MT_FfsIo _ffsIo;
        /// <summary>
        /// Receives a text copy of each file that Burn writes successfully.
        /// </summary>
        private StageReport _stageReport;
        private InstallationCenterData _icData;
        private Apps.SharedStages.ConnectToSeeQ.Models.ConnectToSeeQModel _connectToSeeQ;
        /// <summary>
        /// Cached by Load so that LoadIHCOutput and CollectToImsCfg make the same decision about
        /// the IHC signal list.
        /// </summary>
        private bool _supportIHCOutput;

        public VehicleInfoModel VehicleInfo { get; set; }
        /// <summary>
        /// Its Usage is set by LoadIHCActivation and may be replaced by LoadIHCOutput. Its Warnings
        /// list is serialized back to IMS_IHC_signals when Usage is "output".
        /// </summary>
        public IHCOutputModel IHCOutput { get; set; } = new IHCOutputModel();
        public FeatureModel IHCOnOff { get; set; } = new FeatureModel();
        public FeatureModel IHCActivation { get; set; } = new FeatureModel();
        public FeatureModel BlinkerRem { get; set; } = new FeatureModel { Title = "Blinker Remainder" };
        public FeatureModel VirtualBumper { get; set; } = new FeatureModel();
        public FeatureModel LDWActivation { get; set; } = new FeatureModel();
        public FeatureModel LDWSensitivity { get; set; } = new FeatureModel { Title = "Sensitivity" };
        public FeatureModel FCWSensitivity { get; set; } = new FeatureModel { Title = "Sensitivity" };
        /// <summary>
        /// Holds the headway warning range, its per-band valid tick lists and the per-band default
        /// values.
        /// </summary>
        public HMWModel HMWSensitivity { get; set; } = new HMWModel();
        /// <summary>
        /// Set to null by LoadHMWSensivity when the user may not configure repeat warnings. Both
        /// collectors test for null before using it.
        /// </summary>
        public HMWModel HMWSensitivityRep { get; set; } = new HMWModel();
        public FeatureModel MuteByAux { get; set; } = new FeatureModel();
        public FeatureModel SLIAlert { get; set; } = new FeatureModel();
        public FeatureModel SLIValue { get; set; } = new FeatureModel();
        public FeatureModel PilotMode { get; set; } = new FeatureModel();
        public FeatureModel Power { get; set; } = new FeatureModel();
        public FeatureModel Volume { get; set; } = new FeatureModel();
        public FeatureModel VolumeHMW { get; set; } = new FeatureModel();
        public FeatureModel VolumeLDW { get; set; } = new FeatureModel();

        /// <summary>
        /// Only stores dependencies and builds VehicleInfo from the connection's ISA settings.
        /// Nothing is read from the unit until Load runs.
        /// </summary>
        public SetValuesModel(StageReport stageReport, InstallationCenterData installationCenterData, 
            Apps.SharedStages.ConnectToSeeQ.Models.ConnectToSeeQModel connectToSeeQ)
        {
            _stageReport = stageReport;
            _ffsIo = MT_FfsIo.Instance;
            _icData = installationCenterData;
            _connectToSeeQ = connectToSeeQ;
            VehicleInfo = new VehicleInfoModel(_icData, _connectToSeeQ.GetAppSettings<SOLSANEX.SharedModels.AppSettings.ISASettings>());
        }

        /// <summary>
        /// The wait cursor covers the whole read. The handler's LastResult is checked once, after
        /// every loader has run, so one error box reports the result as it stands at the end.
        /// </summary>
        public void Load()
        {
            Mouse.SetCursor(Cursors.Wait);
            _alfHandler = new AlfHandler(_connectToSeeQ.FfsMap);
            // Must follow the handler's creation because it reads unit values, and must come
            // before LoadFromFiles, which uses the cached result.
            _supportIHCOutput = SupportIHCOutput();
            LoadFromFiles();
            if (_alfHandler.LastResult != TAPI_result_e.TAPI_NO_ERROR)
                Message("Error reading ffs " + _alfHandler.LastResult.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Collect first copies the models into the virtual files. WriteFiles then takes the
        /// dictionary by reference and fills in a per-file result. Only files whose result is
        /// TAPI_NO_ERROR are added to the report. The overall write result decides the message
        /// shown and whether the stage may advance.
        /// </summary>
        public void Burn()
        {
            Mouse.SetCursor(Cursors.Wait);
            Collect();
            var files = _ffsIo.GetFilesAsDictionary(_alfHandler.VirtualFiles);
            var r = _ffsIo.WriteFiles(ref files, _icData.SystemInfo.SerialNumber.SerialNumber);
            LastWriteChanged(r);
            // Looks up the report file type named "Text File". If there is no such entry,
            // FirstOrDefault returns the default value of the id type.
            var txtId = _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault();
            foreach (var file in files)
            {
                if (file.Value == TAPI_result_e.TAPI_NO_ERROR)
                {
                    // The report stores the file's ToString text as ASCII bytes, under its full
                    // file name.
                    _stageReport.AddFile(file.Key.FullFileName, Encoding.ASCII.GetBytes(file.Key.ToString()), txtId);
                }
            }
            // Success depends on the overall result only. Individual files may still have failed
            // and been left out of the report.
            if (r == IxteVos.WriteFiles_Result_e.WRITE_OK)
            {
                 Message(FindResource("FfsBurnSuccessful"), FindResource("Success"), MessageBoxButton.OK, MessageBoxImage.None);
                 IsNextValidated(true);
            }
            else
            {
                 Message(FindResource("ErrorBurn") + r.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                 IsNextValidated(false);
            }
            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Support needs the feature not to be denied and all three IMS_IHC keys to read as
        /// non-null strings. If any one of them is missing, the IHC output controls stay hidden.
        /// </summary>
        private bool SupportIHCOutput()
        {
            if (_icData.FeaturesDenied.Contains("IHCOutput"))
                return false;
            var chs = _alfHandler.GetValue<string>("IMS_IHC_wsChannels");
            var signals = _alfHandler.GetValue<string>("IMS_IHC_signals");
            var usage = _alfHandler.GetValue<string>("IMS_IHC_usage");
            if (chs == null || signals == null || usage == null)
                return false;
            return true;
        }

        private string GetSpeedUnit()
        {
            // Only an explicit true selects imperial units. Any other value falls back to metric.
            return _icData.UserInfo.UseImperialUnits == true ? "(mph)" : "(kph)";
        }

        private string GetDistanceUnit()
        {
            return _icData.UserInfo.UseImperialUnits == true ? "(inches)" : "(meters)";
        }

        /// <summary>
        /// Splits on single spaces and parses each token with the invariant culture, so the input
        /// must be single-space separated numbers. With skipFirst the first token is dropped: "4 0
        /// 1 2 3" becomes [0,1,2,3]. A null or empty string gives an empty list.
        /// </summary>
        private List<double> GetTicks(string ticksStr, bool skipFirst = true)
        {
            if (string.IsNullOrEmpty(ticksStr))
                return new List<double>();
            string[] arr = ticksStr.Split(' ');
            if (skipFirst)
                arr = arr.Skip(1).Take(arr.Count() - 1).ToArray();
            var ticks = arr.Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            return ticks;
        }

        /// <summary>
        /// Clears any previous labels. In metric mode the dictionary is left empty. In imperial
        /// mode each tick keeps its kph key but gets a label of tick/1.609, rounded: 55 gives 34.18
        /// and so "34", and 25 gives 15.54 and so "16".
        /// </summary>
        private void SetTicksTextForSpeed(Dictionary<double, string> ticksText, List<double> ticks)
        {
            ticksText.Clear();
            if (_icData.UserInfo.UseImperialUnits == true)
            {
                foreach (var tick in ticks)
                {
                    var v = Math.Round(tick / 1.609);
                    ticksText.Add(tick, v.ToString());
                }
            }
        }

        /// <summary>
        /// Order matters here. LoadIHCActivation sets IHCOutput.Usage from NO_HLB_MODEL, and
        /// LoadIHCOutput runs after it and may replace that value with IMS_IHC_usage. The
        /// regulation notice is shown before anything is loaded.
        /// </summary>
        private void LoadFromFiles()
        {
            if (_connectToSeeQ.IsLockedRegulation)
                Message(FindResource("SystemUnderRegulation"), "", MessageBoxButton.OK, MessageBoxImage.None);
            LoadVolume(Volume, "");
            LoadVolume(VolumeHMW, "HMW");
            LoadVolume(VolumeLDW, "LDW");
            LoadHMWSensivity();
            LoadPower();
            LoadPilotMode();
            LoadSLI();
            LoadMuteByAux();
            LoadFCWSensivity();
            LoadLDWActivationSpeed();
            LoadLDWSensivity();
            LoadBlinkerRemainder();
            LoadVirtualBumper();
            LoadIHCActivation();
            LoadIHCOutput();
            VehicleInfo.Load(_alfHandler);
        }

        /// <summary>
        /// The prefix builds the key names: "" reads "volume" and "Volume_MinValue", while "HMW"
        /// reads "HMWvolume" and "HMWVolume_MinValue". The main volume always has a minimum
        /// selectable value of 1. Under a regulation lock, the main volume and any channel whose
        /// stored minimum is above 0 lose the 0 tick. A stored volume that is not one of the ticks
        /// falls back to 3; a locked main volume stored as 0 becomes 3.
        /// </summary>
        public void LoadVolume(FeatureModel model, string prop)
        {
            double volume = _alfHandler.GetValue<double>(prop + "volume");
            double minVolume = _alfHandler.GetValue<double>(prop + "Volume_MinValue");
            double maxVolume = _alfHandler.GetValue<double>(prop + "Volume_MaxValue");
            if (prop == "")
            {
                model.MinSelectedValue = 1;
            }
            if (_connectToSeeQ.IsLockedRegulation && (minVolume > 0 || prop == ""))
            {
                model.TicksList = new List<double> { 1, 2, 3, 4, 5 };
                model.MinSelectedValue = 1;
            }
            else
            {
                model.TicksList = new List<double> { 0, 1, 2, 3, 4, 5 };
            }
            // The range bounds are copied as stored, with no check against the tick list.
            model.LowerValue = minVolume;
            model.HigherValue = maxVolume;
            model.SelectedValue = model.TicksList.Contains(volume) ? volume : 3;
        }

        /// <summary>
        /// Activation speed
        /// </summary>
        private void LoadLDWActivationSpeed()
        {
            double ldwSpeed = _alfHandler.GetValue<double>("SPEED_LDW_LEFT_MaxOff");
            var speeds = new List<double> { 25, 35, 45, 55, 65, 75 };
            LDWActivation.Title = "Activation speed " + GetSpeedUnit();
            // The ticks stay in kph. In imperial mode only their labels are converted.
            SetTicksTextForSpeed(LDWActivation.TicksText, speeds);
            LDWActivation.TicksList = speeds;
            LDWActivation.Value = speeds.Contains(ldwSpeed) ? ldwSpeed : 55;
        }

        /// <summary>
        /// Sensitivity
        /// </summary>
        private void LoadLDWSensivity()
        {
            if (_icData.FeaturesDenied.Contains("LDWSensitivity"))
            {
                LDWSensitivity.IsEnabled = false;
                return;
            }
            double ticksLevel = _alfHandler.GetValue<double>("LDWModeLevel");
            double ticksMin = _alfHandler.GetValue<double>("LDW_MinValue");
            double ticksMax = _alfHandler.GetValue<double>("LDW_MaxValue");
            LDWSensitivity.IsEnabled = true;
            LDWSensitivity.TicksText.Clear();
            if (_connectToSeeQ.IsLockedRegulation && ticksMin > 0)
            {
                LDWSensitivity.TicksList = new List<double> { 1, 2 };
                LDWSensitivity.MinSelectedValue = 1;
            }
            else
            {
                LDWSensitivity.TicksText.Add(0.0, "Off");
                LDWSensitivity.TicksList = new List<double> { 0, 1, 2 };
            }
            LDWSensitivity.LowerValue = ticksMin;
            LDWSensitivity.HigherValue = ticksMax;
            LDWSensitivity.SelectedValue = LDWSensitivity.TicksList.Contains(ticksLevel) ? ticksLevel : 1;
        }

        /// <summary>
        /// Reads a distance range for each band (far, medium, near) and the sensitivity level
        /// bounds, where 3 means far, 2 medium and 1 near. The overall lower and higher values are
        /// taken from the bands those levels name: levels 1 to 3 give HMW_Near_Min to HMW_Far_Max.
        /// Any other level gives 0.
        /// </summary>
        private void LoadHMWSensivity()
        {
            double ticksMaxFar = _alfHandler.GetValue<double>("HMW_Far_Max");
            double ticksMinFar = _alfHandler.GetValue<double>("HMW_Far_Min");
            double ticksMaxMed = _alfHandler.GetValue<double>("HMW_Medium_Max");
            double ticksMinMed = _alfHandler.GetValue<double>("HMW_Medium_Min");
            double ticksMaxNear = _alfHandler.GetValue<double>("HMW_Near_Max");
            double ticksMinNear = _alfHandler.GetValue<double>("HMW_Near_Min");
            var ticksMin = _alfHandler.GetValue<int>("HMW_Sensitivity_MinValue");
            var ticksMax = _alfHandler.GetValue<int>("HMW_Sensitivity_MaxValue");
            // Sensitivity
            List<double> ticks = GetTicks(_alfHandler.GetValue<string>("HW_Ticks"), true);
            int levelDefault = _alfHandler.GetValue<int>("FCA_Ignition_default_state");
            // Read without skipping, so index 0 is the near default, index 1 medium and index 2
            // far. It must have an entry for every level from the minimum to the maximum.
            var defaults = GetTicks(_alfHandler.GetValue<string>("FCA_HW_VAL"), false);
            List<double> farSenList = new List<double>(), medSenList = new List<double>(), nearSenList = new List<double>();
            // Assigns ticks to bands by fixed limits: far 1.4–2.5, medium 0.7–1.2, near 0.1–0.6. A
            // tick such as 0.65 or 1.3 belongs to no band.
            foreach (var t in ticks)
            {
                if (t >= 1.4 && t <= 2.5)
                    farSenList.Add(t);
                if (t >= 0.7 && t <= 1.2)
                    medSenList.Add(t);
                if (t >= 0.1 && t <= 0.6)
                    nearSenList.Add(t);
            }
            // Repeat editing is allowed unless HMW_Rep is denied. The IC_CONFIGURE_HMWREP role
            // overrides that denial.
            bool isRep = !_icData.FeaturesDenied.Contains("HMW_Rep") || _icData.UserInfo.UserRoles.Contains("IC_CONFIGURE_HMWREP");
            HMWSensitivity.TicksList = ticks;
            HMWSensitivity.ValidValuesFar = farSenList;
            HMWSensitivity.ValidValuesMed = medSenList;
            HMWSensitivity.ValidValuesNear = nearSenList;
            HMWSensitivity.LowerValue = (ticksMin == 3) ? ticksMinFar : (ticksMin == 2) ? ticksMinMed : (ticksMin == 1) ? ticksMinNear : 0;
            HMWSensitivity.HigherValue = (ticksMax == 3) ? ticksMaxFar : (ticksMax == 2) ? ticksMaxMed : (ticksMax == 1) ? ticksMaxNear : 0;
            // Only bands inside the stored level range get a default. A default not found in its
            // band's ticks is replaced by 0.6, 0.9 or 1.4. Bands outside the range keep the
            // model's previous default.
            for (var i = ticksMin; i <= ticksMax; i++)
            {
                if (i == 1)
                    HMWSensitivity.NearDefaultValue = nearSenList.Contains(defaults[0]) ? defaults[0] : 0.6;
                if (i == 2)
                    HMWSensitivity.MedDefaultValue = medSenList.Contains(defaults[1]) ? defaults[1] : 0.9;
                if (i == 3)
                    HMWSensitivity.FarDefaultValue = farSenList.Contains(defaults[2]) ? defaults[2] : 1.4;
            }
            // The selected value is the stored ignition default level, not a distance.
            HMWSensitivity.SelectedValue = levelDefault;
            if (isRep)
            {
                // The repeat model shares the same band lists as the main model, not copies of
                // them.
                HMWSensitivityRep.ValidValuesFar = HMWSensitivity.ValidValuesFar;
                HMWSensitivityRep.ValidValuesMed = HMWSensitivity.ValidValuesMed;
                HMWSensitivityRep.ValidValuesNear = HMWSensitivity.ValidValuesNear;
                // Each repeat bound is read with a default passed alongside its key, covering each
                // band's full limits.
                double ticks_near_min = _alfHandler.GetValue<double>("HMW_Rep_Near_Min", 0.1);
                double ticks_near_max = _alfHandler.GetValue<double>("HMW_Rep_Near_Max", 0.6);
                double ticks_med_min = _alfHandler.GetValue<double>("HMW_Rep_Medium_Min", 0.7);
                double ticks_med_max = _alfHandler.GetValue<double>("HMW_Rep_Medium_Max", 1.2);
                double ticks_far_min = _alfHandler.GetValue<double>("HMW_Rep_Far_Min", 1.4);
                double ticks_far_max = _alfHandler.GetValue<double>("HMW_Rep_Far_Max", 2.5);
                List<double> repValues = GetTicks(_alfHandler.GetValue<string>("FCA_HW_REP_VAL", "0.1 0.3 0.5"), false);
                double repThreshold = _alfHandler.GetValue<int>("HW_RepeatThresh", 5);
                // When all three repeat bands have min equal to max, the repeat range shrinks to
                // one point taken from repValues at levelDefault-1. With "0.1 0.3 0.5" and level
                // 2, both ends become 0.3. levelDefault must then be between 1 and the list's
                // count.
                if (ticks_near_min == ticks_near_max && ticks_med_min == ticks_med_max && ticks_far_min == ticks_far_max)
                {
                    HMWSensitivityRep.LowerValue = repValues[levelDefault - 1];
                    HMWSensitivityRep.HigherValue = repValues[levelDefault - 1];
                }
                else
                {
                    // Otherwise the lower end is the minimum of the first band, searching near,
                    // then medium, then far, whose range is not collapsed. The higher end is the
                    // maximum of the first such band, searching far, then medium, then near.
                    HMWSensitivityRep.LowerValue = ticks_near_min < ticks_near_max ? ticks_near_min :
                                                   ticks_med_min < ticks_med_max ? ticks_med_min : ticks_far_min;
                    HMWSensitivityRep.HigherValue = ticks_far_max > ticks_far_min ? ticks_far_max :
                                                   ticks_med_max > ticks_med_min ? ticks_med_max : ticks_near_max;
                }
                // Entries are assigned by position to near, medium and far. Entries past the third
                // are ignored, and a shorter list leaves the later defaults unchanged.
                for (var i = 0; i < repValues.Count; i++)
                {
                    if (i == 0)
                        HMWSensitivityRep.NearDefaultValue = repValues[i];
                    if (i == 1)
                        HMWSensitivityRep.MedDefaultValue = repValues[i];
                    if (i == 2)
                        HMWSensitivityRep.FarDefaultValue = repValues[i];
                }
                HMWSensitivityRep.RepThreshold = repThreshold;
            }
            else
                HMWSensitivityRep = null;
        }

        /// <summary>
        /// The toggle is the inverse of SystemShutoffDisable. Under a regulation lock it is forced
        /// off and disabled, and because Collect still writes the negated toggle, a burn then
        /// stores SystemShutoffDisable as "true".
        /// </summary>
        private void LoadPower()
        {
            if (_connectToSeeQ.IsLockedRegulation)
            {
                Power.Toggled = false;
                Power.IsEnabled = false;
                return;
            }
            var offDisable = _alfHandler.GetValue<bool>("SystemShutoffDisable");
            Power.Toggled = !offDisable;
        }

        /// <summary>
        /// Mirrors RuntimeState_persistentOff directly. Under a lock it is forced off, so a burn
        /// writes "false".
        /// </summary>
        private void LoadPilotMode()
        {
            if (_connectToSeeQ.IsLockedRegulation)
            {
                PilotMode.Toggled = false;
                PilotMode.IsEnabled = false;
                return;
            }
            var persistentOff = _alfHandler.GetValue<bool>("RuntimeState_persistentOff");
            PilotMode.Toggled = persistentOff;
        }

        /// <summary>
        /// The first remaining tick is overwritten with -5 and labelled "Off", so SL_Ticks must
        /// give at least one tick after the first token is dropped. A stored bound of -1 is shown
        /// as -5, and CollectToEyeWatchConf maps it back.
        /// </summary>
        private void LoadSLI()
        {
            double sliMax = _alfHandler.GetValue<double>("SL_MaxValue");
            double sliMin = _alfHandler.GetValue<double>("SL_MinValue");
            var ticks = GetTicks(_alfHandler.GetValue<string>("SL_Ticks"), true);
            int sliLevel = _alfHandler.GetValue<int>("SLModeLevel");
            ticks[0] = -5;
            SLIValue.Title = "SLI " + GetSpeedUnit();
            SLIValue.TicksText.Clear();
            SLIValue.TicksText.Add(-5, "Off");
            SLIValue.TicksList = ticks;
            SLIValue.LowerValue = sliMin == -1 ? -5 : sliMin;
            SLIValue.HigherValue = sliMax == -1 ? -5 : sliMax;
            // SLModeLevel is an index into the ticks. If it is out of range, the fallback 4 is
            // used as a tick value, not as an index.
            SLIValue.SelectedValue = (sliLevel >= 0 && sliLevel < ticks.Count) ? ticks[sliLevel] : 4;
            bool SoundOn = _alfHandler.GetValue<bool>("SL_SoundOn");
            SLIAlert.Toggled = SoundOn;
        }

        /// <summary>
        /// The control is editable only for users with the IC_POLICE_MODE role, when MuteByAUX is
        /// not denied, and when AUXWire holds "none" or "mute". Any other stored wire use leaves it
        /// disabled, so CollectToHardwareCfg will not overwrite that wire setting.
        /// </summary>
        private void LoadMuteByAux()
        {
            bool supportMuteFeature = _icData.UserInfo.UserRoles.Exists(x => x == "IC_POLICE_MODE") && !_icData.FeaturesDenied.Contains("MuteByAUX");
            if (supportMuteFeature)
            {
                string auxWire = _alfHandler.GetValue<string>("AUXWire");
                if (auxWire == "none" || auxWire == "mute")
                {
                    MuteByAux.IsEnabled = true;
                    MuteByAux.Toggled = auxWire == "none" ? false : true;
                }
                else
                    MuteByAux.IsEnabled = false;
            }
            else
                MuteByAux.IsEnabled = false;
        }

        /// <summary>
        /// Sensitivity
        /// </summary>
        private void LoadFCWSensivity()
        {
            if (_icData.FeaturesDenied.Contains("FCW"))
            {
                FCWSensitivity.IsEnabled = false;
                return;
            }
            double ticksMax = _alfHandler.GetValue<double>("FCW_Sensitivity_MaxValue");
            double ticksMin = _alfHandler.GetValue<double>("FCW_Sensitivity_MinValue");
            double defaultTick = _alfHandler.GetValue<double>("FCA_Ignition_default_state_setB");
            FCWSensitivity.Title = "Sensitivity";
            FCWSensitivity.IsEnabled = true;
            FCWSensitivity.TicksText.Clear();
            FCWSensitivity.TicksText.Add(1.0, "Near");
            FCWSensitivity.TicksText.Add(2.0, "Medium");
            FCWSensitivity.TicksText.Add(3.0, "Far");
            FCWSensitivity.TicksList = new List<double> { 1, 2, 3 };
            FCWSensitivity.LowerValue = ticksMin;
            FCWSensitivity.HigherValue = ticksMax;
            FCWSensitivity.SelectedValue = FCWSensitivity.TicksList.Contains(defaultTick) ? defaultTick : 2;
        }

        /// <summary>
        /// BlinkRemModeLevel is an index into the ticks. An out-of-range index selects the value 0.
        /// The "Off" label is keyed to the value 0 rather than to the first tick, and every later
        /// tick is labelled in minutes, for example 5 becomes "5 min".
        /// </summary>
        private void LoadBlinkerRemainder()
        {
            if (_icData.FeaturesDenied.Contains("BlinkerReminder"))
            {
                BlinkerRem.IsEnabled = false;
                return;
            }
            List<double> ticks = GetTicks(_alfHandler.GetValue<string>("BLINK_REM_Ticks"), true);
            double blinkRemMaxValue = _alfHandler.GetValue<double>("BLINK_REM_MaxValue");
            double blinkRemMinValue = _alfHandler.GetValue<double>("BLINK_REM_MinValue");
            int blinkRemIndex = _alfHandler.GetValue<int>("BlinkRemModeLevel");
            BlinkerRem.IsEnabled = true;
            BlinkerRem.TicksText.Clear();
            BlinkerRem.TicksText.Add(0, "Off");
            for (int i = 1; i < ticks.Count; i++)
                BlinkerRem.TicksText.Add(ticks[i], ticks[i].ToString() + " min");
            BlinkerRem.TicksList = ticks;
            BlinkerRem.LowerValue = blinkRemMinValue;
            BlinkerRem.HigherValue = blinkRemMaxValue;
            BlinkerRem.SelectedValue = (blinkRemIndex >= 0 && blinkRemIndex < ticks.Count) ? ticks[blinkRemIndex] : 0;
        }

        /// <summary>
        /// The title is set before the denial check, so a denied bumper still shows its unit. Ticks
        /// are distances in meters. In imperial mode they are labelled in whole inches (×39.37), so
        /// 0.5 becomes 19.685 and shows as "20". virtualBumperLevel is an index, and one outside
        /// the list selects 0.
        /// </summary>
        private void LoadVirtualBumper()
        {
            VirtualBumper.Title = "Virtual bumper " + GetDistanceUnit();
            if (_icData.FeaturesDenied.Contains("VirtualBumper"))
            {
                VirtualBumper.IsEnabled = false;
                return;
            }
            List<double> ticks = GetTicks(_alfHandler.GetValue<string>("VB_Ticks"), true);
            double vbMaxValue = _alfHandler.GetValue<double>("VB_MaxValue");
            double vbMinValue = _alfHandler.GetValue<double>("VB_MinValue");
            int vbIndex = _alfHandler.GetValue<int>("virtualBumperLevel");
            VirtualBumper.IsEnabled = true;
            VirtualBumper.TicksText.Clear();
            for (int i = 0; i < ticks.Count; i++)
            {
                if (_icData.UserInfo.UseImperialUnits == true)
                    VirtualBumper.TicksText.Add(ticks[i], Math.Round(ticks[i] * 39.37, 0).ToString());
                else
                    VirtualBumper.TicksText.Add(ticks[i], ticks[i].ToString());
            }
            VirtualBumper.TicksList = ticks;
            VirtualBumper.LowerValue = vbMinValue;
            VirtualBumper.HigherValue = vbMaxValue;
            VirtualBumper.SelectedValue = (vbIndex >= 0 && vbIndex < ticks.Count) ? ticks[vbIndex] : 0;
        }

        /// <summary>
        /// The stored integer speed is compared against the fixed 25/35/45 list, and any other
        /// value falls back to 35. Usage is first set here from NO_HLB_MODEL, "none" when it is
        /// true and "IHC" otherwise; LoadIHCOutput may replace it. The on/off toggle is on only
        /// when FLAModeLevel is exactly 1.
        /// </summary>
        private void LoadIHCActivation()
        {
            IHCActivation.Title = "Activation speed " + GetSpeedUnit();
            int ihc = _alfHandler.GetValue<int>("SPEED_SWITCHING_HIGH_BEAMS_ON");
            var speeds = GetTicks("25 35 45", false);
            SetTicksTextForSpeed(IHCActivation.TicksText, speeds);
            IHCActivation.TicksList = speeds;
            IHCActivation.Value = speeds.Contains(ihc) ? ihc : 35;
            bool noHLBModel = _alfHandler.GetValue<bool>("NO_HLB_MODEL");
            IHCOutput.Usage = noHLBModel ? "none" : "IHC";
            bool flModeLevel = _alfHandler.GetValue<int>("FLAModeLevel") == 1 ? true : false;
            IHCOnOff.Toggled = flModeLevel;
        }

        /// <summary>
        /// Rebuilds a JSON array of 4-element tuples from bracketed groups. The text between each
        /// '[' and ']' is split on commas, and only groups with exactly four parts are kept. The
        /// first part is quoted and the other three are left as they are, so the example above
        /// becomes ["0",-8.0,-4.0,15.01600]. Groups with any other part count are dropped, and
        /// input with no usable group yields "[]".
        /// </summary>
        private string GetValidJson(string str)
        {
            string json = "";
            string strResult = "";
            bool flag = false;
            for (int i = 0; i < str.Length; i++)
            {
                // This test runs before the flag is set, so the opening bracket itself is never
                // copied into the group.
                if (flag && str[i] != ']')
                    strResult += str[i];
                if (str[i] == '[')
                    flag = true;
                if (str[i] == ']')
                {
                    //"[0,-8.0,-4.0,15.01600]
                    string[] parts = strResult.Split(',');
                    if (parts.Length == 4)
                    {
                        strResult = "[\"" + parts[0].Trim() + "\"," + parts[1].Trim() + "," + parts[2].Trim() + "," + parts[3].Trim() + "]";
                        json += strResult + ",";
                    }
                    flag = false;
                    strResult = "";
                }
            }
            // Removes the trailing comma left by the last kept group before closing the array.
            return "[" + (json.Length > 0 ? json.Substring(0, json.Length - 1) : "") + "]";
        }

        /// <summary>
        /// Reads the warning scheme's value list for the channel, turns its braces into brackets so
        /// that it parses as a JSON array of strings, and reports whether the signal is listed. For
        /// example, {"a","b"} is read as ["a","b"]. A missing or empty list means the signal is not
        /// valid.
        /// </summary>
        private bool ValidAgainsWarningScheme(string channel, string signal)
        {
            var str = _alfHandler.GetValue<string>("WS_" + channel + "_Values");
            if (string.IsNullOrEmpty(str))
                return false;
            str = str.Replace('{', '[').Replace('}', ']');
            var values = JsonConvert.DeserializeObject<List<string>>(str);
            var ok = values.Contains(signal);
            return ok;
        }

        /// <summary>
        /// Only runs when support was detected in Load. The warning catalogue comes from a web
        /// request. The unit's channel list and stored signal tuples are then read, the catalogue
        /// is narrowed to warnings the unit can carry, and each stored tuple is turned into a
        /// warning row. If the request fails, an error is shown and Usage keeps the value set by
        /// LoadIHCActivation.
        /// </summary>
        private void LoadIHCOutput()
        {
            if (!_supportIHCOutput)
                return;
            if (!IHCOutput.Usages.Contains("output"))
                IHCOutput.Usages.Insert(1, "output");

            // Output warning list to ui
            var request = DataLayer.WebServiceRequest.WebRequestsDict[DataRequest_e.DataRequest_IHCOUTPUT];
            var status = request.GetReply(out JToken response);
            if (status != RequestStatus_e.RESPONSE_OK)
            {
                Message("Invalid request " + status.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var data = response.ToObject<IHCOutputData>();
            var strChns = _alfHandler.GetValue<string>("IMS_IHC_wsChannels");
            strChns = strChns.Replace('{', '[').Replace('}', ']');
            var channelsInUnit = JsonConvert.DeserializeObject<List<string>>(strChns);
            var strSigs = _alfHandler.GetValue<string>("IMS_IHC_signals");
            strSigs = strSigs.Replace('{', '[').Replace('}', ']').Trim();
            // The outer brackets are removed first, so that GetValidJson sees only the inner
            // tuples and then wraps them again.
            strSigs = GetValidJson(strSigs.Substring(1, strSigs.Length - 2));
            List<List<string>> signals = JsonConvert.DeserializeObject<List<List<string>>>(strSigs);
            IHCOutput.MaxNumberOfWarnings = data.MaxNumberOfWarnings;
            // A catalogue warning survives only if its channel is present in the unit and every
            // one of its signals is listed in that channel's warning scheme.
            IHCOutput.SupportedWarnings = data.Warnings.Where(x => channelsInUnit.Contains(x.Channel)).ToList();
            IHCOutput.SupportedWarnings = IHCOutput.SupportedWarnings.Where(warn => warn.Signals.All(signal => ValidAgainsWarningScheme(warn.Channel, signal)))
                                                                     .ToList();
            IHCOutput.Warnings.Clear();
            foreach (var signal in signals)
            {
                // Each tuple is [signal, three numbers]. SingleOrDefault finds the supported
                // warning that contains the signal and throws if more than one does.
                var warn = IHCOutput.SupportedWarnings.SingleOrDefault(x => x.Signals.Contains(signal[0]));
                // A signal that matches no catalogue warning but is listed in some unit channel's
                // scheme still gets a read-only row. Its stand-alone warning takes the signal as
                // both channel and name.
                if (warn == null && channelsInUnit.Any(chan => ValidAgainsWarningScheme(chan, signal[0])))
                {
                    warn = new IHCOutputWarning { Channel = signal[0], Warning = signal[0], Signals = new[] { signal[0] } };
                    var model = new IHCOutputWarningModel(double.Parse(signal[1], CultureInfo.InvariantCulture), double.Parse(signal[2], CultureInfo.InvariantCulture), double.Parse(signal[3], CultureInfo.InvariantCulture))
                    {
                        AvailableWarnings = new List<IHCOutputWarning> { warn },
                        SelectedWarning = warn,
                        AllowEdit = false
                    };
                    model.AcceptChanges();
                    IHCOutput.Warnings.Add(model);
                }

                // This also runs right after the read-only branch. That branch's new row already
                // carries the same warning name, so the check skips it, and it also drops repeated
                // tuples for a warning already listed.
                if (warn != null && !IHCOutput.Warnings.Any(x => x.SelectedWarning.Warning == warn.Warning))
                {
                    var model = new IHCOutputWarningModel(double.Parse(signal[1], CultureInfo.InvariantCulture), double.Parse(signal[2], CultureInfo.InvariantCulture), double.Parse(signal[3], CultureInfo.InvariantCulture))
                    {
                        AvailableWarnings = new List<IHCOutputWarning> { warn },
                        SelectedWarning = warn
                    };
                    model.AcceptChanges();
                    IHCOutput.Warnings.Add(model);
                }
            }
            // Output Usage
            var usage = _alfHandler.GetValue<string>("IMS_IHC_usage");
            var noHLB = _alfHandler.GetValue<bool>("NO_HLB_MODEL");
            // Stored "IHC" usage is shown as "none" when the unit has no high/low beam model.
            if (usage == "IHC" && noHLB)
                usage = "none";
            IHCOutput.Usage = usage;
        }

        /// <summary>
        /// Every collector writes only into the handler's virtual files. Nothing reaches the unit
        /// until Burn writes them.
        /// </summary>
        private void Collect()
        {
            VehicleInfo.Collect();
            CollectToEyeWatchConf();
            CollectToEyeWatchReg();
            CollectToIpbConf();
            CollectToImsCfg();
            CollectToWarningSchemeCfg();
            CollectToHlbConf();
            CollectToHardwareCfg();
        }

        private void CollectToEyeWatchConf()
        {
            // Volume bounds are written exactly as the user left the range sliders. The selected
            // volumes are written by CollectToEyeWatchReg.
            _alfHandler.SetValue("Volume_MinValue", Volume.LowerValue.ToString());
            _alfHandler.SetValue("Volume_MaxValue", Volume.HigherValue.ToString());
            _alfHandler.SetValue("HMWVolume_MinValue", VolumeHMW.LowerValue.ToString());
            _alfHandler.SetValue("HMWVolume_MaxValue", VolumeHMW.HigherValue.ToString());
            _alfHandler.SetValue("LDWVolume_MinValue", VolumeLDW.LowerValue.ToString());
            _alfHandler.SetValue("LDWVolume_MaxValue", VolumeLDW.HigherValue.ToString());
            // Must run before CollectHMWRepeat, which works from the main model's band lists and
            // defaults.
            CollectHMW(HMWSensitivity.LowerValue, HMWSensitivity.HigherValue);
            if (HMWSensitivityRep != null)
                CollectHMWRepeat();
            // Stores the inverse of the toggle, matching how LoadPower read it.
            _alfHandler.SetValue("SystemShutoffDisable", (!Power.Toggled).ToString().ToLower());
            // The UI's -5 "Off" tick is stored as -1, reversing LoadSLI.
            _alfHandler.SetValue("SL_MinValue", SLIValue.LowerValue == -5 ? "-1" : SLIValue.LowerValue.ToString());
            _alfHandler.SetValue("SL_MaxValue", SLIValue.HigherValue == -5 ? "-1" : SLIValue.HigherValue.ToString());
            _alfHandler.SetValue("SL_SoundOn", SLIAlert.Toggled.ToString().ToLower());
            // Disabled features are skipped so that their stored bounds stay unchanged.
            if (BlinkerRem.IsEnabled)
            {
                _alfHandler.SetValue("BLINK_REM_MinValue", BlinkerRem.LowerValue.ToString(CultureInfo.InvariantCulture));
                _alfHandler.SetValue("BLINK_REM_MaxValue", BlinkerRem.HigherValue.ToString(CultureInfo.InvariantCulture));
            }
            if (VirtualBumper.IsEnabled)
            {
                _alfHandler.SetValue("VB_MinValue", VirtualBumper.LowerValue.ToString(CultureInfo.InvariantCulture));
                _alfHandler.SetValue("VB_MaxValue", VirtualBumper.HigherValue.ToString(CultureInfo.InvariantCulture));
            }
            if (LDWSensitivity.IsEnabled)
            {
                _alfHandler.SetValue("LDW_MinValue", LDWSensitivity.LowerValue.ToString());
                _alfHandler.SetValue("LDW_MaxValue", LDWSensitivity.HigherValue.ToString());
            }
            if (FCWSensitivity.IsEnabled)
            {
                _alfHandler.SetValue("FCW_Sensitivity_MinValue", FCWSensitivity.LowerValue.ToString());
                _alfHandler.SetValue("FCW_Sensitivity_MaxValue", FCWSensitivity.HigherValue.ToString());
            }
        }

        private void CollectToEyeWatchReg()
        {
            // A missing main volume selection is written as "1", the lowest value the main volume
            // allows.
            _alfHandler.SetValue("volume", !Volume.SelectedValue.HasValue ? "1" : Volume.SelectedValue.ToString());
            _alfHandler.SetValue("HMWvolume", VolumeHMW.SelectedValue.ToString());
            _alfHandler.SetValue("LDWvolume", VolumeLDW.SelectedValue.ToString());
            _alfHandler.SetValue("RuntimeState_persistentOff", PilotMode.Toggled.ToString().ToLower());
            // SLI, blinker and bumper selections are stored as positions in their tick lists, the
            // reverse of how they were loaded. A value not in the list would give -1.
            int sli_index = SLIValue.TicksList.IndexOf((SLIValue.SelectedValue.Value));
            _alfHandler.SetValue("SLModeLevel", sli_index.ToString());
            if (LDWSensitivity.IsEnabled)
            {
                _alfHandler.SetValue("LDWModeLevel", LDWSensitivity.SelectedValue.ToString());
            }
            if (BlinkerRem.IsEnabled)
            {
                int blinker_index = BlinkerRem.TicksList.IndexOf(BlinkerRem.SelectedValue.Value);
                _alfHandler.SetValue("BlinkRemModeLevel", blinker_index.ToString());
            }

            // The IHC on/off state is written as 1 or 0 unless IHC is denied for this unit.
            if (!_icData.FeaturesDenied.Contains("IHC"))
            {
                _alfHandler.SetValue("FLAModeLevel", IHCOnOff.Toggled ? "1" : "0");
            }
            if (VirtualBumper.IsEnabled)
            {
                int virtualBumper_index = VirtualBumper.TicksList.IndexOf(VirtualBumper.SelectedValue.Value);
                _alfHandler.SetValue("virtualBumperLevel", virtualBumper_index.ToString());
            }
        }

        /// <summary>
        /// Default distances are written space-separated in invariant culture, the same format
        /// LoadHMWSensivity reads without skipping the first token. The HMW ignition state is the
        /// selected level.
        /// </summary>
        private void CollectToIpbConf()
        {
            List<double> values = HMWSensitivity.GetDefaultValues();
            string all = string.Join(" ", values.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToList());
            _alfHandler.SetValue("FCA_HW_VAL", all);
            _alfHandler.SetValue("FCA_Ignition_default_state", HMWSensitivity.SelectedValue.ToString());
            if (FCWSensitivity.IsEnabled)
            {
                // The FCW selection is written to both the setB and setC default states, although
                // only setB is read when loading.
                _alfHandler.SetValue("FCA_Ignition_default_state_setB", FCWSensitivity.SelectedValue.ToString());
                _alfHandler.SetValue("FCA_Ignition_default_state_setC", FCWSensitivity.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// The usage is always written. The signal list is written only when IHC output is
        /// supported: each warning row's ToString joined inside braces for "output" usage, and "{}"
        /// for any other usage, which clears stored tuples.
        /// </summary>
        private void CollectToImsCfg()
        {
            if (HMWSensitivityRep != null)
            {
                List<double> values = HMWSensitivityRep.GetDefaultValues();
                string all = string.Join(" ", values.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToList());
                _alfHandler.SetValue("FCA_HW_REP_VAL", all);
                _alfHandler.SetValue("HW_RepeatThresh", HMWSensitivityRep.RepThreshold.ToString());
            }
            _alfHandler.SetValue("IMS_IHC_usage", IHCOutput.Usage);
            if (_supportIHCOutput)
            {
                if (IHCOutput.Usage == "output")
                {
                    var list = new List<string>();
                    foreach (var warning in IHCOutput.Warnings)
                    {
                        list.Add(warning.ToString());
                    }
                    string value = "{" + string.Join(",", list) + "}";
                    _alfHandler.SetValue("IMS_IHC_signals", value);
                }
                else
                {
                    _alfHandler.SetValue("IMS_IHC_signals", "{}");
                }
            }
        }

        /// <summary>
        /// Every LDW and lane-availability speed pair gets MaxOff equal to the chosen speed and
        /// MaxOn 5 below it, formatted with at least one decimal place. For 55, MaxOff is "55.0"
        /// and MaxOn is "50.0".
        /// </summary>
        private void CollectToWarningSchemeCfg()
        {
            double ldwSpeed = LDWActivation.Value;
            _alfHandler.SetValue("SPEED_LDW_LEFT_MaxOn", (ldwSpeed - 5).ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LDW_LEFT_MaxOff", ldwSpeed.ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LDW_RIGHT_MaxOn", (ldwSpeed - 5).ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LDW_RIGHT_MaxOff", ldwSpeed.ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LANE_LEFT_AVAIL_MaxOn", (ldwSpeed - 5).ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LANE_LEFT_AVAIL_MaxOff", ldwSpeed.ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LANE_RIGHT_AVAIL_MaxOn", (ldwSpeed - 5).ToString("#0.0##", CultureInfo.InvariantCulture));
            _alfHandler.SetValue("SPEED_LANE_RIGHT_AVAIL_MaxOff", ldwSpeed.ToString("#0.0##", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The activation speed is truncated to int. The high beams switch on at that speed and off
        /// 10 below it, so 35 gives 35 and 25. NO_HLB_MODEL becomes true for any usage other than
        /// "IHC", including "output". Nothing is written when IHC is denied.
        /// </summary>
        private void CollectToHlbConf()
        {
            int value = (int)IHCActivation.Value;
            if (!_icData.FeaturesDenied.Contains("IHC"))
            {
                _alfHandler.SetValue("SPEED_SWITCHING_HIGH_BEAMS_ON", value.ToString());
                _alfHandler.SetValue("SPEED_SWITCHING_HIGH_BEAMS_OFF", (value - 10).ToString());
                bool noHLB = IHCOutput.Usage == "IHC" ? false : true;
                _alfHandler.SetValue("NO_HLB_MODEL", noHLB.ToString().ToLower());
            }
        }

        /// <summary>
        /// The AUX wire is written only when LoadMuteByAux found it editable, and its polarity is
        /// always set to "high" together with it.
        /// </summary>
        private void CollectToHardwareCfg()
        {
            if (MuteByAux.IsEnabled)
            {
                string wire = MuteByAux.Toggled ? "mute" : "none";
                _alfHandler.SetValue("AUXWire", wire);
                _alfHandler.SetValue("AUXPolarity", "high");
            }
        }

        /// <summary>
        /// Builds repeat band ranges from the values GetRepValues returns for each main band. A
        /// band with values starts at its first value and ends at the repeat maximum, capped at 0.6
        /// for near and 1.2 for medium. A band without values collapses to one point: near at 0.6,
        /// far at 1.4, medium at 0.7 if near has values and at 1.2 otherwise. For example, if only
        /// far has values, near becomes 0.6–0.6 and medium 1.2–1.2.
        /// </summary>
        private void CollectHMWRepeat()
        {
            var repNear = HMWSensitivityRep.GetRepValues(HMWSensitivity, HMWSensitivity.ValidValuesNear, HMWSensitivity.NearDefaultValue);
            var repMedium = HMWSensitivityRep.GetRepValues(HMWSensitivity, HMWSensitivity.ValidValuesMed, HMWSensitivity.MedDefaultValue);
            var repFar = HMWSensitivityRep.GetRepValues(HMWSensitivity, HMWSensitivity.ValidValuesFar, HMWSensitivity.FarDefaultValue);
            var near_min = (repNear.Count > 0) ? (repNear[0]) : 0.6;
            var near_max = (repNear.Count > 0) ? (HMWSensitivityRep.HigherValue > 0.6 ? 0.6 : HMWSensitivityRep.HigherValue) : 0.6;
            var med_min = (repMedium.Count > 0) ? (repMedium[0]) : (repNear.Count > 0) ? (0.7) : 1.2;
            var med_max = (repMedium.Count > 0) ? (HMWSensitivityRep.HigherValue > 1.2 ? 1.2 : HMWSensitivityRep.HigherValue) : (med_min);
            var far_min = (repFar.Count > 0) ? (repFar[0]) : (1.4);
            var far_max = (repFar.Count > 0) ? (HMWSensitivityRep.HigherValue) : (1.4);
            _alfHandler.SetValue("HMW_Rep_Far_Min", far_min.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Rep_Far_Max", far_max.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Rep_Medium_Min", med_min.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Rep_Medium_Max", med_max.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Rep_Near_Min", near_min.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Rep_Near_Max", near_max.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Maps the chosen lower and higher distances to levels by band membership, checking far
        /// first, with 0 for a value in no band. For each level in between, it fills that band's
        /// range, raising the lower value to the band's floor and lowering the higher value to its
        /// ceiling. With 0.5 to 1.0, the levels are 1 to 2, near becomes 0.5–0.6 and medium
        /// 0.7–1.0.
        /// </summary>
        private void CollectHMW(double lowerValue, double higherValue)
        {
            int lvl_min = HMWSensitivity.ValidValuesFar.Contains(lowerValue) ? 3 : HMWSensitivity.ValidValuesMed.Contains(lowerValue) ? 2 : HMWSensitivity.ValidValuesNear.Contains(lowerValue) ? 1 : 0;
            int lvl_max = HMWSensitivity.ValidValuesFar.Contains(higherValue) ? 3 : HMWSensitivity.ValidValuesMed.Contains(higherValue) ? 2 : HMWSensitivity.ValidValuesNear.Contains(higherValue) ? 1 : 0;
            _alfHandler.SetValue("HMW_Sensitivity_MinValue", lvl_min.ToString());
            _alfHandler.SetValue("HMW_Sensitivity_MaxValue", lvl_max.ToString());
            double min_f = 0, max_f = 0, min_m = 0, max_m = 0, min_n = 0, max_n = 0;
            for (int i = lvl_min; i <= lvl_max; i++)
            {
                if (i == 1)
                {
                    min_n = lowerValue < 0.1 ? 0.1 : lowerValue;
                    max_n = higherValue > 0.6 ? 0.6 : higherValue;
                }
                if (i == 2)
                {
                    min_m = lowerValue < 0.7 ? 0.7 : lowerValue;
                    max_m = higherValue > 1.2 ? 1.2 : higherValue;
                }
                if (i == 3)
                {
                    min_f = lowerValue < 1.4 ? 1.4 : lowerValue;
                    max_f = higherValue > 2.5 ? 2.5 : higherValue;
                }
            }

            // A band the loop did not touch still has a minimum of 0 and is collapsed to a single
            // point: near at 0.6, far at 1.4, and medium at 0.7 when the range is near only, 1.2
            // otherwise.
            if (min_n == 0)
            {
                min_n = 0.6;
                max_n = 0.6;
            }

            if (min_m == 0)
            {
                min_m = (lvl_min == lvl_max && lvl_min == 1) ? 0.7 : 1.2;
                max_m = (lvl_min == lvl_max && lvl_min == 1) ? 0.7 : 1.2;
            }

            if (min_f == 0)
            {
                min_f = 1.4;
                max_f = 1.4;
            }

            _alfHandler.SetValue("HMW_Far_Min", min_f.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Far_Max", max_f.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Medium_Min", min_m.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Medium_Max", max_m.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Near_Min", min_n.ToString(CultureInfo.InvariantCulture));
            _alfHandler.SetValue("HMW_Near_Max", max_n.ToString(CultureInfo.InvariantCulture));
        }
    }
}
