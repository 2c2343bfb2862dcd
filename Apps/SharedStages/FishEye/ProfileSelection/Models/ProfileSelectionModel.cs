/*
 * Drives a cascading selection in which a driving side, then a project, then a profile and then a
 * unit position are chosen, each choice rebuilding the list one level below from the profile
 * catalogue that LoadData fetches from a web service at construction. When a list shrinks to one
 * entry, that entry is selected at once, which can cascade all the way down. Choosing a unit
 * position downloads that profile unit's files and metadata into the _files and _virtualFiles
 * dictionaries and the stage report. It also decides whether split-display and rear-camera answers
 * are needed before IsNextValidated gets true. GetProfileFiles must run before MakeProfileFiles,
 * because it creates the dictionaries that MakeProfileFiles reads.
 */
namespace Apps.SharedStages.FishEye.ProfileSelection.Models
{
    using Apps.MVVM;
    using Apps.SharedStages.ConnectToSeeQ.Models;
    using Apps.SharedStages.FishEye.Calibration.Models;
    using DataLayer;
    using SOLSANEX.SharedModels;
    using SOLSANEX.SharedModels.AppSettings;
    using IxteVos;
    using AlvoMex;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using TAPILAN.Structs;
    /// <summary>
    /// View model for the profile selection stage; every selection setter raises OnPropertyChanged
    /// for the lists and flags it changes so bound controls refresh.
    /// </summary>
    public class ProfileSelectionModel : BaseModel
    {
        /// <summary>
        /// Set by GetMetadata from the downloaded metadata JSON; it stays null until a unit
        /// position has been chosen and its metadata request succeeded.
        /// </summary>
        public CalibrationMetadataModel CalibMetadata { get; set; }
        /// <summary>
        /// Filled in LoadData with exactly two entries, valued 1 and 2.
        /// </summary>
        public List<TextValuePair<int>> DisplayType { get; set; } = new List<TextValuePair<int>>();
        /// <summary>
        /// Reset to false by the driving side, project and profile setters; only
        /// UnitPositionSelected can set it true, and only for split-display receiver or sender
        /// positions.
        /// </summary>
        public bool ShowDisplayConfiguration { get; set; } = false;
        /// <summary>
        /// Holds at most two entries, added by LoadData only for sides that occur in the catalogue.
        /// </summary>
        public List<TextValuePair<bool>> DrivingSides { get; set; } = new List<TextValuePair<bool>>();
        /// <summary>
        /// Projects, Profiles and UnitPositions are rebuilt by the setter one level above and set
        /// to null when that selection is cleared, so bindings must accept null.
        /// </summary>
        public List<TextValuePair<ShieldProjectModel>> Projects { get; set; } = new List<TextValuePair<ShieldProjectModel>>();
        public List<TextValuePair<ShieldProfileModel>> Profiles { get; set; } = new List<TextValuePair<ShieldProfileModel>>();
        public List<TextValuePair<ShieldUnitPositionModel>> UnitPositions { get; set; } = new List<TextValuePair<ShieldUnitPositionModel>>();
        /// <summary>
        /// Rebuilt by MakeProfileFiles with all regular files first, then all virtual files.
        /// </summary>
        public List<FFSFile> FilesInProfile { get; set; } = new List<FFSFile>();
        private InstallationCenterData _icData;
        /// <summary>
        /// The "Selected" flags record whether the user has answered each rear-side question;
        /// UnitPositionSelected clears them, together with _splitDisplayConfigured, for each new
        /// position.
        /// </summary>
        private bool _splitDisplayConfigured = false, _rearRightSelected = false, _rearLeftSelected = false;
        private StageReport _stageReport;
        private GeneralSettings _generalSettings;
        /// <summary>
        /// Catalogue of projects, profiles and unit positions; it becomes null when the profile
        /// request fails.
        /// </summary>
        private ShieldProfileSelectionRespModel _shieldProfileSelectionRespModel;
        private TextValuePair<bool> _drivingSideSelected;
        private TextValuePair<ShieldProjectModel> _projectSelected;
        private TextValuePair<ShieldProfileModel> _profileSelected;
        private TextValuePair<ShieldUnitPositionModel> _unitPositionSelected;
        private TextValuePair<int> _displayTypeSelected;
        /// <summary>
        /// These hold the answers themselves and are only read through getters that first check the
        /// matching "configured" or "selected" flag.
        /// </summary>
        private bool _splitDisplayEnabled, _rearRightExist, _rearLeftExist;
        /// <summary>
        /// Both dictionaries are keyed by file name after prefix handling and are replaced on every
        /// GetProfileFiles call.
        /// </summary>
        private Dictionary<string, VirtualFile> _virtualFiles;
        private Dictionary<string, RegularFile> _files;
        /// <summary>
        /// Shared instance used to read camera.conf from the connected unit when a profile does not
        /// supply it.
        /// </summary>
        private MT_FfsIo _ffsIo;
        private InstallationCenterApp_e _icApp;

