/*
 * Summaries of earlier installations. The installation model holds the app type name, start time,
 * vehicle and plate data and a production-year range as begin and end, and the cert-tool subclass
 * adds the regulation and a single production year beside that inherited range.
 */
using System;

namespace SOLSANEX.SharedModels {
    public class AppReportCertToolHistoryModel: AppReportInstallationHistoryModel {
        public Guid RegulationID { get; set; }
        public string RegulationName { get; set; }
        public string RegulationDsec { get; set; }
        public int? VehicleProductionYear { get; set; }
    }

    public class AppReportInstallationHistoryModel {
        public string InstallationSoftwareAppType { get; set; }
        public DateTime StartDateTime { get; set; }
        public Guid? VehicleManufacturerID { get; set; }
        public string VehicleManufacturer { get; set; }
        public string VehicleModelName { get; set; }
        public Guid? LicensePlateTypeId { get; set; }
        public string LicensePlate { get; set; }
        public string ChassisNumber { get; set; }
        public int? VehicleProductionYearBegin { get; set; }
        public int? VehicleProductionYearEnd { get; set; }
    }
}
