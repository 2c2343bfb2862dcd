/*
 * Collects and checks the vehicle and end-client details for a certification, then writes the
 * chosen feature files to the unit and reports the result. The constructor loads the manufacturer,
 * plate-type and country lists. Choosing a manufacturer fills the model list, and choosing a model
 * fills the year list. Each field setter re-runs its own format check and raises PropertyChanged,
 * and one handler turns every change into the ConfirmInformationEnabled and CanCertify flags.
 * CertifyMobileyUnit then runs in order: it checks certification history, burns the files, waits
 * for a zero-speed signal, copies the fields into the report and sends it.
 */
using Apps;
using Apps.MVVM;
using CertificationTool.Classes;
using CertificationTool.Stages.RegulationAndInstallationCheck.Models;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.CertTool;
using Microsoft.Win32;
using IxteVos;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Linq;
using DataLayer;
using AlvoMex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using TAPILAN;
using TAPILAN.Structs;

namespace CertificationTool.Stages.VehicleClientInfoStage.Models
{
    public class VehicleClientInfoModel : BaseModel
    {
        #region Private Properties
        private MT_VehicleSelection _vehicleSelection;
        private MT_FfsIo _mt_FfsIo;
        private InstallationCenterData _icData;
        private StageReport _stageReport;
        private StageTemplate _stage;
        private InstallationCheckModel _installationCheckModel;
        private TextValuePair<VehicleManufacturerAndModelsModel> _manufacturerSelected;
        private TextValuePair<VehicleInfo> _carModelSelected;
        private TextValuePair<List<VehicleInfo>> _yearSelected;
        private TextValuePair<LicensePlateTypeModel> _licensePlateTypeSelected;
        private TextValuePair<CountryModel> _countrySelected;
        private string _licensePlate;
        private string _vinNumber;
        private string _fullName;
        private string _idNumber;
        private string _phone;
        private string _email;
        private string _address;
        private string _city;
        private bool _licensePlateEnable;
        /// <summary>
        /// The validity flags start true, so empty fields show no format error until a value is
        /// typed. Completeness is checked separately in AllInfoCompleted.
        /// </summary>
        private bool _licensePlateValid = true;
        private bool _vinNumberValid = true;
        private bool _idNumberValid = true;
        private bool _emailValid = true;
        /// <summary>
        /// Written by the GetSpeedSignals callback and polled by the wait loop in Burn.
        /// </summary>
        private bool _speedOk = false;
        private bool _confirmInformation;
        private bool _confirmInformationEnabled;
        private bool _canCertify;
        #endregion

        #region Public Properties
        public bool ConfirmInformation
        {
            get { return _confirmInformation; }
            set { SetField(ref _confirmInformation, value); }
        }
        public bool ConfirmInformationEnabled
        {
            get { return _confirmInformationEnabled; }
            set { SetField(ref _confirmInformationEnabled, value); }
        }
        public bool CanCertify
        {
            get { return _canCertify; }
            set { SetField(ref _canCertify, value); }
        }
        /// <summary>
        /// Manufacturers is filled in place by Init. CarModels and Years are replaced, or set to
        /// null, by the selection setters.
        /// </summary>
        public List<TextValuePair<VehicleManufacturerAndModelsModel>> Manufacturers { get; set; } = new List<TextValuePair<VehicleManufacturerAndModelsModel>>();
        public List<TextValuePair<VehicleInfo>> CarModels { get; set; } = new List<TextValuePair<VehicleInfo>>();
        public List<TextValuePair<List<VehicleInfo>>> Years { get; set; } = new List<TextValuePair<List<VehicleInfo>>>();
        public List<TextValuePair<LicensePlateTypeModel>> LicensePlateTypes { get; set; } = new List<TextValuePair<LicensePlateTypeModel>>();
        public List<TextValuePair<CountryModel>> Countries { get; set; } = new List<TextValuePair<CountryModel>>();

        #endregion 