        /// <summary>
        /// Every field is assigned before LoadData because GetFisheyeProfiles reads _icApp to pick
        /// its endpoint.
        /// </summary>
        public ProfileSelectionModel(
            InstallationCenterData icData,
            StageReport stageReport,
            ConnectToSeeQModel connectToSeeQ,
            InstallationCenterApp_e icApp)
        {
            _icData = icData;
            _icApp = icApp;
            _stageReport = stageReport;
            _ffsIo = MT_FfsIo.Instance;
            // Supplies the split-display receiver and sender positions that UnitPositionSelected
            // compares against.
            _generalSettings = connectToSeeQ.GetAppSettings<GeneralSettings>();
            LoadData();
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        private void LoadData()
        {
            // Bound views receive the int value: 1 for the standard entry, 2 for the split entry.
            DisplayType.Add(new TextValuePair<int>(BaseModel.FindResource("StandardDisplay"), 1));
            DisplayType.Add(new TextValuePair<int>(BaseModel.FindResource("SplitDisplay"), 2));

            // The out argument overwrites this instance; when the request fails it becomes null
            // and no driving sides are added.
            _shieldProfileSelectionRespModel = new ShieldProfileSelectionRespModel();
            RequestStatus_e result = GetFisheyeProfiles(out _shieldProfileSelectionRespModel);

            if (result == RequestStatus_e.Ok)
            {
                // A side is offered if any project has at least one profile for it; for example, a
                // catalogue with only right-side profiles yields the single entry "Right" with
                // value true.
                bool left = (_shieldProfileSelectionRespModel.Project.Exists(x => x.ShieldProfile.Where(y => !y.IsDrivingSideRight).Count() > 0));
                bool right = (_shieldProfileSelectionRespModel.Project.Exists(x => x.ShieldProfile.Where(y => y.IsDrivingSideRight).Count() > 0));

                if (left)
                    DrivingSides.Add(new TextValuePair<bool>("Left", false));
                if (right)
                    DrivingSides.Add(new TextValuePair<bool>("Right", true));
            }
            else
            {
                // The numeric request status is formatted into the GeneralError text.
                Message(string.Format(BaseModel.FindResource("GeneralError"), (int)result), BaseModel.FindResource("Error"),
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None);
            }

            // Raised so the view reads the initial false value.
            OnPropertyChanged(nameof(ShowDisplayConfiguration));
        }

        /// <summary>
        /// Gets the fisheye profiles.
        /// </summary>
        /// <param name="shieldProfileSelectionResponseModel">The shield profile selection response model.</param>
        /// <returns></returns>
        private RequestStatus_e GetFisheyeProfiles(out ShieldProfileSelectionRespModel shieldProfileSelectionResponseModel)
        {
            // The Shield app uses the shield profile endpoint and every other app value uses the
            // fisheye one; no parameters are sent, and jtoken is only read on Ok.
            WebServiceRequest webServiceRequest;
            if (_icApp == InstallationCenterApp_e.Shield)
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldProfiles];
            else
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldFisheyeProfiles];

            webServiceRequest.SetParameters(null);

            JToken jtoken;
            RequestStatus_e result;
            result = webServiceRequest.GetReply(out jtoken);
            shieldProfileSelectionResponseModel = result == RequestStatus_e.Ok ? jtoken.ToObject<ShieldProfileSelectionRespModel>() : null;
            return result;
        }

