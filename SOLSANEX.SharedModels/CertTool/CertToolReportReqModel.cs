/*
 * Request body for a certification report: app name and version plus four nested sections for the
 * end client, the certification checks, the installation and the regulation, with a reply model
 * carrying ids and a path. Required marks only the app fields, the CAN data text and the client id
 * number, so any nested section may be null. Each check is stored as a short code beside its own
 * remark text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels.CertTool
{
    public class CertToolReportReqModel 
    {
        /// <summary>
        /// Both Required strings fail validation when null or empty, since RequiredAttribute
        /// rejects empty strings by default.
        /// </summary>
        [Required]
        public string AppName { get; set; }

        [Required]
        public string AppVersion { get; set; }

        public CertToolReport_EndUserClientModel EndUserClient { get; set; }
        public CertToolReport_CertificationToolModel CertificationTool { get; set; }
        public CertToolReport_InstallModel Installation { get; set; }
        public CertToolReport_RegulationModel Regulation { get; set; }
    }

    public class CertToolReport_InstallModel
    {
        public DateTime DateTime { get; set; }
        public Guid? UserID { get; set; }
        public string LicensePlate { get; set; }
        public string SerialNumber { get; set; }
        public string ChassisNumber { get; set; }
        public string InstallationSoftware { get; set; }
        public Guid? SiteID { get; set; }
        public short SystemLocked { get; set; }
        public Guid? Macid { get; set; }
        public string FirmwareName { get; set; }
        /// <summary>
        /// InstallationId is a plain Guid, so a request that omits it binds Guid.Empty rather than
        /// null, unlike the optional user, site and mac ids.
        /// </summary>
        public Guid  InstallationId { get; set; }
    }

    public class CertToolReport_RegulationModel 
    {
        public Guid RegulationID { get; set; }
        public Guid RegulationProductFwID { get; set; }
        public string Name     { get; set; }
        /// <summary>
        /// Features has no default, so it is null when absent from the request.
        /// </summary>
        public List<Guid> Features { get; set; }
    }

    public class CertToolReport_CertificationToolModel
    {
        public Guid CertificationToolId { get; set; }
        public Guid? VehicleManufacturerId { get; set; } 
        public string VehicleModelName { get; set; } 
        public int ProductionYear { get; set; } 
        public Guid? LicensePlateTypeId { get; set; } 
        public string PdfPath { get; set; } 
        public string VirtualFileData { get; set; } 

        /// <summary>
        /// The only required field of the tool section; every other value here may be left at its
        /// default, zero for the short checks.
        /// </summary>
        [Required]
        public string GS_CAN2Data { get; set; } 
        
        public short ExternalGeneralCheck { get; set; } 
        public string ExternalGeneralCheckRemarks { get; set; } 
        public short SeeqVisualCheck { get; set; } 
        public string SeeqVisualCheckRemarks { get; set; } 
        public short EwVisualCheck { get; set; } 
        public string EwVisualCheckRemarks { get; set; } 
        public short ConnectivityCheck { get; set; } 
        public string ConnectivityCheckRemarks { get; set; } 
        public short CanSensorCheck { get; set; } 
        public string CanSensorCheckRemarks { get; set; } 
        public short LedCheck { get; set; } 
        public string LedCheckRemark { get; set; } 
        public short EwonCheck { get; set; } 
        public string EwonCheckRemark { get; set; } 
        public short StandCheck { get; set; } 
        public string StandCheckRemark { get; set; } 
        /// <summary>
        /// DriveCheck is the only nullable check, so it alone can be reported as not given; the
        /// other shorts default to 0 when missing.
        /// </summary>
        public short? DriveCheck { get; set; } 
        public string DriveCheckRemark { get; set; } 
        public short Ldwcheck { get; set; } 
        public string LdwcheckRemark { get; set; } 
        public short Fcwcheck { get; set; } 
        public string FcwcheckRemark { get; set; } 
        public short Pcwcheck { get; set; } 
        public string PcwcheckRemark { get; set; } 
        public short Hmwcheck { get; set; } 
        public string HmwcheckRemark { get; set; } 
        public short HmwrepCheck { get; set; } 
        public string HmwrepCheckRemark { get; set; } 
        public short Slicheck { get; set; } 
        public string SlicheckRemark { get; set; } 
        public short Ihccheck { get; set; } 
        public string IhccheckRemark { get; set; } 
        public short BlinkerReminderCheck { get; set; } 
        public string BlinkerReminderCheckRemark { get; set; } 
    }
    public class CertToolReport_EndUserClientModel 
    {
        [Required]
        public string IdNumber { get; set; }
        public string FullName { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public Guid? CountryId { get; set; }
        /// <summary>
        /// Emails has no default, so omitting it leaves null rather than an empty list.
        /// </summary>
        public List<CertToolReport_EndUserEmailsModel> Emails { get; set; }
    }
    public class CertToolReport_EndUserEmailsModel 
    {
        /// <summary>
        /// EmailAddressAttribute accepts null, so an email entry without an address still passes;
        /// any other value must look like an address.
        /// </summary>
        [EmailAddress]
        public string Address { get; set; }
    }

    /// <summary>
    /// The tool and client ids are non-nullable Guids, while the installation and firmware ids may
    /// be null.
    /// </summary>
    public class CertToolReportResponseModel
    {
        public Guid CertificationToolId { get; set; }
        public Guid EndUserClientId { get; set; }
        public List<Guid> EndUserMailsID { get; set; }
        public Guid? InstallationId { get; set; }
        public Guid? FirmwareID { get; set; }
        public string Path { get; set; }
    }
}
