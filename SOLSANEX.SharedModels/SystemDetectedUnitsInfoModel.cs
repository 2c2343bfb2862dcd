/*
 * Data shapes for detected units. A request names a master serial number, an optional master
 * installation key and a string-to-Guid unit map, and a response maps string keys to per-unit
 * detail records. Each unit record carries report, product, installer, vehicle and profile data,
 * plus dictionaries of report field and report file rows that start empty. Separate row classes
 * describe a report profile, a report field value and a report stage file, and a last class holds
 * one nullable report id. The unit and profile records build their vehicle year and description
 * text by the same rules.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.SharedModels;

namespace SOLSANEX.SharedModels
{
    public class SystemDetectedUnitsInfoReqModel
    {
        [Required]
        public string MasterSerialNumber { get; set; }
        public Guid MasterInstallationKey { get; set; }
        /// <summary>
        /// True while MasterInstallationKey holds Guid.Empty, the default of a Guid that was never
        /// set.
        /// </summary>
        public bool IsEmptyMasterInstallationKey
        {
            get
            {
                return MasterInstallationKey == Guid.Empty;
            }
        }
        /// <summary>
        /// Has no initializer, so it stays null unless assigned.
        /// </summary>
        public Dictionary<string, Guid> Units { get; set; }
    }
    public class SystemDetectedUnitsInfoResModel
    {
        /// <summary>
        /// Starts Units empty, so entries can be added without a null check.
        /// </summary>
        public SystemDetectedUnitsInfoResModel()
        {
            Units = new Dictionary<string, SystemDetectedUnitInfoModel>();
        }

        public Dictionary<string, SystemDetectedUnitInfoModel> Units { get; set; }
    }

    public class SystemDetectedUnitInfoModel
    {
        /// <summary>
        /// Both dictionaries start empty, so a unit with no report fields or files still exposes
        /// empty maps, not null.
        /// </summary>
        public SystemDetectedUnitInfoModel()
        {
            AppReportFfsFieldsDict = new Dictionary<string, AppReportFieldSpViewModel>();
            AppReportFfsFilesDict = new Dictionary<string, AppReportFileSpViewModel>();
        }
        public bool IsMaster { get; set; }
        
        public Guid AppReportId { get; set; }

        public Guid? InstallationKey { get; set; }

        public string SerialNumber { get; set; }

        public DateTime StartDateTime { get; set; }

        public string ProductName { get; set; }
        public string ProductCatalogNumber { get; set; }
        public string FwVersion { get; set; }
        public string AppTypeName { get; set; }
        public string AppVersion { get; set; }

        public string InstallerCompanyName { get; set; }

        public string VehicleModelName { get; set; }
        public string VehicleManufacturerName { get; set; }
        public Int16? VehicleProductionYearBegin { get; set; }
        public Int16? VehicleProductionYearEnd { get; set; }
        public string VehicleProductionYears {
            get
                {
                    // Gives empty text when the begin year is null, the begin year alone when the
                    // end is null, and otherwise "begin - end". For example, 2015 and 2019 give
                    // "2015 - 2019", and 2015 with no end gives "2015". An end year without a
                    // begin year is ignored.
                    string vehicleProductionYears = VehicleProductionYearBegin == null ? string.Empty : VehicleProductionYearBegin.ToString();
                    if (!string.IsNullOrEmpty(vehicleProductionYears))
                        if (VehicleProductionYearEnd != null)
                            vehicleProductionYears = string.Format("{0} - {1}", vehicleProductionYears, VehicleProductionYearEnd);
                    return vehicleProductionYears;
                }
        }
        public string VehicleModelDesc
        {
            get
            {
                // Joins the parts with single spaces, and a null part becomes empty text. For
                // example, a model "X" with no manufacturer and no years gives " X ".
                return VehicleManufacturerName + " " + VehicleModelName + " " + VehicleProductionYears;
            }
        }

        public Guid? ShieldProfileUnitId { get; set; }
        public string ProjectName { get; set; }
        public string ProfileName { get; set; }
        public string Position { get; set; }
        public bool IsDrivingSideRight { get; set; }


        
        public Dictionary<string, AppReportFieldSpViewModel> AppReportFfsFieldsDict { get; set; }
        

        
        public Dictionary<string, AppReportFileSpViewModel> AppReportFfsFilesDict { get; set; }
        
    }


    /// <summary>
    /// Profile row for one report, with app type, finish status, sort id, unit identity, profile
    /// settings and the same vehicle fields as the unit record. Unlike the field and file rows,
    /// InstallationKey here is a string, and ShieldProfileUnitId is not nullable.
    /// </summary>
    public class AppReportProfileSpViewModel
    {
        public string AppType { get; set; }
        public string FinishStatus { get; set; }
        public Int32 SortId { get; set; }

        public Guid AppReportId { get; set; }

        public string InstallationKey { get; set; }

        public string SerialNumber { get; set; }

        public DateTime StartDateTime { get; set; }


        public Guid ShieldProfileUnitId { get; set; }
        
        public bool IsMaster { get; set; }
        public string ProjectName { get; set; }
        public string ProfileType { get; set; }
        public string ProfileName { get; set; }
        public string Position { get; set; }
        public string Sensitivity { get; set; }
        public bool IsDrivingSideRight { get; set; }

        public string VehicleModelName { get; set; }
        public string VehicleManufacturerName { get; set; }
        public Int16? VehicleProductionYearBegin { get; set; }
        public Int16? VehicleProductionYearEnd { get; set; }
        public string VehicleProductionYears
        {
            get
            {
                // Uses the same rule as the unit record: begin alone, "begin - end", or empty when
                // the begin year is null.
                string vehicleProductionYears = VehicleProductionYearBegin == null ? string.Empty : VehicleProductionYearBegin.ToString();
                if (!string.IsNullOrEmpty(vehicleProductionYears))
                    if (VehicleProductionYearEnd != null)
                        vehicleProductionYears = string.Format("{0} - {1}", vehicleProductionYears, VehicleProductionYearEnd);
                return vehicleProductionYears;
            }
        }
        public string VehicleModelDesc
        {
            get
            {
                // Space-joined manufacturer, model and year text, built the same way as in the
                // unit record.
                return VehicleManufacturerName + " " + VehicleModelName + " " + VehicleProductionYears;
            }
        }
    }
    /// <summary>
    /// One report field value, where FfsMapKeyName and FieldValue give the name and the value, next
    /// to report identity and timing.
    /// </summary>
    public class AppReportFieldSpViewModel
    {
        public string AppType { get; set; }
        public string FinishStatus { get; set; }
        public Int32 SortId { get; set; }

        public Guid AppReportId { get; set; }

        public Guid? InstallationKey { get; set; }

        public string SerialNumber { get; set; }
        public Guid? FfsMapKeyId { get; set; }
        public Guid? FfsMapKeyNameId { get; set; }
        public string FfsMapKeyName { get; set; }
        public string FieldValue { get; set; }

        public int DeltaMS { get; set; }

        public DateTime StartDateTime { get; set; }
        /// <summary>
        /// Set on its own: nothing in this class adds DeltaMS to StartDateTime.
        /// </summary>
        public DateTime StartDateTimeAddDeltaMS { get; set; }
    }

    /// <summary>
    /// One stage file of a report. It holds the file name in full, the name without its index, the
    /// index as a number, a path and the content.
    /// </summary>
    public class AppReportFileSpViewModel
    {
        public Int32 RowNum { get; set; }

        public Guid AppReportStageFileId { get; set; }

        public Guid AppReportId { get; set; }

        public string AppType { get; set; }
        public  string FinishStatus { get; set; }
        public Int32 SortId { get; set; }

        public Guid? InstallationKey { get; set; }

        public string SerialNumber { get; set; }


        public string StageType { get; set; }

        
        
        public DateTime StageEntryDateTime { get; set; }


        
        public string FileName { get; set; }

        
        public string FileNameNoIndex { get; set; }

        
        public Int32 FileNameIndex { get; set; }

        
        public string Path { get; set; }


        
        /// <summary>
        /// Content as Base64 text, so binary data can travel as a string.
        /// </summary>
        public string FileContentBase64 { get; set; }
     
    }


    /// <summary>
    /// Holds one report id, which stays null until set.
    /// </summary>
    public class OutputParamResult
    {
        public Guid? AppReportId { get; set; }
    }
}