        /// <summary>
        /// Gets or sets the driving side selected.
        /// </summary>
        /// <value>
        /// The driving side selected.
        /// </value>
        public TextValuePair<bool> DrivingSideSelected
        {
            get { return _drivingSideSelected; }
            // A new side invalidates everything below it, so IsNextValidated gets false and the
            // display configuration is hidden before the project list is rebuilt.
            set
            {
                IsNextValidated(false);

                ShowDisplayConfiguration = false;
                _drivingSideSelected = value;

                if (_drivingSideSelected == null)
                {
                    Projects = null;
                }
                else
                {
                    Projects = new List<TextValuePair<ShieldProjectModel>>();
                    // Keeps projects with at least one profile on the chosen side, sorted by name;
                    // with value true, only projects holding a right-side profile remain.
                    foreach (var item in _shieldProfileSelectionRespModel.Project
                        .Where(x => x.ShieldProfile.Exists(y => y.IsDrivingSideRight == _drivingSideSelected.Value))
                        .ToList()
                        .OrderBy(n => n.Name))
                    {
                        Projects.Add(new TextValuePair<ShieldProjectModel>(item.Name, item));
                    }
                }

                // Notifications come before the automatic selection so the view holds the new list
                // when the selection changes.
                OnPropertyChanged("Projects");
                OnPropertyChanged("ShowDisplayConfiguration");
                OnPropertyChanged("DrivingSideSelected");

                // A single remaining project is selected automatically, which runs the
                // ProjectSelected setter and may cascade down to a unit position; a null list
                // skips this.
                if (Projects?.Count == 1)
                    ProjectSelected = Projects[0];
            }
        }

        /// <summary>
        /// Gets or sets the project selected.
        /// </summary>
        /// <value>
        /// The project selected.
        /// </value>
        public TextValuePair<ShieldProjectModel> ProjectSelected
        {
            get { return _projectSelected; }
            set
            {
                IsNextValidated(false);

                ShowDisplayConfiguration = false;
                _projectSelected = value;

                if (_projectSelected == null)
                {
                    Profiles = null;
                }
                else
                {
                    Profiles = new List<TextValuePair<ShieldProfileModel>>();
                    // Only profiles on the chosen side are listed, so DrivingSideSelected must
                    // already be set whenever a project is set.
                    foreach (var item in _projectSelected.Value.ShieldProfile.Where(x => x.IsDrivingSideRight == _drivingSideSelected.Value))
                    {
                        Profiles.Add(new TextValuePair<ShieldProfileModel>(item.Name, item));
                    }
                }

                OnPropertyChanged("Profiles");
                OnPropertyChanged("ShowDisplayConfiguration");
                OnPropertyChanged("ProjectSelected");

                // A single remaining profile is selected automatically, which rebuilds the unit
                // positions.
                if (Profiles?.Count == 1)
                    ProfileSelected = Profiles[0];
            }
        }

        /// <summary>
        /// Gets or sets the profile selected.
        /// </summary>
        /// <value>
        /// The profile selected.
        /// </value>
        public TextValuePair<ShieldProfileModel> ProfileSelected
        {
            get { return _profileSelected; }
            set
            {
                IsNextValidated(false);

                ShowDisplayConfiguration = false;
                _profileSelected = value;

                if (_profileSelected == null)
                {
                    UnitPositions = null;
                }
                else
                {
                    UnitPositions = new List<TextValuePair<ShieldUnitPositionModel>>();

                    // Each profile unit's position id is looked up in the catalogue;
                    // FirstOrDefault adds null when an id is not found.
                    List<ShieldUnitPositionModel> suProfile = new List<ShieldUnitPositionModel>();
                    foreach (var shieldProfileUnit in _profileSelected.Value.ShieldProfileUnit)
                    {
                        var as1 = _shieldProfileSelectionRespModel.ShieldUnitPosition
                            .Where(x => x.ShieldUnitPositionId == shieldProfileUnit.ShieldUnitPositionId)
                            .FirstOrDefault();
                        suProfile.Add(as1);
                    }
                    // Several profile units sharing a position resolve to the same catalogue
                    // object, so Distinct keeps one; the result is ordered by SortNum.
                    suProfile = suProfile.Distinct().OrderBy(x => x.SortNum).ToList();
                    foreach (ShieldUnitPositionModel item in suProfile)
                    {
                        // The shown text is the localized resource keyed by the position's
                        // Position value.
                        UnitPositions.Add(new TextValuePair<ShieldUnitPositionModel>(BaseModel.FindResource(item.Position), item));
                    }
                }

                OnPropertyChanged("UnitPositions");
                OnPropertyChanged("ShowDisplayConfiguration");
                OnPropertyChanged("ProfileSelected");

                // A single position is selected automatically, which starts the file download
                // below.
                if (UnitPositions?.Count == 1)
                    UnitPositionSelected = UnitPositions[0];
            }
        }

