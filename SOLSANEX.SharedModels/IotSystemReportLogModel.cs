/*
 * One log entry for a system report. It records the HTTP outcome, optional error codes and an
 * error message, plus audit fields that are not nullable.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class IotSystemReportLogModel
    {
        public Guid IotSystemReportLogId { get; set; }
        public Guid IotSystemReportId { get; set; }
        public bool IsSuccessStatusCode { get; set; }
        public int HttpStatusCode { get; set; }

        /// <summary>
        /// Both error code ids are nullable, so each stays null when no code of that kind is set.
        /// </summary>
        public int? IotErrCodeId { get; set; }
        public int? ImsErrCodeId { get; set; }
        public string ErrMsg { get; set; }

        public bool Deleted { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
