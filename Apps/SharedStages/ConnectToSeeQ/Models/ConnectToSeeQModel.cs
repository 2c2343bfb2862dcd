using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using AlvoMex;
using Apps.MVVM;
using DataLayer;
using IxteVos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLSANEX.SharedModels;
using TAPILAN;
using TAPILAN.Structs;

namespace Apps.SharedStages.ConnectToSeeQ.Models
{
    /// <summary>
    /// Connects to the unit and reads what the tool's later stages need of it: its serial number
    /// and versions (into SystemInfo and the report), its product and regulation from the
    /// back-end, the FFS map of its firmware and, when asked, the product's configuration files.
    /// The peripherals are checked when asked: a failed check is recorded and shown, but does not
    /// hold Next. Success validates Next; a failure is shown and leaves the stage to be retried.
    /// </summary>
    public class ConnectToSeeQModel : BaseModel
    {
        private readonly bool _checkPeripherals;
        private readonly StageReport _stageReport;
        private readonly InstallationCenterApp_e _icApp;
        private readonly InstallationCenterData _icData;
        private readonly bool _getProductFiles;
        private readonly MT_SeeQConnection _seeQConnection = new MT_SeeQConnection(TAPILAN_Wrapper.Instance);
        private InstallationSoftwareAppSettingsResponseModel _appSettings;
        private string _serialNumber;
        private string _status;

        /// <summary>
        /// getProductFiles: also read the product's configuration files (Product_Files), for the
        /// tools that merge them into what they burn.
        /// </summary>
        public ConnectToSeeQModel(bool checkPeripherals, StageReport stageReport, InstallationCenterApp_e icApp, InstallationCenterData icData, bool getProductFiles)
        {
            _checkPeripherals = checkPeripherals;
            _stageReport = stageReport;
            _icApp = icApp;
            _icData = icData;
            _getProductFiles = getProductFiles;
        }

        /// <summary>
        /// Where the connection stands, for the view.
        /// </summary>
        public string Status
        {
            get => _status;
            set => SetField(ref _status, value);
        }

        /// <summary>
        /// FFS map of the unit's firmware: ALF name to "file::section::field".
        /// </summary>
        public Dictionary<string, string> FfsMap { get; private set; }

        /// <summary>
        /// The product's configuration as virtual files; null unless asked for in the constructor.
        /// </summary>
        public List<VirtualFile> Product_Files { get; private set; }

        public string Product { get; private set; }

        /// <summary>
        /// The unit is installed under a regulation, which limits what may be changed.
        /// </summary>
        public bool IsLockedRegulation { get; private set; }

        /// <summary>
        /// Connects and reads the unit. On a later entry (firstTimeInStage false) another unit
        /// than the one connected before ends the tool with ERR_SN_CHANGED.
        /// </summary>
        public async Task<bool> Connect(bool firstTimeInStage)
        {
            IsNextValidated(false);
            bool connected = await Task.Run(() => ConnectAndRead(firstTimeInStage));
            Status = FindResource(connected ? "Connected" : "ConnectFailed");
            IsNextValidated(connected);
            return connected;
        }

        public void AbortConnect()
        {
            _seeQConnection.AbortConnect();
        }

        /// <summary>
        /// The tool's setting named after T (e.g. GeneralSettings), read once from the back-end;
        /// T's defaults when the back-end has none.
        /// </summary>
        public T GetAppSettings<T>() where T : new()
        {
            if (_appSettings == null && GetReply(DataRequest_e.GetAppSettings, AppName(), out JToken reply))
            {
                _appSettings = reply.ToObject<InstallationSoftwareAppSettingsResponseModel>();
            }

            if (_appSettings != null && _appSettings.Params.TryGetValue(typeof(T).Name, out InstallationSoftwareAppSettingsParamResponseModel param))
            {
                return JsonConvert.DeserializeObject<T>(param.Value);
            }

            return new T();
        }