        /// <summary>
        /// Gets or sets the unit position selected.
        /// </summary>
        /// <value>
        /// The unit position selected.
        /// </value>
        public TextValuePair<ShieldUnitPositionModel> UnitPositionSelected
        {
            get
            {
                return _unitPositionSelected;
            }
            set
            {
                _unitPositionSelected = value;

                if (_unitPositionSelected != null)
                {
                    // The profile unit's files and metadata are downloaded and written to the
                    // stage report before the split-display decision; the result only decides
                    // IsNextValidated on the non-split path. This needs ProfileSelected to be set.
                    bool profileSelectionOk = FullProfileSelected(_unitPositionSelected.Value, _profileSelected.Value);

                    // Split display applies when the feature is not denied and the position string
                    // equals the left or right receiver position or is in the sender list; Next
                    // then waits for the split-display answer.
                    if (!_icData.FeaturesDenied.Contains("SplitDisplay") &&
                        (_generalSettings.SplitDisplayReceiverPositions.Left.Position == _unitPositionSelected.Value.Position.ToString() ||
                        _generalSettings.SplitDisplayReceiverPositions.Right.Position == _unitPositionSelected.Value.Position.ToString() ||
                        _generalSettings.SplitDisplaySenderPositions.Contains(_unitPositionSelected.Value.Position)))
                    {
                        IsNextValidated(false);
                        ShowDisplayConfiguration = true;
                    }
                    else
                    {
                        IsNextValidated(profileSelectionOk);
                        ShowDisplayConfiguration = false;
                    }

                    // Earlier answers are cleared so a new position always asks the split-display
                    // and rear questions afresh.
                    _splitDisplayConfigured = false;
                    _rearLeftSelected = false;
                    _rearRightSelected = false;
                    _splitDisplayEnabled = false;

                    OnPropertyChanged("DisplayRearSelection");
                    OnPropertyChanged("RearLeftExist");
                    OnPropertyChanged("NoRearLeftExist");
                    OnPropertyChanged("RearRightExist");
                    OnPropertyChanged("NoRearRightExist");
                    OnPropertyChanged("SplitDisplayEnabled");
                    OnPropertyChanged("SplitDisplayDisabled");
                }
                else
                {
                    IsNextValidated(false);
                }

                // These notifications are raised for both a set and a cleared position.
                OnPropertyChanged("ShowDisplayConfiguration");
                OnPropertyChanged("DisplayRearSelection");
                OnPropertyChanged("SplitDisplayEnabled");
                OnPropertyChanged("SplitDisplayDisabled");
                OnPropertyChanged("UnitPositionSelected");
            }
        }

        /// <summary>
        /// Gets or sets the left side unit installed.
        /// </summary>
        /// <value>
        /// The left side unit installed.
        /// </value>
        public string LeftSideUnitInstalled
        {
            // The left receiver position is lowercased, used as a resource key, and its localized
            // name is formatted into the unitInstalled text.
            get
            {
                return string.Format(BaseModel.FindResource("unitInstalled"),
                    BaseModel.FindResource(_generalSettings.SplitDisplayReceiverPositions.Left.Position.ToLower()));
            }
        }

