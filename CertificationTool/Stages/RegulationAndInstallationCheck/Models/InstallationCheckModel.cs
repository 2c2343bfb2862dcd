/*
 * Drives the regulation and installation check stage. The constructor only stores the inputs, Init
 * then loads the regulation list from a web request and builds the test checklist, and setting
 * SelectedRegulation sends the unit's file system and identity to fetch a system configuration
 * whose features are split into mandatory and optional checks. Every test and optional feature
 * item reports its changes to one handler, which decides the value passed to IsNextValidated. The
 * shared StageReport receives the chosen regulation id on selection and the pass/fail results when
 * ReportData runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apps;
using Apps.MVVM;
using CertificationTool.Classes;
using DataLayer;
using SOLSANEX.SharedModels;
using SOLSANEX.SharedModels.CertTool;
using IxteVos;
using AlvoMex;
using Newtonsoft.Json.Linq;

namespace CertificationTool.Stages.RegulationAndInstallationCheck.Models
{
    public class InstallationCheckModel : BaseModel
    {
        /// <summary>
        /// Guards Init so the regulation request and checklist build happen at most once per
        /// instance.
        /// </summary>
        private bool _inited = false;
        private List<RegulationModel> _regulationList;
        private List<TestCheck> _testChecks;
        private List<FeatureCheck> _optionalFeatures;
        private RegulationModel _selectedRegulation;
        /// <summary>
        /// Source of the unit's file system files, sent with every system configuration request.
        /// </summary>
        private MT_FfsIo _mt_FfsIo;
        private StageReport _stageReport;
        private InstallationCenterData _icData;

        public List<RegulationModel> RegulationsList
        {
            get { return _regulationList; }
            set { SetField(ref _regulationList, value); }
        }

        public List<TestCheck> TestChecks
        {
            get { return _testChecks; }
            set { SetField(ref _testChecks, value); }
        }

        public List<FeatureCheck> OptionalFeaturesCheck
        {
            get { return _optionalFeatures; }
            set { SetField(ref _optionalFeatures, value); }
        }

        /// <summary>
        /// Plain auto property with no change notification; stays null until a regulation's
        /// configuration arrives successfully.
        /// </summary>
        public List<FeatureModel> MandatoryFeatures { get; set; }

        /// <summary>
        /// Last configuration returned for the selected regulation; reset to null when that request
        /// fails.
        /// </summary>
        public SysConfigRegResponseModel SystemConfiguration { get; set; }

        /// <summary>
        /// Only stores its inputs and the shared FfsIo instance; nothing is requested until Init is
        /// called.
        /// </summary>
        public InstallationCheckModel(InstallationCenterData icData, StageReport stageReport)
        {
            _mt_FfsIo = MT_FfsIo.Instance;
            _icData = icData;
            _stageReport = stageReport;
        }

        /// <summary>
        /// Loads regulations for the selected site, serial number and MEST version, then builds the
        /// test checklist from the lookup tables.
        /// </summary>
        public void Init()
        {
            if(_inited)
                return;
            // Set before the request, so a failed load is not retried by later Init calls.
            _inited = true;
            List<RegulationModel> lst;
            var err = GetRegulationsList(_icData.SelectedSite.SitesId, _icData.SystemInfo.SerialNumber.SerialNumber,
                _icData.SystemInfo.MESTVersion, out lst);
            if (err == RequestStatus_e.OK)
            {
                RegulationsList = lst;
                // Only reached on success; after a failure TestChecks stays null, which ReportData
                // checks for before writing anything.
                InitTestChecks();
            }
            else
            {
                Message(FindResource("CantGetRegulationList"),
                        FindResource("Error"),
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Builds one TestCheck per listed test name that exists in the lookup table, keeping the
        /// list's order.
        /// </summary>
        private void InitTestChecks()
        {
            var tests = new List<string>
            {
                "NoErrorInEW",
                "LedOn",
                "EWIsVisible",
                "TestDrive",
                "Me8ProperlySecured",
                "ProperlySecured",
                "CalibrationOk"
            };
            var testTypes = new List<SystemTestTypeModel>();
            foreach (var testName in tests)
            {
                // SingleOrDefault throws if two lookup entries share a name; a missing name yields
                // null and is skipped, so with five of the seven names present TestChecks holds
                // five items.
                var test =_icData.LookupTables.SystemTestTypes.SingleOrDefault(x => x.Name == testName);
                if(test != null)
                    testTypes.Add(test);
            }

            // Each check gets a copy holding only name, description and id, not the lookup object
            // itself.
            TestChecks = new List<TestCheck>(testTypes.Select(x=> new TestCheck{Test = new SystemTestTypeModel{Name = x.Name, Description = x.Description, SystemTestTypeId = x.SystemTestTypeId}}));
            
            // Subscribing here is what lets ticking a test re-evaluate the Next condition.
            TestChecks.ForEach(x=> x.PropertyChanged+= CheckList_PropertyChanged);
        }

        /// <summary>
        /// Shared handler for TestCheck and FeatureCheck items; it reacts only to the property
        /// names "IsChecked" and "State", so renaming either property silently stops re-evaluation.
        /// </summary>
        private void CheckList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked" || e.PropertyName == "State")
            {
                // True needs a regulation, every test checked, at least one mandatory feature or
                // one optional feature marked Checked, and no optional feature left Unknown.
                // Example: no mandatory features and two optional ones set Checked and Uncheked
                // gives true; both Uncheked gives false.
                if(SelectedRegulation != null && TestChecks.All(x=>x.IsChecked) && (MandatoryFeatures.Count > 0 || OptionalFeaturesCheck.Any(x=>x.State == FeatureState.Checked)) && OptionalFeaturesCheck.All(x=>x.State != FeatureState.Unknown))
                    IsNextValidated(true);
                else
                    IsNextValidated(false);
            }
        }

        /// <summary>
        /// Each assignment goes through the IsChecked setter, so the handler can recompute the Next
        /// condition.
        /// </summary>
        public void CheckTests(bool check)
        {
            TestChecks.ForEach(x=>x.IsChecked = check);
        }

        /// <summary>
        /// Writes one result per test into the stage report: Passed for checked tests, Failed for
        /// the rest.
        /// </summary>
        public void ReportData()
        {
            if (TestChecks == null)
                return;
            // First throws if the lookup table has no "Passed" or "Failed" entry.
            var passedId = _icData.LookupTables.SystemTestResultTypes.Where(x => x.Name == "Passed").First().SystemTestResultTypeId;
            var failedId = _icData.LookupTables.SystemTestResultTypes.Where(x => x.Name == "Failed").First().SystemTestResultTypeId;
            // A new list replaces earlier results, so repeated calls report only the current
            // checklist.
            _stageReport.AppReport.AppReportModel.AppReport.AppReportSystemTestResult = new List<AppReportSystemTestResultModel>();
            foreach (var testCheck in TestChecks)
            {
                // Example: seven tests with five checked give five Passed and two Failed entries.
                _stageReport.AppReport.AppReportModel.AppReport.AppReportSystemTestResult.Add(new AppReportSystemTestResultModel
                {
                    SystemTestTypeId = testCheck.Test.SystemTestTypeId,
                    SystemTestResultTypeId = testCheck.IsChecked ? passedId : failedId
                });
            }
        }

        /// <summary>
        /// Sends site id, serial number and firmware version and returns the request status;
        /// assignments here go to the out parameter, whose name hides the RegulationsList property.
        /// </summary>
        protected AlvoMex.RequestStatus_e GetRegulationsList(Guid siteId, string serialNumber, string mestVersion, out List<RegulationModel> RegulationsList)
        {
            var webReq = WebServiceRequest.WebRequestsDict[DataRequest_e.GetRegulationsList];
            var dict = new Dictionary<string, string>();
            dict.Add("siteid", siteId.ToString());
            dict.Add("sn", serialNumber);
            dict.Add("fwver", mestVersion);
            // The request object comes from a shared dictionary, so its parameters are set right
            // before GetReply.
            webReq.SetParameters(dict);
            JToken jtoken;
            RequestStatus_e err = webReq.GetReply(out jtoken);
            // Any status other than OK or WebFailedWithError leaves the out list null.
            RegulationsList = null;
            if (err == RequestStatus_e.OK)
            {
                RegulationsList = jtoken.ToObject<List<RegulationModel>>();
            }
            else if (err == RequestStatus_e.WebFailedWithError)
            {
                // The reply body is deserialized as a regulation list for this status as well.
                RegulationsList = jtoken.ToObject<List<RegulationModel>>();
            }
            return err;
        }

        /// <summary>
        /// Selecting a regulation resets the checklist, records the regulation id in the app report
        /// and fetches its system configuration; setting null only stores the field.
        /// </summary>
        public RegulationModel SelectedRegulation
        {
            get { return _selectedRegulation; }
            set
            {
                // Stored directly rather than through SetField; the notification is raised
                // manually at the end of the non-null branch.
                _selectedRegulation = value;
                if (_selectedRegulation != null)
                {
                    // Tests checked for a previous regulation must be confirmed again for the new
                    // one.
                    TestChecks.ForEach(x=>x.IsChecked = false);
                   //Report results to app report
                    ((AppReportCertToolModel)_stageReport.AppReport.AppReportModel).RegulationId = value.RegulationID;


                    var sysConfReq = new SysConfigReqModel();
                    // Sends the unit's full file system contents as Base64 files.
                    sysConfReq.Ffs = GetFfs();
                    sysConfReq.SerialNumber = _icData.SystemInfo.SerialNumber.SerialNumber;
                    sysConfReq.FirmwareVersion = _icData.SystemInfo.MESTVersion;
                    sysConfReq.RegulationID = value.RegulationID;
                    var webReq = WebServiceRequest.WebRequestsDict[DataRequest_e.SendInspectionMessage];
                    webReq.SetParameters(sysConfReq);
                    JToken jtoken;
                    var err = webReq.GetReply(out jtoken);
                    if (err == RequestStatus_e.OK)
                    {
                        SystemConfiguration = jtoken.ToObject<SysConfigRegResponseModel>();
                        // FeatureModels is a dictionary; only its values are used, split by
                        // IsMandatory into the two lists.
                        var optionalFeatures =
                            SystemConfiguration.FeatureModels
                                .Select(x => x.Value)
                                .Where(x => x.IsMandatory == false)
                                .ToList();

                        MandatoryFeatures =
                            SystemConfiguration.FeatureModels
                                .Select(x => x.Value)
                                .Where(x => x.IsMandatory).ToList();

                        // Every optional feature starts Unknown, so the Next condition stays false
                        // until each one gets a state.
                        OptionalFeaturesCheck = new List<FeatureCheck>(optionalFeatures.Select(x => new FeatureCheck
                        {
                            OptionalFeature =
                                new FeatureModel { Name = x.Name, Description = x.Description, FeatureId = x.FeatureId },
                            State = FeatureState.Unknown
                        }));
                        // Subscribing lets a state change on any optional feature re-evaluate the
                        // Next condition.
                        OptionalFeaturesCheck.ForEach(x=>x.PropertyChanged += CheckList_PropertyChanged);
                    }
                    else
                    {
                        // Builds the message from the returned error codes, each followed by a
                        // space, then the localized text; codes 3 and 7 give "3 7 " plus that
                        // text.
                        string error = "";
                        var errRes = jtoken.ToObject<ErrorModel>();
                        foreach (var e in errRes.ErrorCodesList)
                        {
                            error += e.ToString() + " ";
                        }

                        error += FindResource("ErrorRequestSystemConfiguration");
                        Message(error, FindResource("Error"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        ((AppReportCertToolModel)_stageReport.AppReport.AppReportModel).RegulationId = null;
                        SystemConfiguration = null;
                        // Re-enters this setter with null, which only stores the field, so the
                        // selection clears without another request.
                        SelectedRegulation = null;
                    }

                    // Runs on both success and failure; after a failure, bound views read the
                    // cleared null selection.
                    OnPropertyChanged("SelectedRegulation");
                }  
            }
        }

        /// <summary>
        /// Reads the whole file system into a name-to-content dictionary and turns each entry into
        /// an FsFileModel.
        /// </summary>
        private List<FsFileModel> GetFfs()
        {
            var ffs = new Dictionary<string, string>();
            var ret = _mt_FfsIo.ReadFullFfs(ref ffs);
            // Content is ASCII-encoded, then Base64; "AB" becomes bytes 65 and 66 and the string
            // "QUI="; characters outside ASCII become '?' first.
            var ffsFiles = ffs.Select(x =>
                new FsFileModel()
                {
                    FileName = x.Key,
                    FileContent = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(x.Value))
                }).ToList();
            return ffsFiles;
        }

        /// <summary>
        /// Returns four fixed regulations with new GUIDs on every call and always reports OK,
        /// without using its arguments.
        /// </summary>
        protected RequestStatus_e FakeGetRegulationsList(Guid siteId, string serialNumber, string mestVersion, out List<RegulationModel> regulationsList)
        {
            var lst = new List<RegulationModel>();
            lst.Add(new RegulationModel
            {
                RegulationID = Guid.NewGuid(),
                Name = "Regulation 1",
                Description = "Regulation 1 Description"
            });
            lst.Add(new RegulationModel
            {
                RegulationID = Guid.NewGuid(),
                Name = "Regulation 2",
                Description = "Regulation 2 Description"
            });
            lst.Add(new RegulationModel
            {
                RegulationID = Guid.NewGuid(),
                Name = "LV Israel",
                Description = "LV Israel Description"
            });
            lst.Add(new RegulationModel
            {
                RegulationID = Guid.NewGuid(),
                Name = "Trucks and Buses",
                Description = "Trucks and Buses Description"
            });
            regulationsList = lst;
            return RequestStatus_e.OK;
        }
        /// <summary>
        /// Ignores its request argument and parses a fixed JSON reply; always reports OK.
        /// </summary>
        public RequestStatus_e FakeGetSystemConfiguration(SysConfigReqModel sysConfigReqModel, out SysConfigRegResponseModel systemConfiguration)
        {
            string json = @"{
  ""regulationID"": ""89b80e49-e39a-4539-be4f-7a4b783b5883"",
  ""regulationProductFwID"": ""bcb693c5-bc26-4d5e-87ed-a0d2f24b06ed"",
  ""isRegulationCompliant"": true,
  ""isEnableCanSensor"": false,
  ""sapSNInfo"": {
    ""catalogNumber"": ""ME630PR005"",
    ""sn"": ""0117262438"",
    ""warehouse"": ""FGS"",
    ""cardCode"": ""930430"",
    ""cardName"": ""Sample Customer"",
    ""type"": ""DN"",
    ""baseNum"": 0,
    ""docDate"": ""2017-10-29T17:10:00"",
    ""docTime"": 0,
    ""isRMA"": false
  },
  ""featureModels"": {
    ""e2568794-f27d-4ddd-bc90-18c006255bd2"": {
      ""featureId"": ""e2568794-f27d-4ddd-bc90-18c006255bd2"",
      ""name"": ""FCW"",
      ""description"": ""FCW is activated on system"",
      ""isMandatory"": true
    },
    ""651c46e4-746a-4362-b084-48cfaa071b4a"": {
      ""featureId"": ""651c46e4-746a-4362-b084-48cfaa071b4a"",
      ""name"": ""LDW"",
      ""description"": ""LDW is activated on system"",
      ""isMandatory"": false
    },
    ""c088e026-6cae-4a82-a643-5c27d31c1fc9"": {
      ""featureId"": ""c088e026-6cae-4a82-a643-5c27d31c1fc9"",
      ""name"": ""Blinker Reminder"",
      ""description"": null,
      ""isMandatory"": true
    },
    ""d9c59297-0ba1-47d6-b073-63fe3bc08c45"": {
      ""featureId"": ""d9c59297-0ba1-47d6-b073-63fe3bc08c45"",
      ""name"": ""System Lock"",
      ""description"": ""Change CAN-A baudrate to 250Kbps to prevent moving system to other vehicle"",
      ""isMandatory"": true
    },
    ""572a20a3-b136-473f-ade2-6af1ac8a7331"": {
      ""featureId"": ""572a20a3-b136-473f-ade2-6af1ac8a7331"",
      ""name"": ""MUTE_DISABLED"",
      ""description"": ""The user cannot mute the system"",
      ""isMandatory"": true
    },
    ""56e25269-2e5c-472d-b760-b849bb1427a6"": {
      ""featureId"": ""56e25269-2e5c-472d-b760-b849bb1427a6"",
      ""name"": ""POWER_OFF_DISABLED"",
      ""description"": ""The user cannot power off the system"",
      ""isMandatory"": true
    }
  },
  ""fileModels"": {
    ""fab806b2-9523-43c6-aa2a-ffc445ca0c75"": {
      ""fileName"": ""AM_AWS_SETUP.CONF"",
      ""fileContent"": ""BLINK_REM_MaxValue = 4""
    },
    ""56c0f00a-7727-40e5-a3ce-cd506dddcde7"": {
      ""fileName"": ""AM_AWS_SETUP.CONF"",
      ""fileContent"": ""CAN1_BaudRate = 250""
    },
    ""ea8f8f05-80f5-4d97-af78-61a144b4048b"": {
      ""fileName"": ""AM_AWS_SETUP.CONF"",
      ""fileContent"": ""LDW_MinValue = 1\nLDWModeLevel = 1\nLDW_MaxValue = 1""
    },
    ""07ed36ee-717f-47ef-9f35-d509a37be485"": {
      ""fileName"": ""AM_AWS_SETUP.CONF"",
      ""fileContent"": ""Disable_System_off = true""
    }
  },
  ""featureFilesMap"": {
    ""c088e026-6cae-4a82-a643-5c27d31c1fc9"": [
      ""fab806b2-9523-43c6-aa2a-ffc445ca0c75""
    ],
    ""d9c59297-0ba1-47d6-b073-63fe3bc08c45"": [
      ""56c0f00a-7727-40e5-a3ce-cd506dddcde7""
    ],
    ""651c46e4-746a-4362-b084-48cfaa071b4a"": [
      ""ea8f8f05-80f5-4d97-af78-61a144b4048b""
    ],
    ""56e25269-2e5c-472d-b760-b849bb1427a6"": [
      ""07ed36ee-717f-47ef-9f35-d509a37be485""
    ]
  },
  ""certToolHistory"": [],
  ""errModel"": {
    ""errorCodesList"": [],
    ""logKey"": null,
    ""logTimeStamp"": null,
    ""isExistError"": false
  }
}";
            // Run through the same IsMandatory split as SelectedRegulation, this reply gives five
            // mandatory features and one optional one.
            systemConfiguration = Newtonsoft.Json.JsonConvert.DeserializeObject<SysConfigRegResponseModel>(json);
            return RequestStatus_e.OK;
        }

        /// <summary>
        /// Returns eight test types with new GUIDs on every call; seven of their names appear in
        /// InitTestChecks' list, while Me8Functional does not.
        /// </summary>
        public List<SystemTestTypeModel> FakeGetTestChecks()
        {
            var list = new List<SystemTestTypeModel>();
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "No Error is shown in the Eye Watch",
                Name = "NoErrorInEW"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "The unit is functional (The Eye Watch shows the 'stopped car' icon)",
                Name = "Me8Functional"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "The calibration values of the unit are valid. (X, Y and Distance from center)",
                Name = "CalibrationOk"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "Camera is properly attached to the windshield, without air bubbles and covered by the wipers",
                Name = "Me8ProperlySecured"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "Eye Watch display is attached in accessible place, correctly oriented and stable",
                Name = "EWIsVisible"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "System's components and wiring are properly connected and secured",
                Name = "ProperlySecured"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "The LED in the camera unit is constantly On and not blinking",
                Name = "LedOn"
            });
            list.Add(new SystemTestTypeModel
            {
                SystemTestTypeId = Guid.NewGuid(),
                Description = "A short test drive will be performed to verify that the Eye Watch displays the speed and the stopped car icon changes",
                Name = "TestDrive"
            });
            return list;
        }
    }
}
