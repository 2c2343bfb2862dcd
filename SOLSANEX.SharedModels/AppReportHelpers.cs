/*
 * View models for showing app report details as boxes. AppReportDetailsBoxesModel groups the boxes
 * of one report with its stage details, an optional company id and a free-form configuration
 * dictionary. Each AppReportDetailsBoxModel can carry a key/value table, a dynamic multi-column
 * table whose rows are keyed by integer, file download links, checkboxes and multiline text.
 * AppReportDetailsModel is a flat summary of one report whose Display attributes supply field
 * labels, and AppReportDetailsModelExt adds nested details and its own list of boxes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System;

namespace SOLSANEX.SharedModels {
    /// <summary>
    /// Holds only a string-keyed configuration dictionary whose values are typed as object, so
    /// readers must cast each value to the type they expect.
    /// </summary>
    public class AppReportStagesFilesResponse {
        public Dictionary<string, object> BfiConfigObj {
            get; set;
        }
    }

    public class AppReportDetailsBoxModel {
        /// <summary>
        /// Every collection starts empty rather than null, so callers can add entries straight
        /// away. The icon defaults to the Font Awesome tablet class and the CSS class to
        /// detail-card, and callers may overwrite both.
        /// </summary>
        public AppReportDetailsBoxModel() {
            TblRowsData = new Dictionary<string, string>();
            BoxHeaderIcon = "fa fa-tablet";
            MultilineTextDict = new Dictionary<string, string>();
            FileDownloadLinks = new List<FileDownloadLinkModel>();
            CheckBoxList = new List<CheckBoxModel>();
            DynamicTableHeaders = new List<string>();
            DynamicTableRowsData = new Dictionary<int, Dictionary<string, string>>();
            DynamicTableRowsLinks = new Dictionary<int, Dictionary<string, FileDownloadLinkModel>>();
            BoxCssClassName = "detail-card";
        }

        public string BoxCssClassName { get; set; }
        public string BoxHeader {
            get; set;
        }
        public string BoxHeaderIcon {
            get; set;
        }
        public bool IsDisplayTblRowNumbers {
            get; set;
        }
        public string TblHeader1 {
            get; set;
        }
        public string TblHeader2 {
            get; set;
        }
        /// <summary>
        /// Keys must be unique, so two rows with the same label cannot coexist. Dictionary does not
        /// promise to enumerate in insertion order, so row order is not guaranteed.
        /// </summary>
        public Dictionary<string, string> TblRowsData {
            get; set;
        }
        /// <summary>
        /// Computed, not stored: it is true only when DynamicTableRowsData is non-null and holds at
        /// least one row. For example, a box with three headers and an empty rows dictionary
        /// reports false, and DynamicTableRowsLinks plays no part in the check.
        /// </summary>
        public bool IsVisibleDynamicTable {
            get {
                return ((this.DynamicTableRowsData != null) && (this.DynamicTableRowsData.Count > 0));
            }
        }
        /// <summary>
        /// A plain flag that is false unless a caller sets it, independent of whether any headers
        /// exist.
        /// </summary>
        public bool IsVisibleTableHeaders { get; set; }

        /// <summary>
        /// Dynamic Table Headers
        /// </summary>
        public List<string> DynamicTableHeaders {
            get; set;
        }
        /// <summary>
        /// Dictionary(1-st rowValue, 2-nd cellValue)
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> DynamicTableRowsData {
            get; set;
        }
        /// <summary>
        /// Dictionary(1-st rowValue, 2-nd cellValue)
        /// </summary>
        public Dictionary<int, Dictionary<string, FileDownloadLinkModel>> DynamicTableRowsLinks {
            get; set;
        }

        public List<FileDownloadLinkModel> FileDownloadLinks {
            get; set;
        }
        public List<CheckBoxModel> CheckBoxList {
            get; set;
        }
        public Dictionary<string, string> MultilineTextDict {
            get; set;
        }
    }

    /// <summary>
    /// Collects everything shown for one report.
    /// </summary>
    public class AppReportDetailsBoxesModel {
        public Guid? CompanyId { get; set; }
        public List<AppReportDetailsBoxModel> AppReportDetails {
            get; set;
        }
        public List<AppReportStageDetailsModel> AppReportStage { get; set; }
        public Dictionary<string, object> BfiConfigObj { get; set; }

        /// <summary>
        /// Only AppReportDetails and BfiConfigObj are created here. AppReportStage and CompanyId
        /// start null, so callers must check AppReportStage or assign a list before adding stages.
        /// </summary>
        public AppReportDetailsBoxesModel() {
            AppReportDetails = new List<AppReportDetailsBoxModel>();
            BfiConfigObj = new Dictionary<string, object>();
        }
    }

    public class FileDownloadLinkModel {
        public string FileName {
            get; set;
        }
        public string FilePath {
            get; set;
        }
        /// <summary>
        /// Nullable, so a link may carry no creation date.
        /// </summary>
        public DateTime? CreateDate {
            get; set;
        }
    }
    public class CheckBoxModel {
        public string Text {
            get; set;
        }
        public bool IsChecked {
            get; set;
        }
    }
    /// <summary>
    /// Flat summary of one app report for display. ReportType and AppType are stored as enums and
    /// exposed as text through the Desc properties.
    /// </summary>
    public class AppReportDetailsModel {
        public ReportTypes ReportType { get; set; }
        /// <summary>
        /// Enum.ToString returns the member name. A value with no named member comes back as its
        /// number in text form, and no Display attribute or localisation is applied.
        /// </summary>
        public string ReportTypeDesc {
            get {
                return ReportType.ToString();
            }
        }

        public AppTypes AppType { get; set; }
        /// <summary>
        /// Follows the same rule as ReportTypeDesc, applied to AppType.
        /// </summary>
        public string AppTypeDesc {
            get {
                return AppType.ToString();
            }
        }

        public Guid Id {
            get; set;
        }
        public Guid AppReportId {
            get; set;
        }
        public Guid InstallationId {
            get; set;
        }
        [Display(Name = "User Name")]
        public string UserInfoUserName {
            get; set;
        }
        [Display(Name = "First Name")]
        public string UserInfoFirstName {
            get; set;
        }
        [Display(Name = "Last Name")]
        public string UserInfoLastName {
            get; set;
        }
        public Guid SiteCompanyId {
            get; set;
        }
        [Display(Name = "Company")]
        public string SiteCompanyCompanyName {
            get; set;
        }
        [Display(Name = "Country")]
        public string SiteCountryCountryName {
            get; set;
        }
        [Display(Name = "Site")]
        public string SiteSiteName {
            get; set;
        }
        [Display(Name = "Start Date")]
        public DateTime StartDateTime {
            get; set;
        }
        /// <summary>
        /// Nullable while StartDateTime is not, so a report can exist without an end time.
        /// </summary>
        [Display(Name = "End Date")]
        public DateTime? EndDateTime {
            get; set;
        }
        [Display(Name = "Product")]
        public string ProductName {
            get; set;
        }
        [Display(Name = "Catalog Num")]
        public string ProductCatalogNumber {
            get; set;
        }
        [Display(Name = "Product Model")]
        public string ProductModelName {
            get; set;
        }
        [Display(Name = "Product HW")]
        public string ProductProductHwName {
            get; set;
        }
        [Display(Name = "SN")]
        public string SerialNumber {
            get; set;
        }
        [Display(Name = "Board Rev")]
        public string BoardRevision {
            get; set;
        }
        [Display(Name = "EBox")]
        public bool EboxAttached {
            get; set;
        }
        [Display(Name = "Eyewatch")]
        public bool EyeWatchAttached {
            get; set;
        }
        [Display(Name = "Finish Status")]
        public string AppReportFinishStatusTypeName {
            get; set;
        }
        [Display(Name="SW Ver")]
        public string InstallationSoftwareVersionsName { get; set; }

        [Display(Name = "App Ver")]
        public string InstallationSoftwareAppVersionVersion { get; set; }

        [Display(Name = "App Type")]
        public string InstallationSoftwareAppVersionInstallationSoftwareAppTypeName { get; set; }
        /// <summary>
        /// Has no Display attribute, unlike its neighbours, so any label taken from attributes
        /// falls back to the property name.
        /// </summary>
        public string InstallationSoftwareAppVersionInstallationSoftwareAppTypeDescription { get; set; }

        [Display(Name = "Firmware")]
        public string FirmwareVersionFirmwareName {
            get; set;
        }
        [Display(Name = "Boot Manager")]
        public string BootManagerVersionBootManagerName {
            get; set;
        }
        [Display(Name = "Boot Loader")]
        public string BootLoaderVersionBootLoaderName {
            get; set;
        }

        [Display(Name = "Vehicle Model")]
        public string VehicleInfoModelName {
            get; set;
        }
        [Display(Name = "Vehicle Manufacturer")]
        public string VehicleInfoManufacturerManufacturerName {
            get; set;
        }
        [Display(Name = "License Plate Type")]
        public string LicensePlateTypeDescription {
            get; set;
        }
        [Display(Name = "License Plate")]
        public string LicensePlate {
            get; set;
        }
        [Display(Name = "Chassis")]
        public string ChassisNumber {
            get; set;
        }
        [Display(Name = "Fleet")]
        public string FleetName {
            get; set;
        }
        /// <summary>
        /// Three-state: null means no value was recorded, which is distinct from false.
        /// </summary>
        public bool? IsExitErr {
            get; set;
        }
        public string ErrMsg {
            get; set;
        }

        public DateTime? CreatedOn { get; set; }
    }

    /// <summary>
    /// Extends the flat summary with nested details such as fields, stages, computer, modem, system
    /// test results and camera module.
    /// </summary>
    public class AppReportDetailsModelExt : AppReportDetailsModel {

        [Display(Name = "Location")]
        public string LocationRawData { get; set; }
        [Display(Name = "FsFields")]
        public List<AppReportAppTypeFsFieldDetailsModel> AppReportAppTypeFsField { get; set; }
        [Display(Name = "Stages")]
        public List<AppReportStageDetailsModel> AppReportStage { get; set; }
        [Display(Name = "Computer")]
        public ComputerMacDetailsModel ComputerMac { get; set; }

        [Display(Name = "Tls Subject")]
        public string TlsSubject { get; set; }
        [Display(Name = "IoT Base Url")]
        public string BaseUrlIoT { get; set; }
        public ModemModel Modem { get; set; }

        public List<AppReportSystemTestResultModel> AppReportSystemTestResult { get; set; }
        public AppReportCameraModuleModel AppReportCameraModule { get; set; }
        public List<AppReportDetailsBoxModel> AppReportAppTypeDetails { get; set; }

        /// <summary>
        /// Only AppReportAppTypeDetails is created here. AppReportAppTypeFsField, AppReportStage,
        /// AppReportSystemTestResult and the nested objects start null.
        /// </summary>
        public AppReportDetailsModelExt() {
            AppReportAppTypeDetails = new List<AppReportDetailsBoxModel>();
        }
    }
}