        /// <summary>
        /// Gets or sets the right side unit installed.
        /// </summary>
        /// <value>
        /// The right side unit installed.
        /// </value>
        public string RightSideUnitInstalled
        {
            // Same as the left text, but for the right receiver position.
            get
            {
                return string.Format(BaseModel.FindResource("unitInstalled"),
                    BaseModel.FindResource(_generalSettings.SplitDisplayReceiverPositions.Right.Position.ToLower()));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [display rear selection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [display rear selection]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayRearSelection
        {
            // True only when split display is allowed, the selected position is a sender position
            // and the user has answered split display as enabled.
            get
            {
                try
                {
                    return _icData.FeaturesDenied.Contains("SplitDisplay") == false &&
                        _generalSettings.SplitDisplaySenderPositions.Contains(_unitPositionSelected.Value.Position) &&
                        _splitDisplayEnabled && _splitDisplayConfigured;
                }
                catch
                {
                    // Any exception yields false, for example the NullReferenceException raised
                    // when no unit position is selected.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [split display enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [split display enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool SplitDisplayEnabled
        {
            // Until the user answers, both this and SplitDisplayDisabled read false, so neither
            // option shows as chosen.
            get { return _splitDisplayConfigured ? _splitDisplayEnabled : false; }
            set
            {
                // Any assignment counts as an answer. For a sender position with split display
                // enabled, DisplayRearSelection becomes true, so IsNextValidated gets false until
                // both rear questions are answered; otherwise it gets true.
                _splitDisplayConfigured = true;
                _splitDisplayEnabled = value;
                IsNextValidated(!DisplayRearSelection);

                OnPropertyChanged("SplitDisplayEnabled");
                OnPropertyChanged("SplitDisplayDisabled");
                OnPropertyChanged("DisplayRearSelection");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [split display disabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [split display disabled]; otherwise, <c>false</c>.
        /// </value>
        public bool SplitDisplayDisabled
        {
            get { return _splitDisplayConfigured ? !_splitDisplayEnabled : false; }
            // Routed through SplitDisplayEnabled so the answer lives in one pair of fields and the
            // same notifications fire.
            set { SplitDisplayEnabled = !value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rear right exist].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [rear right exist]; otherwise, <c>false</c>.
        /// </value>
        public bool RearRightExist
        {
            // The setter does not read the assigned value: any assignment records the right side
            // as answered with a camera present.
            get { return _rearRightSelected ? _rearRightExist : false; }
            set
            {
                _rearRightSelected = true;
                _rearRightExist = true;
                // IsNextValidated gets true only after both rear sides have been answered,
                // whatever the answers are.
                IsNextValidated(_rearRightSelected && _rearLeftSelected);

                // Only the opposite option is notified, so its checked state is re-read as false.
                OnPropertyChanged("NoRearRightExist");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [no rear right exist].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [no rear right exist]; otherwise, <c>false</c>.
        /// </value>
        public bool NoRearRightExist
        {
            // Any assignment records the right side as answered with no camera.
            get { return _rearRightSelected ? !_rearRightExist : false; }
            set
            {
                _rearRightSelected = true;
                _rearRightExist = false;
                IsNextValidated(_rearRightSelected && _rearLeftSelected);

                OnPropertyChanged("RearRightExist");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rear left exist].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [rear left exist]; otherwise, <c>false</c>.
        /// </value>
        public bool RearLeftExist
        {
            // Any assignment records the left side as answered with a camera present.
            get { return _rearLeftSelected ? _rearLeftExist : false; }
            set
            {
                _rearLeftSelected = true;
                _rearLeftExist = true;
                IsNextValidated(_rearRightSelected && _rearLeftSelected);

                OnPropertyChanged("NoRearLeftExist");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [no rear left exist].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [no rear left exist]; otherwise, <c>false</c>.
        /// </value>
        public bool? NoRearLeftExist
        {
            // Any assignment records the left side as answered with no camera.
            get { return _rearLeftSelected ? !_rearLeftExist : false; }
            set
            {
                _rearLeftSelected = true;
                _rearLeftExist = false;
                IsNextValidated(_rearRightSelected && _rearLeftSelected);

                OnPropertyChanged("RearLeftExist");
            }
        }

        /// <summary>
        /// Makes the profile files.
        /// </summary>
        /// <returns></returns>
        public bool MakeProfileFiles()
        {
            // A fresh key is generated on each call and written both into VehicleData.cfg and into
            // the report model, so the two always carry the same value.
            Guid installationKey = Guid.NewGuid();
            try
            {
                // Creates an empty VehicleData.cfg if the profile did not supply one; this needs
                // _virtualFiles to have been filled by GetProfileFiles.
                VirtualFile vehicleDataContents = GetVirtualFile("VehicleData.cfg");
                vehicleDataContents.SetValue("", "InstallationKey", installationKey.ToString());
                ((AppReportShieldUnitModel)_stageReport.AppReport.AppReportModel).InstallationKey = installationKey;

                FilesInProfile = new List<FFSFile>();

                // Each file is added to the report as text named "SP__" plus its full name plus
                // ".txt". The type id is the one named "Text File", or the default value if none
                // matches.
                foreach (RegularFile item in _files.Values)
                {
                    FilesInProfile.Add(item);
                    _stageReport.AddFile("SP__" + item.FullFileName + ".txt",
                                         Encoding.Default.GetBytes(item.ToString()), _icData.LookupTables.AppReportFileTypes
                                    .Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
                }

                foreach (VirtualFile item in _virtualFiles.Values)
                {
                    FilesInProfile.Add(item);
                    _stageReport.AddFile("SP__" + item.FullFileName + ".txt",
                                         Encoding.Default.GetBytes(item.ToString()), _icData.LookupTables.AppReportFileTypes
                                    .Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception returns false; FilesInProfile may then hold only part of the
                // files.
                return false;
            }
        }

        /// <summary>
        /// Fulls the profile selected.
        /// </summary>
        /// <returns></returns>
        public bool FullProfileSelected(ShieldUnitPositionModel position, ShieldProfileModel profile)
        {
            // MakeProfileFiles runs only if the download succeeded, because it reads the
            // dictionaries that the download fills.
            bool success = GetProfileFiles(position, profile);
            if (success)
            {
                success = MakeProfileFiles();
            }
            return success;
        }

        /// <summary>
        /// Gets the profile files.
        /// </summary>
        /// <returns></returns>
        private bool GetProfileFiles(ShieldUnitPositionModel position, ShieldProfileModel profile)
        {
            // The profile unit is the entry in the profile that matches both the profile id and
            // the selected position id; its id is recorded in the report and sent to the file
            // request.
            Guid selectedPositionId = position.ShieldUnitPositionId;
            Guid selectedProfileId = profile.ShieldProfileId;

            ShieldProfileUnitModel shieldProfileUnit = profile.ShieldProfileUnit
                .Where(x => x.ShieldProfileId == selectedProfileId && x.ShieldUnitPositionId == selectedPositionId)
                .FirstOrDefault();

            ((AppReportShieldUnitModel)_stageReport.AppReport.AppReportModel).ShieldProfileUnitId = shieldProfileUnit.ShieldProfileUnitId;

            WebServiceRequest webServiceRequest;
            // The endpoint is chosen by _icApp in the same way as in GetFisheyeProfiles.
            if (_icApp == InstallationCenterApp_e.Shield)
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldProfileVersionFiles];
            else
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldFisheyeProfileVersionFiles];

            webServiceRequest.SetParameters(shieldProfileUnit.ShieldProfileUnitId.ToString());

            JToken jtoken;
            RequestStatus_e result;
            result = webServiceRequest.GetReply(out jtoken);
            var shieldProfileUnitFiles = result == RequestStatus_e.Ok ? jtoken.ToObject<ShieldProfileUnitModel>() : null;

            // The dictionaries are replaced before the reply is checked, so files from a previous
            // selection are dropped even when this call fails.
            _virtualFiles = new Dictionary<string, VirtualFile>();
            _files = new Dictionary<string, RegularFile>();
            bool anyFiles = false;

            if (shieldProfileUnitFiles != null)
            {

                foreach (var file in shieldProfileUnitFiles.ShieldProfileUnitFile)
                {
                    // Each file arrives as Base64 and is decoded as UTF-8 text.
                    byte[] data = Convert.FromBase64String(file.FileContentBase64);
                    string decodedString = Encoding.UTF8.GetString(data);
                    // Every "__" is replaced by "/", so "etc__a__b" becomes "etc/a/b"; files with
                    // neither prefix are skipped, and a repeated name makes Dictionary.Add throw.
                    if (file.FileName.StartsWith("etc__"))
                    {
                        anyFiles = true;
                        file.FileName = file.FileName.Replace("__", "/");
                        _files.Add(file.FileName, new RegularFile(file.FileName, decodedString));
                    }
                    else if (file.FileName.StartsWith("mnt__"))
                    {
                        anyFiles = true;
                        // Only the prefix is removed, so "mnt__camera.conf" becomes "camera.conf";
                        // the content is split on '\n' into lines.
                        file.FileName = file.FileName.Replace("mnt__", "");
                        string[] content = decodedString.Split('\n');
                        VirtualFile v = new VirtualFile(file.FileName, content);
                        _virtualFiles.Add(file.FileName, v);
                    }
                }
            }
            // Also reached when the request failed, because anyFiles then stays false.
            if (!anyFiles)
            {
                Message(BaseModel.FindResource("InvalidProfile"), BaseModel.FindResource("Error"),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None);
                return false;
            }
            // The profile's own camera.conf wins; the unit's copy is read only when the profile
            // lacks one, and a failed read ends the selection with ConnectFailed.
            if (!_virtualFiles.ContainsKey("camera.conf"))
            {
                // The camera.conf file is taken from the unit's firmware.
                VirtualFile cameraConfFile = null;
                TAPI_result_e result2 = _ffsIo.ReadVirtualFile("camera.conf", out cameraConfFile);
                if (result2 != TAPI_result_e.TAPI_SUCCESS)
                {
                    Message(BaseModel.FindResource("ConnectFailed"), BaseModel.FindResource("Error"),
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None); ;
                    return false;
                }
                _virtualFiles.Add("camera.conf", cameraConfFile);
            }
            // Only the first metadata entry is used; any exception from the metadata download or
            // its JSON is reported as InvalidProfile.
            ShieldProfileUnitFileContentModel item1 = shieldProfileUnitFiles.ShieldProfileUnitMetadataFile[0];
            try
            {
                GetMetadata(item1.ShieldProfileUnitId.ToString(), item1.ShieldProfileUnitFileId.ToString());
                return true;
            }
            catch
            {
                Message(BaseModel.FindResource("InvalidProfile"), BaseModel.FindResource("Error"),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None);
                return false;
            }
        }

        /// <summary>
        /// Gets the profile metadata.
        /// </summary>
        /// <returns></returns>
        private void GetMetadata(string unitID, string fileId)
        {
            // Fetches one file by profile unit id and file id, with the endpoint chosen by _icApp.
            WebServiceRequest webServiceRequest;
            if (_icApp == InstallationCenterApp_e.Shield)
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldProfileSpecificFileContents];
            else
                webServiceRequest = WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldFisheyeProfileSpecificFileContents];

            webServiceRequest.SetParameters(new string[] { unitID, fileId });

            JToken jtoken;
            RequestStatus_e result;
            result = webServiceRequest.GetReply(out jtoken);
            var shieldProfileUnitFileContent = result == RequestStatus_e.Ok ? jtoken.ToObject<ShieldProfileUnitFileContentModel>() : null;

            byte[] data = Convert.FromBase64String(shieldProfileUnitFileContent.FileContentBase64);
            string decodedString = Encoding.UTF8.GetString(data);
            // The decoded JSON is added to the report before deserialization, so the report keeps
            // it even if DeserializeObject throws; exceptions propagate to GetProfileFiles.
            _stageReport.AddFile("SP__MetaData.json",
                                 Encoding.Default.GetBytes(decodedString), _icData.LookupTables.AppReportFileTypes
                                    .Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault());
            this.CalibMetadata = JsonConvert.DeserializeObject<CalibrationMetadataModel>(decodedString);
        }

        /// <summary>
        /// Gets the virtual file.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private VirtualFile GetVirtualFile(string name)
        {
            // Returns the stored file or adds an empty one, so a caller's changes land in the
            // entry that MakeProfileFiles later reports.
            if (!_virtualFiles.ContainsKey(name))
                _virtualFiles.Add(name, new VirtualFile(name));
            return _virtualFiles[name];
        }
    }
}
