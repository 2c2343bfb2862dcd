/*
 * One search result row: log and status type ids with the type name, serial number, remarks,
 * optional report id, product, company and country names, installation software app type and
 * version, user name and creation time.
 */
using SOLSANEX.Model.Validation;
using System;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusSearchResultModel
    {
        public Guid SystemStatusLogId { get; set; }

        public Guid SystemStatusTypeId { get; set; }

        public string SystemStatusTypeName { get; set; }

        public string SerialNumber { get; set; }

        public string Remarks { get; set; }

        public Guid? AppReportId { get; set; }

        public string ProductName { get; set; }

        public string CompanyName { get; set; }

        public string CountryName { get; set; }

        public string InstallationSoftwareAppTypeName { get; set; }

        public string InstallationSoftwareAppVersion { get; set; }

        public string UserName { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
