/*
 * Request and reply shapes for fetching a unit's system configuration. The request carries
 * regulation, serial number, firmware and the unit's file list. The replies form a chain: the
 * feature-file base builds three empty dictionaries, the regulation base adds compliance flags and
 * SAP serial info, and two leaf replies each add one history list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SOLSANEX.SharedModels.SAP.PELRITEC07;

namespace SOLSANEX.SharedModels.CertTool
{
    public class SysConfigReqModel
    {
        public bool IsEnableFfsMap { get; set; }

        [Required]
        public Guid RegulationID { get; set; }

        [Required]
        public string SerialNumber { get; set; }

        [Required]
        public string FirmwareVersion { get; set; }

        [Required]
        public List<FsFileModel> Ffs { get; set; }

        /// <summary>
        /// Logs the request fields; the file list comes from GetFfsToString, so it spans several
        /// lines.
        /// </summary>
        public override string ToString()
        {
            return $"RegulationID = {RegulationID}, SerialNumber = {SerialNumber}, FirmwareVersion = {FirmwareVersion}, Ffs = {GetFfsToString()}";
        }

        /// <summary>
        /// Returns empty for a null or empty list; otherwise each entry's ToString is joined with
        /// newlines, so two files give their two texts on separate lines.
        /// </summary>
        private string GetFfsToString()
        {
            if (Ffs == null || Ffs.Count <= 0)
            {
                return string.Empty;
            }

            return string.Join("\n", (object[])Ffs.ToArray()); // use custom delimiter (not ',')
        }
    }

    public class SysConfigProductResponseModel : SysConfigFeatureFilesResponseModel
    {

    }

    public class SysConfigRegResponseModel : BaseSysConfigResponseModel
    {
        public List<AppReportCertToolHistoryModel> AppReportCertToolHistory { get; set; }

        /// <summary>
        /// base() runs first, so the three dictionaries exist before the history list is added;
        /// none of these collections is null right after construction.
        /// </summary>
        public SysConfigRegResponseModel() : base() { AppReportCertToolHistory = new List<AppReportCertToolHistoryModel>(); }
    }

    public class SysConfigResponseModel : BaseSysConfigResponseModel
    {
        public List<CertToolHistoryModel> CertToolHistory { get; set; }

        public SysConfigResponseModel() : base() { CertToolHistory = new List<CertToolHistoryModel>(); }
    }

    public class BaseSysConfigResponseModel : SysConfigFeatureFilesResponseModel
    {        
        public Guid RegulationID { get; set; }
        public Guid RegulationProductFwID { get; set; }
        public bool IsRegulationCompliant { get; set; }
        public bool IsEnableCanSensor { get; set; }
        public SapSNInfoModel SapSNInfo { get; set; }
    }

    public class SysConfigFeatureFilesResponseModel : BaseResponseModel
    {
        public Dictionary<Guid, FeatureModel> FeatureModels { get; set; }
        public Dictionary<Guid, FsFileModel> FileModels { get; set; }

        public Dictionary<Guid, List<Guid>> FeatureFilesMap { get; set; }

        public SysConfigFeatureFilesResponseModel()
        {
            FileModels = new Dictionary<Guid, FsFileModel>();
            FeatureModels = new Dictionary<Guid, FeatureModel>();
            FeatureFilesMap = new Dictionary<Guid, List<Guid>>();
        }
    }
}
