/*
 * Defines the core app report record that the tool-specific report models wrap through
 * BaseAppReportModel. AppReportModel holds the report's identifiers, software and firmware
 * versions, vehicle, device, site and status data, with length and pattern validation on its
 * free-text fields. AppReportModelExt attaches the user, vehicle, display type and product
 * objects.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels {
    public class BaseAppReportModel {
        public AppReportModel AppReport { get; set; }
    }

    /// <summary>
    /// AppReport BL model
    /// </summary>
    public class AppReportModel {
        public Guid AppReportId { get; set; }
        public InstallationSoftwareVersionsModel InstallationSoftwareVersions { get; set; }
        public InstallationSoftwareAppVersionModel InstallationSoftwareAppVersion { get; set; }
        public Guid? FleetId { get; set; }
        public Guid? VehicleInfoId { get; set; }

        /// <summary>
        /// The range includes both ends, and a null mileage passes because Range validation skips
        /// null values.
        /// </summary>
        [Range(0, 10000000)]
        public double? VehicleMileageKm { get; set; }

        [MaxLength(16)]
        [AlphaNumericSpaceDotDashRegx]
        public string LicensePlate { get; set; }
        public Guid? LicensePlateTypeId { get; set; }

        [MaxLength(50)]
        [AlphaNumericRegx]
        public string ChassisNumber { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is Guid.Empty rather than null. The same holds for the
        /// other plain Guid ids here.
        /// </summary>
        public Guid ProductId { get; set; }
        public FirmwareVersionModel FirmwareVersion { get; set; }
        public BootManagerVersionModel BootManagerVersion { get; set; }
        public BootLoaderVersionModel BootLoaderVersion { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public Guid UserInfoId { get; set; }
        public Guid SiteId { get; set; }

        /// <summary>
        /// The only required field in this class. Required also rejects empty and whitespace-only
        /// strings by default, while the other attributes here let null through.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; }

        [MaxLength(50)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string BoardRevision { get; set; }
        public bool EboxAttached { get; set; }
        public bool EyeWatchAttached { get; set; }
        public ComputerMacModel ComputerMac { get; set; }

        [MaxLength(500)]
        [PlainText]
        public string LocationRawData { get; set; }
        public Guid AppReportFinishStatusTypeId { get; set; }
        public string AppReportFinishStatusTypeName { get; set; }

        [MaxLength(200)]
        [PlainText]
        public string TlsSubject { get; set; }

        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string BaseUrlIoT { get; set; }
        public ModemModel Modem { get; set; }
        public Guid? VehicleTypeId { get; set; }
        public VehicleTypeModel VehicleType { get; set; }

        [MaxLength(50)]
        [AlphaNumericRegx]
        public string CatalogNumber { get; set; }
        public Guid? SystemDisplayTypeId { get; set; }
        public string SystemDisplayTypeName { get; set; }
        public string SystemDisplayTypeDescription { get; set; }
        public Guid? InstallationKey { get; set; }
        /// <summary>
        /// Three-state: null means not recorded, distinct from false.
        /// </summary>
        public bool? IsExitErr { get; set; }

        [MaxLength(2000)]
        [PlainText]
        public string ErrMsg { get; set; }

        /// <summary>
        /// None of these lists is initialised, so each may be null when not supplied.
        /// </summary>
        public List<AppReportAppTypeFsFieldModel> AppReportAppTypeFsField { get; set; }
        public List<AppReportStageModel> AppReportStage { get; set; }

        public List<AppReportSystemTestResultModel> AppReportSystemTestResult { get; set; }
        public SiteModel Site { get; set; }
        public AppReportCameraModuleModel AppReportCameraModule { get; set; }

        /// <summary>
        /// Walks the optional app version down to its app type name with null-conditional access,
        /// so a missing version, type or name all yield null. Null or empty becomes UNKNOWN; for
        /// example, a report with InstallationSoftwareAppVersion unset returns UNKNOWN. A
        /// whitespace-only name is returned unchanged.
        /// </summary>
        public string GetAppTypeName() {
            string res = InstallationSoftwareAppVersion?.InstallationSoftwareAppType?.Name;
            if (string.IsNullOrEmpty(res)) { res = "UNKNOWN"; }
            return res;
        }
    }

    public class AppReportModelExt : AppReportModel {
        public UserInfoModel UserInfo { get; set; }
        public VehicleInfoModel VehicleInfo { get; set; }
        public SystemDisplayTypeModel SystemDisplayType { get; set; }
        public ProductModel Product { get; set; }
    }
}
