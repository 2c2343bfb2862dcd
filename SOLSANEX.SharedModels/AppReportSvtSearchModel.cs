/*
 * Defines the report search criteria and the flat result row shape. The criteria default to a
 * one-month window ending today. The ToDate setter always moves the end to 23:59:59 of its day, so
 * the whole last day is included. A result row flattens a full system into one record of text
 * values: system fields, ISA and calibration values, vehicle data, and serial number, firmware and
 * install date for each named position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class AppReportSvtSearchModel
    {
        /// <summary>
        /// Backing fields; of the two setters, only the one for ToDate changes the value before
        /// storing it.
        /// </summary>
        private DateTime _fromDate;
        private DateTime _toDate;

        public AppReportSvtSearchModel()
        {
            // FromDate keeps the current time of day one month back, while ToDate passes through
            // its setter: built at 10:15, the window runs from 10:15 a month earlier to 23:59:59
            // today. AddMonths clamps to the last day of a shorter month.
            FromDate = DateTime.Now.AddMonths(-1);
            ToDate = DateTime.Now;
            CompanyInfoIdList = new List<Guid>();
            ProductIdList = new List<Guid>();
        }

        [Display(Name = "From Date")]
        [DataType(DataType.DateTime)]
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        [Display(Name = "To Date")]
        [DataType(DataType.DateTime)]
        public DateTime ToDate
        {
            get { return _toDate; }
            // The time of day is replaced by 23:59:59 with zero milliseconds, and the new value
            // has DateTimeKind.Unspecified; setting 10:15 on any day stores 23:59:59 of that same
            // day.
            set { _toDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59); }
        }

        [MaxLength(64)]
        [PlainText]
        public string? UserName { get; set; }

        /// <summary>
        /// This serial number filter allows at most 16 characters, while stored unit serial numbers
        /// allow up to 20.
        /// </summary>
        [MaxLength(16)]
        [AlphaNumericRegx]
        [Display(Name = "SN")]
        public string? SerialNumber { get; set; }

        [Display(Name = "Product")]
        public List<Guid>? ProductIdList { get; set; }

        [Display(Name = "Company")]
        public List<Guid>? CompanyInfoIdList { get; set; }
    }

    /// <summary>
    /// Counts and field values are all strings here. Each positional group follows the pattern
    /// Position_SN, Position_FW, Position_InstallDate for Master, Center, Right, Left, Rear_Left,
    /// Rear_Right, Left_Corner and Right_Corner.
    /// </summary>
    public class AppReportSvtSearchResultModel
    {
        public string? FinishStatus { get; set; }
        public Guid ID { get; set; }
        public Guid AppReportId { get; set; }
        public string? NumberOfSideDisplays { get; set; }
        public string? NumberOfUnits { get; set; }
        public string? SerialNumber { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime CreatedOn { get; set; }
        public string? DisplayTypeName { get; set; }
        public string? FwVer { get; set; }
        public string? SwVer { get; set; }
		public string? AppTypeName { get; set; }       
        public string? AppTypeVersion { get; set; }
        public string? Product { get; set; }
        public string? UserName { get; set; }
        public string? UserFullName { get; set; }
        public string? CompanyName { get; set; }
        public string? SiteName { get; set; }
        /// <summary>
        /// The ISA_ columns are named like the field keys CertUnitModel reads, such as
        /// ISA_countryCode, which it parses into ISA_countryCode_Value.
        /// </summary>
        public string? ISA_Version { get; set; }
        public string? ISA_enabled { get; set; }
        public string? ISA_vehicleType { get; set; }
        public string? ISA_vehicleClass { get; set; }
        public string? ISA_vehicleWeight { get; set; }
        public string? ISA_isArticulated { get; set; }
        public string? ISA_suspendedSpeed { get; set; }
        public string? ISA_countryCode { get; set; }
        public string? ISA_countryCode_Country { get; set; }
        public string? VinNumber { get; set; }
        public string? DisplayVersion { get; set; }
        /// <summary>
        /// The yawFull, horizonFull and rollAngle columns share the field key names that
        /// GetCertUnitModel rescales for the certificate; here they are plain strings with no
        /// conversion.
        /// </summary>
        public string? cameraHeight { get; set; }
        public string? refPointY { get; set; }
        public string? yawFull { get; set; }
        public string? horizonFull { get; set; }
        public string? rollAngle { get; set; }
        public string? VehicleManufacturer { get; set; }
        public string? VehicleModel { get; set; }
        public string? VehicleProductionYearBegin { get; set; }
        public string? VehicleProductionYearEnd { get; set; }
        public string? Master_SN { get; set; }
        public string? Master_FW { get; set; }
        public string? Master_InstallDate { get; set; }
        public string? Center_SN { get; set; }
        public string? Center_FW { get; set; }
        public string? Center_InstallDate { get; set; }
        public string? Right_SN { get; set; }
        public string? Right_FW { get; set; }
        public string? Right_InstallDate { get; set; }
        public string? Left_SN { get; set; }
        public string? Left_FW { get; set; }
        public string? Left_InstallDate { get; set; }
        public string? Rear_Left_SN { get; set; }
        public string? Rear_Left_FW { get; set; }
        public string? Rear_Left_InstallDate { get; set; }
        public string? Rear_Right_SN { get; set; }
        public string? Rear_Right_FW { get; set; }
        public string? Rear_Right_InstallDate { get; set; }
        public string? Left_Corner_SN { get; set; }
        public string? Left_Corner_FW { get; set; }
        public string? Left_Corner_InstallDate { get; set; }
        public string? Right_Corner_SN { get; set; }
        public string? Right_Corner_FW { get; set; }
        public string? Right_Corner_InstallDate { get; set; }
    }
}
