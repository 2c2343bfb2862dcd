/*
 * Builds a certificate model for a full-system shield report from the report plus two lookup
 * tables keyed by app report id: one of per-unit app reports and one of per-unit profiles.
 * GetSystemValidationCertModel copies the system id and finish status, builds the summary, turns
 * each detected unit into a CertUnitModel (the master into MasterUnit, the others into SideUnits
 * keyed by serial number), then fills the recipients. The summary is built first because the
 * master unit copies its display-type fields from it. Building the summary also rewrites null unit
 * AppReportIds to Guid.Empty on the input objects. The other classes here are the output shapes
 * and the placeholder keys of the certificate HTML template.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// The caller sets AppReportShieldFullSystem and fills both dictionaries before calling
    /// GetSystemValidationCertModel; the methods here only read the dictionaries and never add to
    /// them.
    /// </summary>
    public class AppReportShieldFullSystemCertModel
    {
        public AppReportShieldFullSystemCertModel()
        {
            DetectedUnitsAppReports = new Dictionary<Guid, AppReportModelExt>();
            DetectedUnitsProfiles = new Dictionary<Guid, AppReportProfileSpViewModel>();
        }

        public AppReportShieldFullSystemModel? AppReportShieldFullSystem { get; set; }

        public Dictionary<Guid, AppReportModelExt> DetectedUnitsAppReports { get; set; }

        public Dictionary<Guid, AppReportProfileSpViewModel> DetectedUnitsProfiles { get; set; }
        /// <summary>
        /// When AppReportShieldFullSystem is null this returns a model with no summary, master unit
        /// or recipients and an empty SideUnits.
        /// </summary>
        public SystemValidationCertModel GetSystemValidationCertModel()
        {
            var svcm = new SystemValidationCertModel()
            {
            };
            if(AppReportShieldFullSystem != null)
            {
                svcm.AppReportShieldFullSystemId = AppReportShieldFullSystem.AppReportShieldFullSystemId;
                svcm.FinishStatus = AppReportShieldFullSystem.AppReport.AppReportFinishStatusTypeName;

                svcm.Summary = GetSummaryModel();

                foreach (var item in AppReportShieldFullSystem.AppReportShieldFullSystemDetectedUnit)
                {
                    var certUnitModel = GetCertUnitModel(item);
                    // If more than one unit is flagged as master, the last one processed ends up
                    // in MasterUnit.
                    if (item.IsMaster)
                    {
                        svcm.MasterUnit = certUnitModel;
                        // The master's display type comes from the summary and overrides the value
                        // its own app report supplied in GetCertUnitModel.
                        svcm.MasterUnit.SystemDisplayTypeName = svcm.Summary.SystemDisplayTypeName;
                        svcm.MasterUnit.SystemDisplayTypeDescription = svcm.Summary.SystemDisplayTypeDescription;
                    }
                    else
                    {
                        // Side units are keyed by serial number, so of two side units with the
                        // same serial only the later one remains.
                        svcm.SideUnits[certUnitModel.SerialNumber] = certUnitModel;
                    }
                }
                svcm.Recipients = GetCertRecipientsModel();
            }
            return svcm;
        }

        /// <summary>
        /// Maps one detected unit to a CertUnitModel: identity only when it has no app report,
        /// otherwise app report data, converted field values, stage files and, when a profile
        /// exists, profile data.
        /// </summary>
        private CertUnitModel GetCertUnitModel(AppReportShieldFullSystemDetectedUnitModel detectedUnit)
        {
            AppReportModelExt appReport;
            CertUnitModel certUnitModel;
            // Null and Guid.Empty both mean the unit has no app report; such a unit gets only
            // IsMaster and SerialNumber, with no fields, files or profile data.
            if (detectedUnit.AppReportId == null || detectedUnit.AppReportId == Guid.Empty)
            {
                return new CertUnitModel()
                {
                    IsMaster = detectedUnit.IsMaster,
                    SerialNumber = detectedUnit.SerialNumber
                };
            }
            // Precondition: DetectedUnitsAppReports must hold an entry for every non-empty
            // AppReportId, because the dictionary indexer throws KeyNotFoundException for a
            // missing key.
            appReport = DetectedUnitsAppReports[(Guid)detectedUnit.AppReportId];
            // UserFullName joins first and last name with a space, so a missing UserInfo yields a
            // single space rather than null.
            certUnitModel = new CertUnitModel()
            {
                IsMaster = detectedUnit.IsMaster,
                AppReportId = appReport.AppReportId,
                InstallationKey = appReport.InstallationKey,
                SerialNumber = appReport.SerialNumber,
                FirmwareVersion = appReport.FirmwareVersion?.FirmwareName,
                CatalogNumber = appReport.CatalogNumber,
                ProductName = appReport.Product?.Name,
                SystemDisplayTypeName = appReport.SystemDisplayType?.Name,
                SystemDisplayTypeDescription = appReport.SystemDisplayType?.Description,
                ChassisNumber = appReport.ChassisNumber,
                LicensePlate = appReport.LicensePlate,
                VehicleMileageKm = appReport.VehicleMileageKm,
                VehicleTypeDisplayName = appReport.VehicleType?.DisplayName,
                VehicleTypeCategName = appReport.VehicleType?.VehicleTypeCateg?.Name,
                VehicleTypeSubCategName = appReport.VehicleType?.VehicleTypeSubCateg?.Name,
                VehicleModelName = appReport.VehicleInfo?.ModelName,
                VehicleManufacturerName = appReport.VehicleInfo?.Manufacturer?.ManufacturerName,
                VehicleProductionYearBegin = appReport.VehicleInfo?.ProductionYearBegin,
                VehicleProductionYearEnd = appReport.VehicleInfo?.ProductionYearEnd,
                AppTypeName = appReport.InstallationSoftwareAppVersion?.InstallationSoftwareAppType?.Name,
                AppVersion = appReport.InstallationSoftwareAppVersion?.Version,
                StartDateTime = appReport.StartDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                Username = appReport.UserInfo?.UserName,
                UserCompany = appReport.UserInfo?.CompanyName,
                UserFullName = appReport.UserInfo?.FirstName + " " + appReport.UserInfo?.LastName,               
            };

            if (detectedUnit.AppReportShieldFullSystemDetectedUnitField != null)
            {
                foreach (var field in detectedUnit.AppReportShieldFullSystemDetectedUnitField)
                {
                    if (detectedUnit.IsMaster && field.FfsMapKeyName.Equals("horizonFull") || field.FfsMapKeyName.Equals("yawFull"))
                    {
                        //FFS_horizonFull
                        float dgr;
                        if (!string.IsNullOrEmpty(field.FieldValue) && float.TryParse(field.FieldValue, out dgr))
                        {
                            // A parsed value is divided by 4 and truncated toward zero: 10 gives
                            // 2.5 and is stored as "2", -10 gives -2.5 and is stored as "-2".
                            // Empty or unparsable values stay as they were.
                            float fl = dgr / 4.0f;
                            int wl = (int)fl;
                            // The converted value is written back into the input field object, not
                            // only into the certificate copy.
                            field.FieldValue = wl.ToString();
                        }
                    }
                    else
                    {
                        if (field.FfsMapKeyName.Equals("rollAngle") && !string.IsNullOrEmpty(field.FieldValue))
                        {
                            //FFS_rollAngle
                            double val;
                            if (double.TryParse(field.FieldValue, out val))
                            {
                                //convert to degrees
                                val *= 57.295779513082320876798154814105;
                                // Example: 0.5 becomes about 28.6479 and is stored as "28.65"; the
                                // "0.##" format drops trailing zeros, so 0 is stored as "0".
                                field.FieldValue = val.ToString("0.##");
                            }
                        }
                    }

                    // Every field is stored under its key name, converted or not; a repeated key
                    // keeps the last value.
                    certUnitModel.DetectedUnitsFfsFieldsDict[field.FfsMapKeyName] = field.FieldValue;
                }
            }

            if (detectedUnit.AppReportShieldFullSystemDetectedUnitFile != null)
            {
                foreach (var file in detectedUnit.AppReportShieldFullSystemDetectedUnitFile)
                {
                    // Files are keyed by their name with the parenthesized index removed, so "x
                    // (1).pdf" and "x (2).pdf" both become "x .pdf" and only the later file is
                    // kept.
                    certUnitModel.DetectedUnitsStageFileDict[file.AppReportStageFileNameNoIndex] = file;
                }
            }

            // AppReportId cannot be null here because the early return above handled that case.
            if (DetectedUnitsProfiles.ContainsKey((Guid)detectedUnit.AppReportId))
            {
                var prf = DetectedUnitsProfiles[(Guid)detectedUnit.AppReportId];
                certUnitModel.ShieldProfileUnitId = prf.ShieldProfileUnitId;
                certUnitModel.ProjectName = prf.ProjectName;
                certUnitModel.ProfileName = prf.ProfileName;
                certUnitModel.Position = prf.Position;
                certUnitModel.IsDrivingSideRight = prf.IsDrivingSideRight;

                // Only for the master unit whose app type name is exactly "WHCloneTool" do the
                // vehicle model, manufacturer and production years come from the profile instead
                // of the app report.
                if (certUnitModel.IsMaster && "WHCloneTool".Equals(certUnitModel.AppTypeName))
                {
                    certUnitModel.VehicleModelName = prf.VehicleModelName;
                    certUnitModel.VehicleManufacturerName = prf.VehicleManufacturerName;
                    certUnitModel.VehicleProductionYearBegin = prf.VehicleProductionYearBegin;
                    certUnitModel.VehicleProductionYearEnd = prf.VehicleProductionYearEnd;
                }
            }

            return certUnitModel;
        }

        /// <summary>
        /// Runs only when AppReportShieldFullSystem is set; it collects the side display count,
        /// display type, detected positions and one string map per detected unit keyed by serial
        /// number.
        /// </summary>
        private CertSummaryModel GetSummaryModel()
        {
            var summary = new CertSummaryModel();
            summary.NumberOfSideDisplays = AppReportShieldFullSystem.NumberOfSideDisplays;
            summary.SystemDisplayTypeName = AppReportShieldFullSystem.AppReport?.SystemDisplayTypeDescription;
            summary.SystemDisplayTypeDescription = AppReportShieldFullSystem.AppReport?.SystemDisplayTypeDescription;
         
            if (AppReportShieldFullSystem.AppReportShieldFullSystemDetectedPosition != null)
            {
                // Positions are copied in collection order, and duplicates are kept.
                summary.DetectedPositions = AppReportShieldFullSystem.AppReportShieldFullSystemDetectedPosition.Select(x => x.Position).ToList();
            }

            if (AppReportShieldFullSystem.AppReportShieldFullSystemDetectedUnit != null)
            {
                foreach (var item in AppReportShieldFullSystem.AppReportShieldFullSystemDetectedUnit)
                {
                    //master might not have app report. HU device
                    if (item.AppReportId == null)
                    {
                        // Writing Guid.Empty back lets the Guid casts below run; it changes the
                        // input unit object itself, and GetCertUnitModel later treats Empty the
                        // same as null.
                        item.AppReportId = Guid.Empty;
                    }
                    AppReportProfileSpViewModel? prf = null;
                    if (DetectedUnitsProfiles.ContainsKey((Guid)item.AppReportId))
                    {
                        prf = DetectedUnitsProfiles[(Guid)item.AppReportId];
                    }
                    string position = GetUnitPosition(item, prf);

                    // The inner keys SerialNumber, StartDateTime and Position match the row
                    // placeholders in KeyNamesSVToolCertTemplate.Summary; a repeated serial number
                    // replaces the earlier unit's map.
                    summary.DetectedUnits[item.SerialNumber] = new Dictionary<string, string>();
                    summary.DetectedUnits[item.SerialNumber]["SerialNumber"] = item.SerialNumber;
                    summary.DetectedUnits[item.SerialNumber]["AppReportId"] = item.AppReportId.ToString();
                    // A null InstallationKey becomes an empty string, because ToString on an empty
                    // Nullable returns "".
                    summary.DetectedUnits[item.SerialNumber]["InstallationKey"] = item.InstallationKey.ToString();
                    summary.DetectedUnits[item.SerialNumber]["Position"] = position;
                    // StartDateTime is added only when the unit's app report was supplied, so
                    // units without one have no such key.
                    if (DetectedUnitsAppReports.ContainsKey((Guid)item.AppReportId)) {
                        summary.DetectedUnits[item.SerialNumber]["StartDateTime"] = DetectedUnitsAppReports[(Guid)item.AppReportId].StartDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
            }

            return summary;
        }

        /// <summary>
        /// A master unit always gets the Master enum name; any other unit takes the profile's
        /// Position, or null when it has no profile.
        /// </summary>
        private string GetUnitPosition(AppReportShieldFullSystemDetectedUnitModel item, AppReportProfileSpViewModel? prf)
        {
            string? position = null;
            if (item.IsMaster)
            {
                position = ShieldUnitPositions.Master.ToString();
            }
            else if(prf != null)
            {
                position = prf.Position;
            }
            return position;
        }

        /// <summary>
        /// InstallerEmail is taken from the creator's UserName; when the recipient collection is
        /// null, RecipientsEmails becomes null and replaces the empty list set by the constructor.
        /// </summary>
        public CertRecipientsModel GetCertRecipientsModel()
        {
            var recipients = new CertRecipientsModel();
            if (AppReportShieldFullSystem != null)
            {
                recipients.InstallerEmail = AppReportShieldFullSystem.CreatedByNavigation?.UserName;
                recipients.RecipientsEmails = AppReportShieldFullSystem.AppReportShieldFullSystemRecipient?.Select(x=>x.Email).ToList();
            }
            return recipients;
        }
    }

    public class SystemValidationCertModel
    {
        public SystemValidationCertModel()
        {
            SideUnits = new Dictionary<string, CertUnitModel>();
        }
        public Guid AppReportShieldFullSystemId { get; set; }
        public string? FinishStatus { get; set; }

        public bool IsValidFinishStatus
        {
            // True only when FinishStatus is exactly "FINISHED"; the comparison is ordinal and
            // case-sensitive.
            get => !string.IsNullOrEmpty(FinishStatus) && FinishStatus!.Equals("FINISHED");
        }

        public CertSummaryModel? Summary { get; set; }
        public CertUnitModel? MasterUnit { get; set; }
        public Dictionary<string, CertUnitModel> SideUnits { get; set; }
        public CertRecipientsModel? Recipients { get; set; }
    }


    public class CertSummaryModel
    {
        public CertSummaryModel()
        {
            DetectedPositions= new List<string>();
            DetectedUnits= new Dictionary<string, Dictionary<string, string>>();
        }
        public int? NumberOfSideDisplays { get; set; }
        public string? SystemDisplayTypeName { get; set; }
        public string? SystemDisplayTypeDescription { get; set; }
        /// <summary>
        /// Outer key is the unit serial number; the inner maps hold the per-unit columns written by
        /// GetSummaryModel.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DetectedUnits { get; set; }
        public List<string> DetectedPositions { get; set; }
    }

    public class CertUnitModel
    {
        public CertUnitModel()
        {
            DetectedUnitsFfsFieldsDict= new Dictionary<string, string>();
            DetectedUnitsStageFileDict = new Dictionary<string, AppReportShieldFullSystemDetectedUnitFileModel>();
        }
        public bool IsMaster { get; set; }
        public Guid AppReportId { get; set; }

        public Guid? InstallationKey { get; set; }
        public string? SerialNumber { get; set; }
        public string? FirmwareVersion { get; set; }
        public string? CatalogNumber { get; set; }
        public string? ProductName { get; set; }
        public string? SystemDisplayTypeName { get; set; }
        public string? SystemDisplayTypeDescription { get; set; }
        public string? ChassisNumber { get; set; }
        public string? LicensePlate { get; set; }
        public double? VehicleMileageKm { get; set; }
        public string? VehicleTypeDisplayName { get; set; }
        public string? VehicleTypeCategName { get; set; }
        public string? VehicleTypeSubCategName { get; set; }
        public string? VehicleModelName { get; set; }
        public string? VehicleManufacturerName { get; set; }
        public short? VehicleProductionYearBegin { get; set; }
        public short? VehicleProductionYearEnd { get; set; }

        public string? VehicleProductionYears
        {
            get
            {
                // Examples: begin 2015 and end 2020 give "2015 - 2020", begin 2015 with no end
                // gives "2015", and no begin gives "" even when an end is set.
                var years = VehicleProductionYearBegin == null ? string.Empty : VehicleProductionYearBegin.ToString();
                if (!string.IsNullOrEmpty(years))
                {
                    if (VehicleProductionYearEnd != null)
                    {
                        years = $"{years} - {VehicleProductionYearEnd}";
                    }
                }
                return years;
            }
        }

        public string? VehicleModelDesc
        {
            get
            {
                // Joins manufacturer, model and years with single spaces; null parts are
                // concatenated as empty text.
                var years = VehicleManufacturerName + " " + VehicleModelName + " " + VehicleProductionYears;
                return string.IsNullOrEmpty(years) ? null : years;
            }
        }

        public Guid? ShieldProfileUnitId { get; set; }
        public string? ProjectName { get; set; }
        public string? ProfileName { get; set; }
        public string? Position { get; set; }
        public string? DrivingSide
        {
            get
            {
                // Only false maps to "Left"; true maps to "Right".
                return IsDrivingSideRight == false ? "Left" : "Right";
            }
        }
        public bool IsDrivingSideRight { get; set; }

        public string? ProfileDesc
        {
            get
            {
                if(!string.IsNullOrEmpty(ProjectName))
                {
                    // The result contains raw HTML (a line break and a non-breaking space), which
                    // appears as literal text if the output is HTML-encoded.
                    return "Project: " + ProjectName + " <br /> Profile: &nbsp;" + ProfileName;
                }
                return VehicleManufacturerName + " " + VehicleModelName;
            }
        }

        public string? StartDateTime { get; set; }
        public string? Username { get; set; }
        public string? UserFullName { get; set; }
        public string? UserCompany { get; set; }
        public string? AppTypeName { get; set; }
        public string? AppVersion { get; set; }

        public string? ISA_countryCode_Country { get; set; }
        public int? ISA_countryCode_Value
        {
            get
            {
                // Reads the "ISA_countryCode" field: "36" gives 36, while an empty, missing or
                // non-numeric value gives null.
                string? countryCdValue = GetFieldValue("ISA_countryCode");
                if (!string.IsNullOrEmpty(countryCdValue))
                {
                    int iCountryCodeDDS = -1;
                    if (int.TryParse(countryCdValue, out iCountryCodeDDS))
                    {
                        return iCountryCodeDDS;
                    }
                }
                return null;
            }
        }

        public Dictionary<string, string> DetectedUnitsFfsFieldsDict { get; set; }

        private string? GetFieldValue(string fieldName)
        {
            if (!DetectedUnitsFfsFieldsDict.ContainsKey(fieldName))
            {
                // A missing key yields string.Empty rather than null, which callers treat the same
                // as an empty value.
                return string.Empty;
            }
            return DetectedUnitsFfsFieldsDict[fieldName];
        }

        public Dictionary<string, AppReportShieldFullSystemDetectedUnitFileModel> DetectedUnitsStageFileDict { get; set; }

        /// <summary>
        /// Detected units stage file dictionary
        /// </summary>
        /// <param name="fileName">
        /// FileName or FileNameNoIndex of file on AppReportStageFile
        /// </param>
        public string? GetFileUrl(string fileName)
        {
            // Returns the matching file's AppReportStageFileId as text, or string.Empty when there
            // is no entry; keys are the index-stripped names stored by GetCertUnitModel.
            if (DetectedUnitsStageFileDict.ContainsKey(fileName))
            {
                return DetectedUnitsStageFileDict[fileName].AppReportStageFileId.ToString();
            }
            return string.Empty;
        }
    }

    public class CertRecipientsModel
    {
        public CertRecipientsModel()
        {
            RecipientsEmails = new List<string>();
        }
        public List<string>? RecipientsEmails { get; set; }
        public string? InstallerEmail { get; set; }
    }

    /// <summary>
    /// Tokens enclosed in ### for the certificate HTML template; the row template contains the
    /// three row tokens defined beside it.
    /// </summary>
    public static class KeyNamesSVToolCertTemplate
    {
        public static string BASE_URL = "###BaseURL###";
        public static string PLACE_HOLDER_SUMMARY = "###PLACE_HOLDER_SUMMARY###";
        public static string PLACE_HOLDER_MASTER_UNIT = "###PLACE_HOLDER_MASTER_UNIT###";
        public static string PLACE_HOLDER_SIDE_UNITS = "###PLACE_HOLDER_SIDE_UNITS###";
        public static class Summary
        {            
            public static string TBL_UNITS_ROWS = "###TBL_UNITS_ROWS###";
            public static string TBL_UNITS_ROW_SN = "###SerialNumber###";
            public static string TBL_UNITS_ROW_DATE = "###StartDateTime###";
            public static string TBL_UNITS_ROW_POS = "###Position###";
            public static string TBL_UNITS_ROW_TEMPLATE = "<tr>\r\n                <td>###Position###</td>\r\n                <td>###SerialNumber###</td>\r\n                <td>###StartDateTime###</td>\r\n            </tr>";
        }
    }
}
