/*
 * Flattened search result row that joins a system report with app report data and one log entry. A
 * single row therefore carries report, app, error code and audit fields, and fields prefixed
 * AppReport, IotErrCode or ImsErrCode hold values of those related items.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class IotSystemReportLogSearchResultModel
    {
        public Guid IotSystemReportId { get; set; }
        public bool Deleted { get; set; }

        public string ReportType { get; set; }
        public bool IsSucceeded { get; set; }
        /// <summary>
        /// Nullable, so a report with no app report leaves this null.
        /// </summary>
        public Guid? AppReportId { get; set; }
        public string SerialNumber{ get; set; }
        public string InstallationSoftwareAppTypeName { get; set; }
        public string InstallationSoftwareAppVersion { get; set; }
        public string BaseUrlIoT { get; set; }
        public string TlsSubject { get; set; }
        /// <summary>
        /// These dates are not nullable, so when no app report value is set they hold
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AppReportStartDateTime { get; set; }
        public DateTime AppReportCreatedOn { get; set; }
        public string AppReportCreatedByUserName { get; set; }
        public Guid IotSystemReportLogId { get; set; }
        public bool IsSuccessStatusCode { get; set; }
        public int HttpStatusCode { get; set; }
        /// <summary>
        /// Each error code id is nullable, and its name and description strings may also be null.
        /// </summary>
        public int? IotErrCodeId { get; set; }
        public string IotErrCodeName { get; set; }
        public int? ImsErrCodeId { get; set; }
        public string ImsErrCodeName { get; set; }
        public string ImsErrCodeDesc { get; set; }
        public bool IsRetry { get; set; }
        public int ErrorCount { get; set; }
        /// <summary>
        /// These audit fields describe this row, apart from the AppReport-prefixed creation fields
        /// above.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedByUserName { get; set; }

    }
}