        #region Constructor
        public VehicleClientInfoModel(InstallationCenterData icData, StageReport stageReport,
            InstallationCheckModel installationCheckModel, StageTemplate stage)
        {
            _icData = icData;
            _stageReport = stageReport;
            _mt_FfsIo = MT_FfsIo.Instance;
            _vehicleSelection = new MT_VehicleSelection();
            _installationCheckModel = installationCheckModel;
            _stage = stage;
            // Init runs before the handler is attached, so loading the lists does not trigger
            // validation.
            Init();
            PropertyChanged += VehicleClientInfoModel_PropertyChanged;
        }

        /// <summary>
        /// Recomputes the confirmation state after any property change except CanCertify. Skipping
        /// CanCertify stops the handler's own last assignment from looping back into it. Changing
        /// any other field clears ConfirmInformation, so the user must confirm again after each
        /// edit. Example: a complete form with ConfirmInformation checked gives CanCertify true,
        /// and editing City then sets it back to false. The handler also runs again for the
        /// properties it sets itself.
        /// </summary>
        private void VehicleClientInfoModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CanCertify") return;

            bool infoValid = AllInfoCompleted();
            if (e.PropertyName != "ConfirmInformation") ConfirmInformation = false;
            ConfirmInformationEnabled = infoValid;
            CanCertify = infoValid && ConfirmInformation;
        }

        private void Init()
        {
            // If the manufacturer request fails, Manufacturers stays empty. The plate-type and
            // country lists are still loaded from the lookup tables.
            List<VehicleManufacturerAndModelsModel> manufacturers;
            List<EngineType> engines;

            RequestStatus_e res = _vehicleSelection.GetManufacturersAndModels(out manufacturers, out engines);
            if (res == RequestStatus_e.Success)
            {
                foreach (var m in manufacturers.OrderBy(n => n.Manufacturer.ManufacturerName))
                {
                    string manufacturer = m.Manufacturer.ManufacturerName;
                    Manufacturers.Add(new TextValuePair<VehicleManufacturerAndModelsModel>(manufacturer, m));
                }
            }

            LicensePlateTypes = _icData.LookupTables.LicensePlateTypes.Select(x => new TextValuePair<LicensePlateTypeModel>(x.Name, x)).ToList();
            // Countries are sorted by display name. Plate types keep their lookup-table order.
            Countries = _icData.LookupTables.Countries.Select(x => new TextValuePair<CountryModel>(x.CountryName, x)).OrderBy(x => x.Text).ToList();
        }
        #endregion

        #region Events
        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the model list from the chosen manufacturer's VehicleInfo, sorted by model
        /// name, or sets it to null when the selection is cleared. When exactly one model exists,
        /// it is selected automatically, and that runs the CarModelSelected setter too. The current
        /// model and year selections are left as they are.
        /// </summary>
        public TextValuePair<VehicleManufacturerAndModelsModel> ManufacturerSelected
        {
            get { return _manufacturerSelected; }
            set
            {
                _manufacturerSelected = value;
                if (_manufacturerSelected == null)
                { 
                    CarModels = null;
                }
                else
                {
                    CarModels = new List<TextValuePair<VehicleInfo>>();
                    foreach (VehicleInfo v in _manufacturerSelected.Value.VehicleInfo.OrderBy(n => n.modelName))
                    {
                        CarModels.Add(new TextValuePair<VehicleInfo>(v.modelName, v));
                    }
                }
                OnPropertyChanged("CarModels");
                OnPropertyChanged("ManufacturerSelected");
                if (CarModels?.Count == 1) CarModelSelected = CarModels[0];
            }
        }

