/*
 * Models a certification-tool report. The base type wraps the shared AppReport, and this type adds
 * the chosen regulation, vehicle, plate type, end-user client and selected regulation features.
 * The certificate subclass adds the resolved lookup objects, the creator and the creation time.
 */
using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels {
    public class AppReportCertToolModel: BaseAppReportModel {
        public Guid? RegulationId { get; set; }
        public Guid? VehicleManufacturerId { get; set; }
        public string VehicleModelName { get; set; }
        public int? VehicleProductionYear { get; set; }
        public Guid? LicensePlateTypeId { get; set; }
        public EndUserClientModel EndUserClient { get; set; }
        /// <summary>
        /// Each entry keeps only a feature's id and name. Like every list here it is not
        /// initialised, so it can be null.
        /// </summary>
        public List<AppReportCertToolRegulationFeatureModel> AppReportCertToolRegulationFeature { get; set; }
    }

    public class AppReportCertToolCertificateModel : AppReportCertToolModel {
        public RegulationModel Regulation { get; set; }
        public VehicleManufacturerModel VehicleManufacturer { get; set; }
        public LicensePlateTypeModel LicensePlateType { get; set; }
        public bool IsExistTestDrive { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public UserInfoModel CreatedByNavigation { get; set; }
    }

    public class AppReportCertToolRegulationFeatureModel {
        public Guid RegulationProductFwFeatureFeatureId { get; set; }
        public string RegulationProductFwFeatureFeatureName { get; set; }
    }
}
