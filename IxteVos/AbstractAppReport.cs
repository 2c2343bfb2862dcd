/*
 * Keeps one installation-tool report model in memory, writes it as JSON to a file under the common
 * application data folder after most changes, and uploads it to a web service when the end time is
 * set. Derived classes choose the model type and the web request. The constructor fills in the
 * computer identity and the start time, and setting the start time writes the first file. Stages
 * are attached through OnStageEntry, and StageReport objects then save through this report.
 * Setting EndDateTime ends the cycle: an empty serial number deletes the file, otherwise the
 * report is saved, sent and, on success, removed or kept as .qa and .qacheck copies.
 */
using SOLSANEX.SharedModels;
using DataLayer;
using AlvoMex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace IxteVos
{
    /// <summary>
    /// Derived classes supply InitIReportModel and ReportDataRequest. The model they return is the
    /// object that is serialized to disk and sent.
    /// </summary>
    public abstract class AbstractAppReport
    {
        /// <summary>
        /// Fixed at construction; the .qa and .qacheck files are named by adding a suffix to this
        /// path.
        /// </summary>
        private string _reportPath;
        private List<StageReport> _stagesReport;
        /// <summary>
        /// When true, setting EndDateTime only stores the value and skips validation, the disk
        /// write and the send.
        /// </summary>
        public bool ReportAlreadySent { get; set; } = false;

        /// <summary>
        /// Called from the base constructor, before any derived constructor body runs, so an
        /// override cannot rely on its own instance fields. Each override shown only creates a new
        /// model.
        /// </summary>
        protected abstract BaseAppReportModel InitIReportModel();

        protected abstract DataRequest_e ReportDataRequest { get; }


        public AbstractAppReport(string reportName = null)
        {            
            // The model must exist before AppReport is attached to it and before StartDateTime is
            // set, because that setter writes through AppReportModel.AppReport.
            AppReportModel = InitIReportModel();
            _reportPath = GetReportPath(reportName);
            _stagesReport = new List<StageReport>();

            // Computer identity comes from the ComputerDetails singleton, whose first access runs
            // the WMI and network queries.
            var appReport = new AppReportModel
            {
                AppReportStage = new List<AppReportStageModel>(),
                AppReportAppTypeFsField = new List<AppReportAppTypeFsFieldModel>(),
                ComputerMac = new ComputerMacModel
                {
                    Mac = ComputerDetails.Instance.MacAddress,
                    Computer = new ComputerDetailsModel
                    {
                        Cpuid = ComputerDetails.Instance.CpuSn,
                        Hddid = ComputerDetails.Instance.HdSn,
                        Name = ComputerDetails.Instance.ComputerName,
                        OsName = ComputerDetails.Instance.OsVersion
                    }
                }
            };
            AppReportModel.AppReport = appReport;

            // Goes through the setter, so the first JSON file is written here, before any stage
            // exists.
            StartDateTime = DateTime.UtcNow;
        }

        public void SaveReportOnDisk()
        {
            // Serializes the whole model with Newtonsoft.Json and overwrites the file. Any failure
            // in serializing, creating the folder or writing is swallowed, so callers get no
            // signal when the disk copy is stale.
            try
            {
                var reportContent = JsonConvert.SerializeObject(AppReportModel);
                var dirPath = Path.GetDirectoryName(_reportPath);

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                File.WriteAllText(_reportPath, reportContent);
            }
            catch
            {
                // nothing
            }
        }

        #region Report Summery

        public string ReportPath { get => _reportPath; }

        public DateTime StartDateTime
        {
            get => AppReportModel.AppReport.StartDateTime;
            set
            {
                AppReportModel.AppReport.StartDateTime = value;
                SaveReportOnDisk();
            }
        }

        public Tuple<string, string> AppVersion
        {
            // Parts that were never set come back as null items, e.g. (null, null) before the
            // setter has run.
            get => new Tuple<string, string>(AppReportModel?.AppReport.InstallationSoftwareAppVersion?.InstallationSoftwareAppType?.Name, AppReportModel?.AppReport.InstallationSoftwareAppVersion?.Version);
            set
            {
                // Replaces both nested objects instead of editing them and, unlike the setters
                // below, does not save to disk; the change reaches the file with the next save.
                AppReportModel.AppReport.InstallationSoftwareAppVersion = new InstallationSoftwareAppVersionModel();
                AppReportModel.AppReport.InstallationSoftwareAppVersion.InstallationSoftwareAppType = new InstallationSoftwareAppTypeModel();
                AppReportModel.AppReport.InstallationSoftwareAppVersion.InstallationSoftwareAppType.Name = value.Item1;
                AppReportModel.AppReport.InstallationSoftwareAppVersion.Version = value.Item2;
            }
        }

        public Tuple<string, string> SoftwareVersion
        {
            get => new Tuple<string, string>(AppReportModel?.AppReport.InstallationSoftwareVersions?.InstallationSoftwareType?.SoftwareTypeName, AppReportModel?.AppReport.InstallationSoftwareVersions?.Name);
            set
            {
                // Same pattern as AppVersion: new nested objects on each set, and no disk save.
                AppReportModel.AppReport.InstallationSoftwareVersions = new InstallationSoftwareVersionsModel();
                AppReportModel.AppReport.InstallationSoftwareVersions.InstallationSoftwareType = new InstallationSoftwareTypeModel();
                AppReportModel.AppReport.InstallationSoftwareVersions.InstallationSoftwareType.SoftwareTypeName = value.Item1;
                AppReportModel.AppReport.InstallationSoftwareVersions.Name = value.Item2;
            }
        }

        public DateTime? EndDateTime
        {
            get => AppReportModel.AppReport.EndDateTime;
            set
            {
                // The value is stored even when the report was already sent.
                AppReportModel.AppReport.EndDateTime = value;
                if(this.ReportAlreadySent)
                    return;
                // A report without a usable serial number is dropped: the disk file is deleted and
                // nothing is sent.
                if (this.ValidateReport() == false)
                {
                    if (File.Exists(this._reportPath))
                        File.Delete(this._reportPath);
                }
                else
                {
                    // Saved first so the file holds the final end time. If the send fails, the
                    // file stays on disk, because cleanup happens only on success.
                    this.SaveReportOnDisk();
                    if (Report2Db(this.ReportDataRequest) == false)
                    {
                        // A failed send surfaces as a bare Exception from this property setter, so
                        // code that sets EndDateTime must be ready to catch it.
                        throw new Exception();
                    }
                }
            }
        }
        /// <summary>
        /// True only when SerialNumber contains at least one non-whitespace character; null, "" and
        /// "   " all fail.
        /// </summary>
        bool ValidateReport()
        {
            return !(string.IsNullOrEmpty(this.AppReportModel.AppReport.SerialNumber) ||
                    string.IsNullOrWhiteSpace(this.AppReportModel.AppReport.SerialNumber));
        }

        /// <summary>
        /// When true, a successful send leaves a .qa copy of the report and a .qacheck file that
        /// holds the returned id.
        /// </summary>
        public bool KeepReports { get; set; }

        #endregion Report Summery

        /// <summary>
        /// Set from the web service reply after a send; it is null if the reply does not parse as a
        /// Guid or the send failed.
        /// </summary>
        public Guid? AppReportId { get; private set; } = null;

        /// <summary>
        /// Returns false without sending when the login is no longer valid, and returns false when
        /// the reply status is not Success. The disk file is removed only on success.
        /// </summary>
        protected virtual bool Report2Db(DataRequest_e dataRequest)
        {
            bool isSuccessful;

            // The request is looked up in the shared dictionary by ReportDataRequest.
            WebServiceRequest request = WebServiceRequest.WebRequestsDict[this.ReportDataRequest];

            if (request.IsLoginStillValid() == true)
            {
                // General reports send only the inner AppReport object; every other request type
                // sends the whole model, including its tool-specific part.
                if (ReportDataRequest == DataRequest_e.SendGeneralReport)
                    request.SetParameters(AppReportModel.AppReport);
                else
                    request.SetParameters(AppReportModel);

                RequestStatus_e requestStatus = request.GetReply(out JToken guidStr);

                if (requestStatus is RequestStatus_e.Success)
                {
                    // Serializing a JSON string token adds surrounding double quotes, which are
                    // stripped here to leave the bare text that Guid.TryParse expects. The same
                    // text is written into the .qacheck file.
                    var stringReplaced = JsonConvert.SerializeObject(guidStr)?.Replace("\"", "");
                    if (Guid.TryParse(stringReplaced, out Guid guid))
                        AppReportId = guid;
                    else
                        AppReportId = null;
                    // Removal runs before the .qacheck write, so with KeepReports the folder ends
                    // up holding the .qa copy and the .qacheck file but no .icrep.
                    this.RemoveReportFromDisk();
                    if (KeepReports)
                    {
                        File.WriteAllText(_reportPath + ".qacheck", "\"" + stringReplaced + "\"");
                    }
                    isSuccessful = true;
                }
                else
                {
                    // The default of Guid? is null.
                    AppReportId = default;
                    isSuccessful = false;
                }
            }
            else
            {
                isSuccessful = false;
            }

            return isSuccessful;
        }

        /// <summary>
        /// With KeepReports, copies the report to a .qa file before deleting it. An existing .qa
        /// file is left untouched, so the first kept copy wins.
        /// </summary>
        void RemoveReportFromDisk()
        {
            if (KeepReports)
            {
                if (!File.Exists(_reportPath + ".qa"))
                    File.Copy(_reportPath, _reportPath + ".qa");
            }
            if (File.Exists(_reportPath))
            {
                File.Delete(_reportPath);
            }
        }

        #region AppReport (XML)

        /// <summary>
        /// Each setter in this region stores the value and rewrites the file at once, so the disk
        /// copy follows the in-memory model field by field.
        /// </summary>
        public Guid AppReportFinishStatusTypeId
        {
            get => AppReportModel.AppReport.AppReportFinishStatusTypeId;
            set
            {
                AppReportModel.AppReport.AppReportFinishStatusTypeId = value;
                SaveReportOnDisk();
            }
        }

        public Guid ProductId
        {
            get => AppReportModel.AppReport.ProductId;
            set
            {
                AppReportModel.AppReport.ProductId = value;
                SaveReportOnDisk();
            }
        }

        public Guid SiteId
        {
            get => AppReportModel.AppReport.SiteId;
            set
            {
                AppReportModel.AppReport.SiteId = value;
                SaveReportOnDisk();
            }
        }

        public Guid UserInfoId
        {
            get => AppReportModel.AppReport.UserInfoId;
            set
            {
                AppReportModel.AppReport.UserInfoId = value;
                SaveReportOnDisk();
            }
        }

        public Guid? VehicleInfoId
        {
            get => AppReportModel.AppReport.VehicleInfoId;
            set
            {
                AppReportModel.AppReport.VehicleInfoId = value;
                SaveReportOnDisk();
            }
        }

        public string MESTVersion
        {
            // Null until the setter has run; the setter replaces the firmware object with one that
            // holds only the name.
            get => AppReportModel.AppReport.FirmwareVersion?.FirmwareName;
            set
            {
                AppReportModel.AppReport.FirmwareVersion = new FirmwareVersionModel
                {
                    FirmwareName = value
                };
                SaveReportOnDisk();
            }
        }

        public string BootVersion
        {
            get => AppReportModel.AppReport.BootManagerVersion?.BootManagerName;
            set
            {
                // One value sets both the boot manager name and the boot loader name, while the
                // getter reads only the boot manager name.
                AppReportModel.AppReport.BootManagerVersion = new BootManagerVersionModel
                {
                    BootManagerName = value
                };
                AppReportModel.AppReport.BootLoaderVersion = new BootLoaderVersionModel
                {
                    BootLoaderName = value
                };
                SaveReportOnDisk();
            }
        }

        public string BoardRevision
        {
            get => AppReportModel.AppReport.BoardRevision;
            set
            {
                AppReportModel.AppReport.BoardRevision = value;
                SaveReportOnDisk();
            }
        }

        public string SerialNumber
        {
            get => AppReportModel.AppReport.SerialNumber;
            set
            {
                AppReportModel.AppReport.SerialNumber = value;
                SaveReportOnDisk();
            }
        }

        public string CatalogNumber
        {
            get => AppReportModel.AppReport.CatalogNumber;
            set
            {
                AppReportModel.AppReport.CatalogNumber = value;
                SaveReportOnDisk();
            }
        }

        #endregion AppReport (XML)

        public void OnStageEntry(StageReport stageReport)
        {
            // The back-reference must be set before the stage saves anything, since StageReport
            // reaches SaveReportOnDisk through it.
            stageReport.AppReport = this;
            _stagesReport.Add(stageReport);
            
            // The stage's own model object is added, so later edits made through the StageReport
            // appear in the next serialization of this report.
            AppReportModel.AppReport.AppReportStage.Add(stageReport.StageReportModel);

            SaveReportOnDisk();
        }

        /// <summary>
        /// Only saves; every derived class overrides this and calls it.
        /// </summary>
        public virtual void OnStageLeave(StageReport report)
        {
            SaveReportOnDisk();
        }

        /// <summary>
        /// Path is
        /// CommonApplicationData\Pelritec\InstallationCenter\reports\&lt;name&gt;\yyyyMMdd_HHmmss.icrep
        /// in UTC, e.g. 20240105_093007.icrep; two reports of the same name created in the same
        /// second share one file.
        /// </summary>
        private string GetReportPath(string reportName = null)
        {
            // Without a name, the runtime type name is used, so a WizardAppReport, for example,
            // writes under a WizardAppReport folder.
            reportName = reportName == null ? GetType().Name : reportName;
            string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var path = userProfilePath + @"\Pelritec\InstallationCenter\reports\" + reportName + @"\" + DateTime.UtcNow.Year.ToString("D4") + DateTime.UtcNow.Month.ToString("D2") + DateTime.UtcNow.Day.ToString("D2") + "_" + DateTime.UtcNow.Hour.ToString("D2") + DateTime.UtcNow.Minute.ToString("D2") + DateTime.UtcNow.Second.ToString("D2") + ".icrep";
            return path;
        }

        /// <summary>
        /// Set in the constructor from InitIReportModel; the protected setter lets derived classes
        /// replace it.
        /// </summary>
        public BaseAppReportModel AppReportModel { get; protected set; }
    }
}