        /// <summary>
        /// Asks for the vehicle variants of the selected manufacturer and model, so
        /// ManufacturerSelected must already be set. It builds one year entry per production year,
        /// and each entry holds every variant produced in that year. Example: a variant from 2015
        /// to 2017 and another from 2017 with an empty end year give 2015 and 2016 with one variant
        /// each, and 2017 with two. A failed request leaves Years empty rather than null.
        /// </summary>
        public TextValuePair<VehicleInfo> CarModelSelected
        {
            get { return _carModelSelected; }
            set
            {
                _carModelSelected = value;
                if (_carModelSelected == null)
                {
                    Years = null;
                }
                else
                {
                    Years = new List<TextValuePair<List<VehicleInfo>>>();
                    List<VehicleInfo> x;
                    List<Profile> y;
                    List<CanMessage> z;
                    RequestStatus_e res = _vehicleSelection.GetVehicleInfo(ManufacturerSelected.Value.Manufacturer, CarModelSelected.Value.modelName, out x, out y, out z);
                    if (res == RequestStatus_e.Success)
                    {
                        foreach (VehicleInfo vehicle in x)
                        {
                            int fromProductionYear = Convert.ToInt32(vehicle.productionYearBegin);
                            // An empty end year means the variant covers only its start year.
                            int toProductionYear = !string.IsNullOrEmpty(vehicle.productionYearEnd) ? Convert.ToInt32(vehicle.productionYearEnd) : fromProductionYear;
                            for (int year = fromProductionYear; year <= toProductionYear; year++)
                            {
                                if (Years.Exists(xx => xx.Text == year.ToString()) == false) Years.Add(new TextValuePair<List<VehicleInfo>>(year.ToString(), new List<VehicleInfo>()));
                                Years.Find(xx => xx.Text == year.ToString()).Value.Add(vehicle);
                            }
                        }
                        // Years are sorted as text. This matches numeric order only while every
                        // year has the same number of digits.
                        Years = Years.OrderBy(_ => _.Text).ToList();
                    }
                }
                OnPropertyChanged("Years");
                OnPropertyChanged("CarModelSelected");
                // A single year is selected automatically, in the same way as a single model
                // above.
                if (Years?.Count == 1) YearSelected = Years[0];
            }
        }