        private bool ConnectAndRead(bool firstTimeInStage)
        {
            Status = FindResource("Connecting");
            TAPI_result_e result = _seeQConnection.Connect();
            string serialNumber = null;
            var versions = new Dictionary<VersionType_e, string>();
            if (result == TAPI_result_e.TAPI_RESULT_OK)
                result = _seeQConnection.GetSerialNumber(ref serialNumber);
            if (result == TAPI_result_e.TAPI_RESULT_OK)
                result = _seeQConnection.GetVersions(ref versions);
            if (result != TAPI_result_e.TAPI_RESULT_OK)
            {
                // An aborted connect was asked for: nothing to show.
                if (result != TAPI_result_e.TAPI_RESULT_CANCELED)
                    Message(FindResource("ConnectFailed") + " (" + result + ")", FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (!firstTimeInStage && _serialNumber != null && serialNumber != _serialNumber)
            {
                Close(FinishStatus.ERR_SN_CHANGED);
                return false;
            }
            _serialNumber = serialNumber;

            versions.TryGetValue(VersionType_e.MEST, out string mestVersion);
            versions.TryGetValue(VersionType_e.BOOT_MANAGER, out string bootVersion);
            versions.TryGetValue(VersionType_e.BOARD_REVISION, out string boardRevision);
            _icData.SystemInfo.SerialNumber.SerialNumber = serialNumber;
            _icData.SystemInfo.MESTVersion = mestVersion;
            AbstractAppReport report = _stageReport.AppReport;
            report.SerialNumber = serialNumber;
            report.MESTVersion = mestVersion;
            report.BootVersion = bootVersion;
            report.BoardRevision = boardRevision;

            Status = FindResource("ReadingUnitData");
            if (!GetReply(DataRequest_e.SnInfo, serialNumber, out JToken snInfoReply) || !GetReply(DataRequest_e.GetFfsMap, mestVersion, out JToken ffsMapReply))
                return ServerRequestFailed();
            SNInfoAppModel snInfo = snInfoReply.ToObject<SNInfoAppModel>();
            Product = snInfo.Product?.Name;
            IsLockedRegulation = snInfo.IsExistRegulation;
            FfsMap = ffsMapReply.ToObject<FfsMapKeysResponseModel>().FfsMapKeys ?? new Dictionary<string, string>();

            if (_getProductFiles)
            {
                if (!GetReply(DataRequest_e.GetProductConfigFFSMap, Product, out JToken productConfigReply))
                    return ServerRequestFailed();
                // The product's values come by ALF name; the FFS map places them in files.
                var alfHandler = new AlfHandler(FfsMap);
                foreach (var value in productConfigReply.ToObject<FfsMapKeysResponseModel>().FfsMapKeys ?? new Dictionary<string, string>())
                    alfHandler.SetValue(value.Key, value.Value);
                Product_Files = alfHandler.VirtualFiles;
            }

            if (_checkPeripherals)
                CheckPeripherals();
            return true;
        }

        /// <summary>
        /// Modem (from the info file unless the feature "infoCfgFile" is denied, as the
        /// peripherals tool does), gyro and GPS, in turn; the first that fails is shown.
        /// </summary>
        private void CheckPeripherals()
        {
            Status = FindResource("CheckingPeripherals");
            var peripheral = new Peripheral(_stageReport.AppReport.AppReportModel.AppReport);
            bool valid = peripheral.ValidateModem(out List<PeripheralStatusCode> statusCodes, !_icData.FeaturesDenied.Contains("infoCfgFile"))
                && peripheral.ValidateGyro(out statusCodes)
                && peripheral.ValidateGPS(out statusCodes);
            if (!valid)
                Message(FindResource("PeripheralCheckFailed") + " (" + string.Join(", ", statusCodes) + ")", FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private bool ServerRequestFailed()
        {
            Message(FindResource("ServerRequestFailed"), FindResource("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        private bool GetReply(DataRequest_e dataRequest, object parameters, out JToken reply)
        {
            WebServiceRequest request = WebServiceRequest.WebRequestsDict[dataRequest];
            request.SetParameters(parameters);
            return request.GetReply(out reply) == RequestStatus_e.OK && reply != null;
        }

        /// <summary>
        /// The tool's declared name in InstallationCenterApp_e: the other names callers use for it
        /// (e.g. Configuration for AlertConfig) are declared after it.
        /// </summary>
        private string AppName()
        {
            return typeof(InstallationCenterApp_e).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => _icApp.Equals(f.GetValue(null))).Name;
        }
    }
}
