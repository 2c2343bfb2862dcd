/*
 * Drives a profile-burn step. At construction it fetches the list of shield profiles from a web
 * service. When the user selects a profile, it downloads that profile unit's active files and
 * preview images. On Burn it writes the resulting configuration into the device file system.
 * Selection handling runs on a worker task under a one-slot semaphore and fills shared state
 * (_alfHandler, _regularFiles, MetaDataFiles, ProfileInfo) that Burn later uses, so Burn only
 * makes sense after a selection has passed validation and set CanBurn. ProfileInfoModel turns
 * values read from the ALF data into display strings, converting meters to inches when the user
 * prefers imperial units.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Apps;
using Apps.MVVM;
using SOLSANEX.SharedModels;
using DataLayer;
using AlvoMex;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Net;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using Apps.SharedStages.ConnectToSeeQ.Models;
using System.Windows.Media;
using System.Windows.Input;
using System.IO;
using IxteVos;



namespace CloneTool.Stages.ProfileBurn.Models
{
    public class ProfileBurnModel : BaseModel
    {
        //#region members
        private List<ShieldProfileUnitFileContentModelGroup> _metaDataFiles = null;
        /// <summary>
        /// Gate for the burn action. It is set true only when the last selected profile passed
        /// GetProfileFiles, and cleared by CloseBurn, by deselection and after every Burn call.
        /// </summary>
        private bool _canBurn = false; 
        /// <summary>
        /// Shared file-system writer from MT_FfsIo.Instance; Burn uses it to merge, index and write
        /// the files.
        /// </summary>
        private MT_FfsIo _ffsIo;
        private ConnectToSeeQModel _connectToSeeQ;
        private StageReport _stageReport;
        private InstallationCenterData _icData;
        /// <summary>
        /// Built by GetProfileFiles from the profile's ALF texts and reused by Burn, which stamps
        /// the installation key into it and takes its virtual files; it stays null until a profile
        /// has been processed.
        /// </summary>
        private AlfHandler _alfHandler;
        /// <summary>
        /// Files whose names began with "etc__", collected by GetProfileFiles and appended after
        /// the ALF virtual files in Burn.
        /// </summary>
        private List<RegularFile> _regularFiles;
        private bool _showMetaFilesLoading = false;
        /// <summary>
        /// Guards LoadData so the selection data is loaded at most once per instance.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// One-slot semaphore so that only one selection handler at a time runs GetProfileFiles and
        /// writes the shared fields.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _profileLock = new System.Threading.SemaphoreSlim(1, 1);
        //#endregion

        //#region properties
        public bool CanBurn
        {
            get { return _canBurn; }
            set { SetField(ref _canBurn, value); }
        }
        public ProfileInfoModel ProfileInfo { get; set; }
        public ProfileSelectionModel Profile { get; set; }
        public List<ShieldProfileUnitFileContentModelGroup> MetaDataFiles
        {
            get { return _metaDataFiles; }
            set { SetField(ref _metaDataFiles, value); }
        }
        public bool ShowMetaFilesLoading
        {
            get { return _showMetaFilesLoading; }
            set { SetField(ref _showMetaFilesLoading, value); }
        }
        //#endregion
        //#region c'tor
        public ProfileBurnModel(StageReport stageReport,InstallationCenterData installationCenterData,ConnectToSeeQModel connectToSeeQ)
        {
            _stageReport = stageReport;
            _icData = installationCenterData;
            _ffsIo = MT_FfsIo.Instance;
            _connectToSeeQ = connectToSeeQ;
            ShieldProfileSelectionRespModel shieldProfileSelectionRespModel;
            // The profile list is requested before the constructor returns, so the model starts
            // with whatever the service answered.
            RequestStatus_e ret = GetShieldProfiles(out shieldProfileSelectionRespModel);
            if (ret == RequestStatus_e.OK)
            {
                // Profile is created and subscribed only on success; on failure it stays null,
                // which is why LoadData uses a null-conditional call.
                Profile = new ProfileSelectionModel(shieldProfileSelectionRespModel, _icData);
                Profile.PropertyChanged += Profile_PropertyChanged;
            }
            else
                Message(ret.ToString(), "", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
            // ProfileInfo is created whatever the reply was; a missing unit setting counts as
            // false, i.e. meters.
            ProfileInfo = new ProfileInfoModel(_icData.UserInfo.UseImperialUnits.GetValueOrDefault());
        }
        //#endregion c'tor

        internal void CloseBurn()
        {
            // After this the user must select a profile again, which reruns validation, before
            // another Burn.
            CanBurn = false;
        }

        //#region handlers

        public void LoadData()
        {
            if (_loaded)
                return;
            Profile?.LoadData();
            _loaded = true;
        }

        /// <summary>
        /// Takes the prepared request for the profile list from the shared request table and sends
        /// it without parameters. The reply is deserialized only when the status is OK; otherwise
        /// the out value is null and the caller gets the status.
        /// </summary>
        private RequestStatus_e GetShieldProfiles(out ShieldProfileSelectionRespModel shieldProfileSelectionRespModel)
        {
            WebServiceRequest wsRequest = DataLayer.WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldProfileSelection];
            wsRequest.SetParameters(null);
            JToken retContent;
            RequestStatus_e ret;
            ret = wsRequest.GetReply(out retContent);
            shieldProfileSelectionRespModel = (ret == RequestStatus_e.OK) ? retContent.ToObject<ShieldProfileSelectionRespModel>() : null;
            return ret;
        }

        /// <summary>
        /// Only ProfileSelected changes matter. A non-null selection is validated on a worker task,
        /// while clearing the selection resets the burn flag, the info panel and the preview images
        /// at once.
        /// </summary>
        private async void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProfileSelected")
            {
                if (Profile.ProfileSelected != null)
                {
                    // Waiting before Task.Run keeps quick successive selections from being
                    // processed concurrently; the finally block releases the slot even if
                    // GetProfileFiles throws.
                    await _profileLock.WaitAsync();
                    try
                    {
                        await Task.Run(() =>
                        {
                            // The vehicle info id goes into the stage report before validation, so
                            // it follows the latest selection even when that profile is then
                            // refused.
                            _stageReport.AppReport.VehicleInfoId = Profile.ProfileSelected.VehicleProfileTemplate.VehicleInfoId;
                            bool canBurn = GetProfileFiles(Profile.ProfileSelected);
                            // When both the old and new values are true, CanBurn is first dropped
                            // to false so the following assignment is a change from false to true
                            // rather than a repeat of the same value.
                            if (canBurn && CanBurn)
                                CanBurn = false;
                            CanBurn = canBurn;
                        });
                    }
                    finally
                    {
                        _profileLock.Release();
                    }
                }
                else
                {
                    // Reset clears only the text fields, so AuxSignalsVisible keeps its last
                    // value.
                    CanBurn = false;
                    ProfileInfo.Reset();
                    MetaDataFiles = null;
                    ShowMetaFilesLoading = false;
                }
            }
        }

        /// <summary>
        /// Builds the preview image groups. Metadata files are sorted into "angle" and "position"
        /// groups, each file's content is fetched and decoded into an image, and the vehicle
        /// picture, if any, goes in front. It returns true in every case and publishes whatever was
        /// gathered, even when an exception stopped the work part way.
        /// </summary>
        private bool GetMetaFiles(ShieldProfileUnitModel retProfileUnit, ShieldProfileModel profile)
        {
            ShowMetaFilesLoading = true;
            List<ShieldProfileUnitFileContentModelGroup> allMetaFiles = new List<ShieldProfileUnitFileContentModelGroup>();
            string[] groupsNames = new string[] { "angle", "position" };

            try
            {
                foreach (string groupName in groupsNames)
                {
                    ShieldProfileUnitFileContentModelGroup filesGroup = new ShieldProfileUnitFileContentModelGroup();
                    filesGroup.GroupName = groupName;
                    // A file joins a group when its lower-cased name starts with the group name or
                    // its type name equals it, e.g. "Angle_front.png" goes to "angle"; a file
                    // matching both groups appears in both.
                    filesGroup.DataFiles = retProfileUnit.ShieldProfileUnitMetadataFile.Where(f => f.FileName.ToLower().StartsWith(groupName) || f.FileTypeName.ToLower() == groupName)
                        .Select(pr => new ShieldProfileUnitFileContentModelUI(pr)).ToList();
                    // Groups with no matching file are left out, so the list may hold zero, one or
                    // two groups before the vehicle picture is added.
                    if (filesGroup.DataFiles.Count > 0)
                    {
                        allMetaFiles.Add(filesGroup);
                    }
                }

                foreach (var profileMeta in allMetaFiles)
                {
                    foreach (var metaFile in profileMeta.DataFiles)
                    {
                        // Each image is a separate request keyed by the unit id and that file's
                        // id, sent one after another on the calling thread.
                        WebServiceRequest wsRequest = DataLayer.WebServiceRequest.WebRequestsDict[AlvoMex.DataRequest_e.GetShieldProfileUnitMetadataFileContents];
                        string[] metaProfileUnitIdFileId = new string[] { retProfileUnit.ShieldProfileUnitId.ToString(), metaFile.ShieldProfileUnitFileId.ToString() };
                        wsRequest.SetParameters(metaProfileUnitIdFileId);
                        JToken retContent;
                        RequestStatus_e ret;
                        ret = wsRequest.GetReply(out retContent);
                        ShieldProfileUnitFileContentModel model = new ShieldProfileUnitFileContentModel();
                        model = (ret == RequestStatus_e.OK) ? retContent.ToObject<ShieldProfileUnitFileContentModel>() : null;
                        // The reply carries the image as Base64 text, decoded here to bytes and
                        // then to a bitmap.
                        byte[] data = Convert.FromBase64String(model.FileContentBase64);
                        metaFile.Content = ByteToImageSource(data);
                    }
                }

                // Vehicle picture
                if (profile.VehicleProfileTemplate.VehicleInfo.VehiclePictureGeneralPath != null)
                {
                    // The vehicle picture is downloaded from its path and kept only if it decodes
                    // to an image; inserting it at index 0 makes it the first group shown.
                    WebClient client = new WebClient();
                    byte[] image = client.DownloadData(profile.VehicleProfileTemplate.VehicleInfo.VehiclePictureGeneralPath);
                    ShieldProfileUnitFileContentModelUI uiContent = new ShieldProfileUnitFileContentModelUI(new ShieldProfileUnitFileContentModel());
                    uiContent.Content = ByteToImageSource(image);
                    if (uiContent.Content != null)
                    {
                        ShieldProfileUnitFileContentModelGroup vehicleGroup = new ShieldProfileUnitFileContentModelGroup();
                        vehicleGroup.GroupName = "Vehicle";
                        vehicleGroup.DataFiles = new List<ShieldProfileUnitFileContentModelUI>();
                        vehicleGroup.DataFiles.Add(uiContent);
                        allMetaFiles.Insert(0, vehicleGroup);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached after success or after the catch swallowed an exception, so the loading
            // indicator is always turned off and the groups collected so far are published.
            ShowMetaFilesLoading = false;
            MetaDataFiles = allMetaFiles;
            return true;
        }

        /// <summary>
        /// Validates the selected profile and prepares the burn data. It takes the profile's first
        /// unit and downloads that unit's active files. It fetches the previews, then splits the
        /// files into ALF texts and regular files. The profile is refused if neither kind exists or
        /// if it enables the VSS wire while that feature is denied. Otherwise it fills the info
        /// panel, and the true result becomes the new CanBurn value.
        /// </summary>
        private bool GetProfileFiles(ShieldProfileModel profile)
        {
            // Only the first profile unit is used; its id is also written into the app report
            // model.
            ShieldProfileUnitModel base_retProfileUnit = profile.ShieldProfileUnit.FirstOrDefault();
            ((AppReportWhCloneToolModel)_stageReport.AppReport.AppReportModel).ShieldProfileUnitId = base_retProfileUnit.ShieldProfileUnitId;
            WebServiceRequest wsRequest = DataLayer.WebServiceRequest.WebRequestsDict[DataRequest_e.GetShieldProfileUnitActiveFileContents];
            wsRequest.SetParameters(base_retProfileUnit.ShieldProfileUnitId.ToString());
            JToken retContent;
            RequestStatus_e ret;
            ret = wsRequest.GetReply(out retContent);
            // A failed reply leaves this null, and the profile is then refused.
            ShieldProfileUnitModel retProfileUnit = (ret == RequestStatus_e.OK) ? retContent.ToObject<ShieldProfileUnitModel>() : null;
            if (retProfileUnit == null)
            {
                // The user sees the request status name.
                Message(ret.ToString(), "", MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
                return false;
            }
            // Previews are fetched before the files are parsed; the result is not checked, since
            // GetMetaFiles returns true in every case.
            GetMetaFiles(retProfileUnit, profile);
            #region Get ALF and Files
            List<string> alfs = new List<string>();
            _regularFiles = new List<RegularFile>();
            bool existValidFiles = false;
            foreach (var f in retProfileUnit.ShieldProfileUnitFile)
            {
                // Every file is decoded from Base64 and read as text, including files with neither
                // recognised prefix, which are then skipped.
                byte[] bytes = Convert.FromBase64String(f.FileContentBase64);
                string content = getFileContent(bytes);
                if (f.FileName.StartsWith("alf__"))
                {
                    existValidFiles = true;
                    alfs.Add(content);
                }

                if (f.FileName.StartsWith("etc__"))
                {
                    existValidFiles = true;
                    // The prefix becomes a directory path, e.g. "etc__conf__a.txt" becomes
                    // "etc/conf/a.txt", and RegularFile receives the renamed name.
                    f.FileName = f.FileName.Replace("__", "/");
                    _regularFiles.Add(new RegularFile(f.FileName, content));
                }
            }
            #endregion

            // The handler is built from the device's file map and every ALF text before the
            // validity check, so it exists, possibly with an empty list, even when the profile is
            // refused.
            _alfHandler = new AlfHandler(_connectToSeeQ.FfsMap, alfs);

            if (!existValidFiles)
            {
                Message(FindResource("InvalidProfile"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                return false;
            }
            #region VSS checking
            // A profile that turns on the VSS wire is refused when "vss" is among the denied
            // features; with the wire off, the denial has no effect.
            bool vssFromHW = _alfHandler.GetValue<bool>("VSSWire_enabled");

            bool enableSpeed = !_icData.FeaturesDenied.Contains("vss");
            if (vssFromHW && !enableSpeed)
            {
                Message(FindResource("VSSError"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                return false;

            }
            #endregion
            #region Update profile info tab
            ProfileInfo.UpdateAuxSignals(_alfHandler);
            ProfileInfo.UpdateCanRate(_alfHandler);
            ProfileInfo.UpdateCamera(_alfHandler);
            ProfileInfo.UpdateGPSWithGpsConfig(_alfHandler);
            // Only a regular file named exactly "GS_CAN2.csv" feeds the CAN signal list, using
            // RegularFile's text form. Single requires that exactly one file carries that name.
            if (_regularFiles.Any(x => x.FileName == "GS_CAN2.csv"))
                ProfileInfo.UpdateCanSignals(_regularFiles.Single(x => x.FileName == "GS_CAN2.csv").ToString());
            #endregion

            return true;
        }

        /// <summary>
        /// Reads the bytes as text with StreamReader's default encoding detection; an empty array
        /// yields an empty string.
        /// </summary>
        private string getFileContent(byte[] bytes)
        {
            string content = string.Empty;
            using (var stream = new MemoryStream(bytes))
            {
                using (var reader = new StreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }

            return content;
        }

        /// <summary>
        /// Writes the prepared profile to the device, relying on _alfHandler and _regularFiles from
        /// a successful GetProfileFiles. It adds a fresh installation key, merges in the product
        /// files and writes everything. Each successfully written file is recorded in the stage
        /// report, and the outcome goes to the user and the stage navigation.
        /// </summary>
        public WriteFiles_Result_e Burn()
        {
            // The cursor is changed through the application dispatcher so this also works when
            // Burn is called off the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }));
            #region Add unique installation key
            // A new key is made on every burn and stored both in the ALF data, so it becomes part
            // of the written files, and in the app report.
            Guid installationKey = Guid.NewGuid();
            _alfHandler.SetValue("installationKey", installationKey.ToString());
            ((AppReportWhCloneToolModel)_stageReport.AppReport.AppReportModel).InstallationKey = installationKey;
            #endregion

            
            // ALF virtual files come first, then the regular files.
            var files = new List<FFSFile>(_alfHandler.VirtualFiles);
            files.AddRange(_regularFiles);

            // Product files from the connection stage are merged in only when some exist.
            if (_connectToSeeQ.Product_Files !=null && _connectToSeeQ.Product_Files.Count() > 0)
            {
                files = _ffsIo.MergeFiles(_connectToSeeQ.Product_Files,files); 
            }

            // The dictionary maps each file to a per-file result; WriteFiles takes it by ref and
            // fills those results, which the report loop below reads.
            var filesWithResultsDict = _ffsIo.GetFilesAsDictionary(files);
            // Starting the burn(generates files inside the ffs)
            WriteFiles_Result_e retRes = _ffsIo.WriteFiles(ref filesWithResultsDict, _icData.SystemInfo.SerialNumber.SerialNumber);
            // The overall result is passed on before the per-file results are recorded.
            LastWriteChanged(retRes);
            #region AddToStageReport
            
            // Type id for "Text File"; if the lookup has no such entry, FirstOrDefault yields
            // Guid.Empty.
            Guid fileTypeId = _icData.LookupTables.AppReportFileTypes.Where(x => x.Name == "Text File").Select(x => x.AppReportFileTypeId).FirstOrDefault();
            foreach (var fileWithResult in filesWithResultsDict)
            {
                // Only files whose own result is TAPI_RES_OK are attached, as the ASCII bytes of
                // their text form, so a partly failed burn still records the files that were
                // written.
                if (fileWithResult.Value == TAPILAN.Structs.TAPI_result_e.TAPI_RES_OK)
                {
                    _stageReport.AddFile(fileWithResult.Key.FullFileName, Encoding.ASCII.GetBytes(fileWithResult.Key.ToString()), fileTypeId);
                }
            }
            #endregion
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }));
            // Burning is disabled after every attempt, successful or not, so a new selection is
            // needed before trying again.
            CanBurn = false;
            if (retRes != WriteFiles_Result_e.MT_FFSIO_NO_ERROR)
            {
                Message(FindResource("BurnFailed"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.None);
                // The outcome decides whether the stage may move on.
                IsNextValidated(false);
            }
            else
            {
                Message(FindResource("BurnSucceded"), FindResource("Info"), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None);
                IsNextValidated(true);
            }

            return retRes;
        }

        /// <summary>
        /// Copies the current selection into _icData.selectedVehicle, so every selection property
        /// read here must be set. The production year is parsed from its display text, e.g. "2019"
        /// becomes 2019, and non-numeric text throws.
        /// </summary>
        public void SetSelectedVehicle()
        {
            _icData.selectedVehicle = new SelectedVehicle()
            {
                ProjectName = ((ProjectModel)Profile.ProjectSelected).Name,
                ManufacturerName = Profile.VehicleManufacturerSelected.ManufacturerName,
                VehicleModelName = Profile.CarModelSelected,
                ProductionYear = Convert.ToInt32(Profile.ProductionYearSelected.Display.ToString()),
                EngineType = Profile.EngineTypeSelected.EngineType,
                EngineCapacity = Profile.EngineCapacitySelected.Text,
                ProductionCountry = Profile.CountrySelected,
                Trim = Profile.TrimSelected.Text,
                Profile = Profile.ProfileSelected.Name
            };

        }

        /// <summary>
        /// Convert Byte[] to Image
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private ImageSource ByteToImageSource(byte[] data)
        {

            BitmapImage biImg = new BitmapImage();
            // Stays null unless decoding reaches the end of the try block.
            ImageSource imgSrc = null;
            try
            {
                MemoryStream ms = new MemoryStream(data);

                biImg.BeginInit();
                biImg.StreamSource = ms;
                biImg.EndInit();
                // A frozen bitmap can be used from threads other than the one that created it,
                // such as the Task.Run worker that fills MetaDataFiles.
                biImg.Freeze();
                imgSrc = biImg as ImageSource;
            }
            catch
            {
                System.Windows.Media.PixelFormat pf = PixelFormats.Bgr32;
                BitmapSource.Create(0, 0, 0, 0, pf, null, data, 0);
            }
            return imgSrc;
        }
        //#endregion
    }
    /// <summary>
    /// Holds the display strings for the profile info panel; each Update method reads named values
    /// from an AlfHandler and sets bound properties.
    /// </summary>
    public class ProfileInfoModel : BaseModel
    {
        public ProfileInfoModel(bool useImperials)
        {
            _useImperials = useImperials;
            // The title names the unit in use, using resource strings.
            Title = FindResource("ProfileInfo") + " (" + (_useImperials ? FindResource("Inches") : FindResource("Meters")) + ")";
        }

        public string Title { get => _title; set => SetField(ref _title, value); }
        public string CameraHeight { get => _cameraHeight; set => SetField(ref _cameraHeight, value); }
        public string CameraToLeft { get => _cameraToLeft; set => SetField(ref _cameraToLeft, value); }
        public string CameraToRight { get => _cameraToRight; set => SetField(ref _cameraToRight, value); }
        public string CameraToBumper { get => _cameraToBumper; set => SetField(ref _cameraToBumper, value); }
        public string GPSHeight { get => _gpsHeight; set => SetField(ref _gpsHeight, value); }
        public string GPStoLeft { get => _gpsToLeft; set => SetField(ref _gpsToLeft, value); }
        public string GPStoRight { get => _gpsToRight; set => SetField(ref _gpsToRight, value); }
        public string GPStoBumper { get => _gpsToBumper; set => SetField(ref _gpsToBumper, value); }
        public string CANRate { get => _canRate; set => SetField(ref _canRate, value); }
        public string AuxSignals { get => _auxSignals; set => SetField(ref _auxSignals, value); }
        public bool AuxSignalsVisible { get => _auxSignalsVisible; set => SetField(ref _auxSignalsVisible, value); }
        public string CANSignals { get => _canSignals; set => SetField(ref _canSignals, value); }
        /// <summary>
        /// Clears the text fields on deselection; AuxSignalsVisible, Title and the unit choice keep
        /// their values.
        /// </summary>
        public void Reset()
        {
            CameraHeight = "";
            CameraToLeft = "";
            CameraToRight = "";
            CameraToBumper = "";
            GPSHeight = "";
            GPStoLeft = "";
            GPStoRight = "";
            GPStoBumper = "";
            CANRate = "";
            AuxSignals = "";
            CANSignals = "";
        }
        private string _cameraHeight;
        private string _cameraToLeft;
        private string _cameraToRight;
        private string _cameraToBumper;
        private string _gpsHeight;
        private string _gpsToLeft;
        private string _gpsToRight;
        private string _gpsToBumper;
        private string _canRate;
        private string _auxSignals;
        private bool _auxSignalsVisible;
        private string _canSignals;
        private string _title;
        private bool _useImperials;

        /// <summary>
        /// Antenna positions are read as nullable meters, and a null value shows as an empty
        /// string.
        /// </summary>
        public void UpdateGPSWithGpsConfig(AlfHandler alfHandler)
        {
            GPSHeight = GetDisplayVal(alfHandler.GetValue<double?>("antennaHeightm"));
            GPStoLeft = GetDisplayVal(alfHandler.GetValue<double?>("antennaDistLeftWheelm"));
            GPStoRight = GetDisplayVal(alfHandler.GetValue<double?>("antennaDistRightWheelm"));
            GPStoBumper = GetDisplayVal(alfHandler.GetValue<double?>("antennaRefPointXm"));
        }
        /// <summary>
        /// Camera values go through the same conversion as the GPS values.
        /// </summary>
        public void UpdateCamera(AlfHandler alfHandler)
        {
            CameraHeight = GetDisplayVal(alfHandler.GetValue<double?>("cameraHeight"));
            CameraToLeft = GetDisplayVal(alfHandler.GetValue<double?>("leftWheel"));
            CameraToRight = GetDisplayVal(alfHandler.GetValue<double?>("rightWheel"));
            CameraToBumper = GetDisplayVal(alfHandler.GetValue<double?>("refPointX"));
        }
        /// <summary>
        /// The VSS wire takes precedence: when it is enabled the panel shows "VSS", otherwise the
        /// AUXWire value unless it is "none". A null or empty result hides the row.
        /// </summary>
        public void UpdateAuxSignals(AlfHandler alfHandler)
        {
            string auxWire = string.Empty;
            bool vssFromHW = alfHandler.GetValue<bool>("VSSWire_enabled");
            if (vssFromHW)
            {
                auxWire = "VSS";
            }
            else
            {
                string auxWireAlf = alfHandler.GetValue<string>("AUXWire");
                if (auxWireAlf != "none")
                {
                    auxWire = auxWireAlf;
                }
            }
            AuxSignals = auxWire;
            AuxSignalsVisible = !string.IsNullOrEmpty(auxWire);
        }
        public void UpdateCanRate(AlfHandler alfHandler)
        {
            // The baud rate is shown as the plain integer from the ALF data.
            int res = alfHandler.GetValue<int>("CAN2_baudRate");
            CANRate = res.ToString();
        }
        /// <summary>
        /// Builds a comma-separated list from the first column of each CSV line, skipping the
        /// "Name" header and blank lines. Names containing the brake resource text show as that
        /// text; others have underscores turned into spaces, e.g. "Engine_Speed" becomes "Engine
        /// Speed".
        /// </summary>
        public void UpdateCanSignals(string GS_CAN2csv)
        {
            string brakeSignalName = (string)Application.Current.FindResource("BrakeSignal");
            string[] lines = GS_CAN2csv.Split('\n');
            List<string> canSignals = new List<string>();
            foreach (var line in lines)
            {
                string[] cells = line.Split(',');
                if (cells[0] != "Name" && cells[0].Trim() != String.Empty)
                {
                    canSignals.Add(cells[0].Contains(brakeSignalName) ? brakeSignalName : cells[0].Replace('_', ' '));
                }
            }
            CANSignals = string.Join(", ", canSignals);
        }

        /// <summary>
        /// convert meters to inches
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private string GetDisplayVal(double? val)
        {
            // Null gives an empty string; in metric mode the value is shown unchanged.
            if (val == null) return "";
            // Inches are meters times 39.37 rounded to two places, e.g. 1.2 m gives 47.244, shown
            // as 47.24; ToString uses the current culture.
            return (_useImperials ? Math.Round((double)val * 39.37, 2) : val).ToString();
        }
    }
}