        public TextValuePair<List<VehicleInfo>> YearSelected
        {
            get { return _yearSelected; }
            set
            {
                _yearSelected = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Re-checks the plate already typed against the new type, because the allowed length
        /// depends on the type. LicensePlateEnable is tested before Text is read, so clearing the
        /// type with a plate present marks the plate invalid without reading a null selection.
        /// </summary>
        public TextValuePair<LicensePlateTypeModel> LicensePlateTypeSelected
        {
            get { return _licensePlateTypeSelected; }
            set
            {
                _licensePlateTypeSelected = value;
                LicensePlateEnable = value != null;
                // Plates must be digits only. If the type name contains "regular" in any case, the
                // plate needs 7 or 8 digits; any other type allows up to 8. Example: "1234567" is
                // valid for a regular type, "123456" is not, and "123" is valid for any other
                // type.
                LicensePlateValid = string.IsNullOrWhiteSpace(_licensePlate) ||
                    (LicensePlateEnable && new Regex("^[0-9]*$").IsMatch(_licensePlate) &&
                    (LicensePlateTypeSelected.Text.ToLower().Contains("regular") ? (_licensePlate.Length == 7 || _licensePlate.Length == 8) : _licensePlate.Length <= 8));
                OnPropertyChanged();
            }
        }
        public bool LicensePlateEnable
        {
            get { return _licensePlateEnable; }
            set { SetField(ref _licensePlateEnable, value); }
        }

        /// <summary>
        /// Runs the same check as the type setter, so a plate is always judged against the current
        /// type.
        /// </summary>
        public string LicensePlate
        {
            get { return _licensePlate; }
            set
            {
                _licensePlate = value;
                LicensePlateValid = string.IsNullOrWhiteSpace(_licensePlate) ||
                    (LicensePlateEnable && (new Regex("^[0-9]*$").IsMatch(_licensePlate)) &&
                    (LicensePlateTypeSelected.Text.ToLower().Contains("regular") ? (_licensePlate.Length == 7 || _licensePlate.Length == 8) : _licensePlate.Length <= 8));
                OnPropertyChanged();
            }
        }

        public bool LicensePlateValid
        {
            get { return _licensePlateValid; }
            set { SetField(ref _licensePlateValid, value); }
        }
        public string VinNumber
        {
            get { return _vinNumber; }
            set
            {
                // The VIN is stored in upper case. This is the form later compared with the
                // certification history and written to the report.
                _vinNumber = value.ToUpper();
                // A VIN must be exactly 17 letters or digits, excluding I, O and Q.
                VinNumberValid = string.IsNullOrWhiteSpace(_vinNumber) || (new Regex("^[a-hj-npr-zA-HJ-NPR-Z0-9]*$").IsMatch(_vinNumber) && _vinNumber.Length == 17);
                OnPropertyChanged();
            }
        }
        public bool VinNumberValid
        {
            get { return _vinNumberValid; }
            set { SetField(ref _vinNumberValid, value); }
        }
        public string FullName
        {
            get { return _fullName; }
            set { SetField(ref _fullName, value); }
        }
        public string IdNumber
        {
            get { return _idNumber; }
            set
            {
                _idNumber = value;
                // An ID number must be 3 to 10 digits.
                IdNumberValid = string.IsNullOrWhiteSpace(_idNumber) || new Regex("^([0-9]{3,10})$").IsMatch(_idNumber);
                OnPropertyChanged();
            }
        }
        public bool IdNumberValid
        {
            get { return _idNumberValid; }
            set { SetField(ref _idNumberValid, value); }
        }
        public string Phone
        {
            get { return _phone; }
            set { SetField(ref _phone, value); }
        }
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                EmailValid = string.IsNullOrWhiteSpace(_email) || new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$").IsMatch(_email);
                OnPropertyChanged();
            }
        }
        public bool EmailValid
        {
            get { return _emailValid; }
            set { SetField(ref _emailValid, value); }
        }
        public string Address
        {
            get { return _address; }
            set { SetField(ref _address, value); }
        }
        public string City
        {
            get { return _city; }
            set { SetField(ref _city, value); }
        }
        public TextValuePair<CountryModel> CountrySelected
        {
            get { return _countrySelected; }
            set
            {
                _countrySelected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stops with a warning when the unit's latest certification has a different plate or VIN.
        /// Only WriteFiles_Succeeded goes on to report and send. Burn has already shown a message
        /// for a failed burn or a nonzero speed. Success is judged by whether the send produced an
        /// AppReportId.
        /// </summary>
        public void CertifyMobileyUnit()
        {
            if (!ValidateIfCertified())
            {
                Message(FindResource("AlreadyCertified"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            WriteFiles_Result_e res = AddFeaturesToReportAndBurn();

            if (res == WriteFiles_Result_e.WriteFiles_Succeeded)
            {
                ReportData();
                // First throws if the lookup table has no status named FINISHED.
                _stageReport.AppReport.AppReportFinishStatusTypeId = _icData.LookupTables.AppReportFinishStatusTypes
                    .Where(x => x.Name == "FINISHED")
                    .Select(x => x.AppReportFinishStatusTypeId).First();
                _stage.AddFullFFS("FinalFfs");
                SendReport(_stageReport.AppReport);

                if (_stageReport.AppReport.AppReportId != null)
                {
                    IsNextValidated(true);
                    // CanCertify is cleared so the same session cannot certify twice. The next
                    // edit to any field recomputes it through the change handler.
                    CanCertify = false;
                    Message(FindResource("CertificationSucceded"), FindResource("Info"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    Message(FindResource("CertificationError"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Fetches the sent report's PDF by its AppReportId and writes the bytes to the chosen
        /// path. If no report was sent, the id parameter is null. A cancelled dialog does nothing.
        /// </summary>
        public void DownloadPDF()
        {
            var save = new SaveFileDialog()
            {
                FileName = "Certification",
                DefaultExt = ".pdf",
                Filter = "Pdf documents (.pdf)|*.pdf"
            };

             if (save.ShowDialog() == true)
            {
                var request = WebServiceRequest.WebRequestsDict[DataRequest_e.DownloadPDF];

                request.SetParameters(new string[] { _stageReport.AppReport.AppReportId?.ToString() });
                var result = request.GetReply(out byte[] PDF);

                if (result == RequestStatus_e.Success)
                {                    
                    System.IO.File.WriteAllBytes(save.FileName, PDF);
                }
                else
                {
                    Message(FindResource("DownloadPdfError"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);

                }
            }
        }


        /// <summary>
        /// Combines the mandatory features with the optional features in the Checked state. Each
        /// feature is recorded on the report, and the files it maps to are gathered for burning.
        /// The report's feature list is replaced on each call rather than appended to. Each file's
        /// Base64 content is decoded as ASCII. Every entry starts as Address_NotFound, so only
        /// files that WriteFiles reports as Success count as written.
        /// </summary>
        private WriteFiles_Result_e AddFeaturesToReportAndBurn()
        {
            var featureFilesMap = _installationCheckModel.SystemConfiguration.FileModels;

            var features = new List<FeatureModel>(_installationCheckModel.MandatoryFeatures);
            features.AddRange(
                _installationCheckModel.OptionalFeaturesCheck.Where(x => x.State == FeatureState.Checked).Select(x => x.OptionalFeature)
            );

            var files = new Dictionary<FFSFile, TAPI_result_e>();
            ((AppReportCertToolModel)_stageReport.AppReport.AppReportModel).AppReportCertToolRegulationFeature = new List<AppReportCertToolRegulationFeatureModel>();

            foreach (var feature in features)
            {
                ((AppReportCertToolModel)_stageReport.AppReport.AppReportModel).AppReportCertToolRegulationFeature.Add(
                    new AppReportCertToolRegulationFeatureModel
                    {
                        RegulationProductFwFeatureFeatureId = feature.FeatureId,
                        RegulationProductFwFeatureFeatureName = feature.Name
                    }
                );

                // FeatureFilesMap values are collections of file keys. A file is included when its
                // key appears in the collection of any entry for this feature.
                var filesMap = _installationCheckModel.SystemConfiguration.FeatureFilesMap
                    .Where(x => x.Key == feature.FeatureId)
                    .Select(x => x.Value);

                foreach (var m in filesMap)
                {
                    foreach (var file in featureFilesMap)
                    {
                        if (m.Contains(file.Key))
                        {
                            var fileName = file.Value.FileName;
                            var fileContent = Encoding.ASCII.GetString(Convert.FromBase64String(file.Value.FileContent));

                            // Names starting with "mnt" become virtual files with the "mnt/"
                            // prefix removed and the content split into lines. All other names are
                            // written as regular files.
                            if (fileName.StartsWith("mnt"))
                            {
                                var path = fileName.Replace("mnt/", "");
                                files.Add(new VirtualFile(path, fileContent.Split('\n')), TAPI_result_e.Address_NotFound);
                            }
                            else
                            {
                                files.Add(new RegularFile(fileName, fileContent), TAPI_result_e.Address_NotFound);
                            }
                        }
                    }
                }
            }

            var res = Burn(files);
            return res;
        }

        /// <summary>
        /// Writes the files to the unit with the given serial number. WriteFiles updates each
        /// file's result through the ref dictionary, and every file reported as Success is attached
        /// to the stage report as a text file. WriteFiles_Succeeded_attach is treated the same as
        /// WriteFiles_Succeeded. After a successful write, the method subscribes to the speed
        /// signal and polls every 100 ms for up to 20 seconds, about 200 checks, for a zero-speed
        /// reading. Without one, it returns WriteFiles_SpeedNotZero. The wait blocks the calling
        /// thread, with the wait cursor shown.
        /// </summary>
        private WriteFiles_Result_e Burn(Dictionary<FFSFile, TAPI_result_e> files)
        {
            Mouse.SetCursor(Cursors.Wait);
            var result = _mt_FfsIo.WriteFiles(ref files, _stageReport.AppReport.SerialNumber);
            LastWriteChanged(result);
            foreach (var f in files)
            {
                if (f.Value == TAPI_result_e.Success)
                {
                    _stageReport.AddFile(f.Key.FullFileName,
                        Encoding.ASCII.GetBytes(f.Key.ToString()),
                        _icData.LookupTables.AppReportFileTypes
                            .Where(x => x.Name == "Text File")
                            .Select(x => x.AppReportFileTypeId)
                            .FirstOrDefault());
                }
            }
            if (result == WriteFiles_Result_e.WriteFiles_Succeeded || result == WriteFiles_Result_e.WriteFiles_Succeeded_attach)
            {
                // Burn Succeeded
                result = WriteFiles_Result_e.WriteFiles_Succeeded;
                // Reset before subscribing, so a reading from an earlier burn cannot end this wait
                // early.
                _speedOk = false;
                var At = new MT_SeeQAttach(TAPILAN.TAPILAN_Wrapper.Instance);
                var attachResult = At.AttachToSignals(GetSpeedSignals);
                var startTime = DateTime.Now;
                while (_speedOk == false && (DateTime.Now - startTime).TotalSeconds < 20)
                {
                    Thread.Sleep(100);
                }
                if (_speedOk == false)
                {
                    //Speed = 0 failed
                    Message(FindResource("InvalidSpeed"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                    result = WriteFiles_Result_e.WriteFiles_SpeedNotZero;
                }
            }
            else
            {
                // A failed write shows the enum value's name as the message text.
                Message(result.ToString(), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            Mouse.SetCursor(Cursors.Arrow);
            return result;
        }
        /// <summary>
        /// Callback for the signal subscription. Each call overwrites _speedOk, so the wait loop
        /// ends only when the most recent speed reading is zero km/h.
        /// </summary>
        private void GetSpeedSignals(Dictionary<SignalType_e, ISignal> dictionarySignals)
        {
            var signalSpeed = (SignalSpeed)dictionarySignals.Where(x => x.Key == SignalType_e.VEHICLE_SIGNAL_SPEED_KMPH).FirstOrDefault().Value;
            _speedOk = signalSpeed.SignalValue == 0;
        }

        /// <summary>
        /// Copies the selections and client fields into the report model. Unset selections become
        /// null, and a year that does not parse becomes null. The email list always holds exactly
        /// one entry, even when Email is empty. The plate and VIN go to the AppReport record
        /// itself, not the cert-tool model.
        /// </summary>
        public void ReportData()
        {
            var report = (AppReportCertToolModel)_stageReport.AppReport.AppReportModel;

            report.VehicleManufacturerId = ManufacturerSelected?.Value.Manufacturer.VehiclesManufacturerId;
            report.VehicleModelName = CarModelSelected?.Text;
            report.LicensePlateTypeId = LicensePlateTypeSelected?.Value.LicensePlateTypeId;
            report.VehicleProductionYear = int.TryParse(YearSelected?.Text, out int year) ? year : new int?();
            report.EndUserClient = new EndUserClientModel
            {
                FullName = FullName,
                IdNumber = IdNumber,
                PhoneNumber = Phone,
                Emails = new List<CertToolReport_EndUserEmailsModel> { new CertToolReport_EndUserEmailsModel { Address = Email } },
                Address = Address,
                City = City,
                CountryId = (Guid?)CountrySelected?.Value.CountriesId
            };
            _stageReport.AppReport.AppReportModel.AppReport.LicensePlate = LicensePlate;
            _stageReport.AppReport.AppReportModel.AppReport.ChassisNumber = VinNumber;
        }

        /// <summary>
        /// A field counts as complete only when it is non-empty and passes its format check. The
        /// format checks alone accept empty values, which is why both are tested.
        /// </summary>
        private bool AllInfoCompleted()
        {
            var completed = ManufacturerSelected != null &&
                    CarModelSelected != null &&
                    YearSelected != null &&
                    LicensePlateTypeSelected != null &&
                    !string.IsNullOrEmpty(LicensePlate) && LicensePlateValid &&
                    !string.IsNullOrEmpty(VinNumber) && VinNumberValid &&
                    !string.IsNullOrEmpty(FullName) &&
                    !string.IsNullOrEmpty(IdNumber) && IdNumberValid &&
                    !string.IsNullOrEmpty(Email) && EmailValid &&
                    !string.IsNullOrEmpty(Phone) &&
                    !string.IsNullOrEmpty(Address) &&
                    !string.IsNullOrEmpty(City) &&
                    CountrySelected != null;

            return completed;
        }

        /// <summary>
        /// Checks whether the unit may be certified with the entered vehicle information.
        /// </summary>
        /// <returns>True if the unit has not been certified or the last certification matches the entered license plate and chassis number.</returns>
        private bool ValidateIfCertified()
        {
            // Only the entry with the latest StartDateTime is compared.
            var history = _installationCheckModel.SystemConfiguration.AppReportCertToolHistory;

            if (history == null || history.Count == 0) return true;

            var last = history.OrderByDescending(x => x.StartDateTime).FirstOrDefault();

            // The stored chassis number is upper-cased to match VinNumber, which the setter
            // upper-cases. The plate is compared exactly.
            return last.LicensePlate == LicensePlate && last.ChassisNumber?.ToUpper() == VinNumber;
        }

        #endregion
    }
}
