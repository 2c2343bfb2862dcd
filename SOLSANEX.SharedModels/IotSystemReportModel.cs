/*
 * A system report record with its type id, optional links to a production-line report and an app
 * report, retry and error-count state, a success flag and audit fields.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class IotSystemReportModel
    {
        public Guid IotSystemReportId { get; set; }
        public Guid IotSystemReportTypeId { get; set; }
        public Guid? ProdLineSystemReportId { get; set; }
        public Guid? AppReportId { get; set; }

        /// <summary>
        /// An int counter that is 0 on a new instance.
        /// </summary>
        public int ErrorCount { get; set; }
        public bool IsRetry { get; set; }
        public bool IsSucceeded { get; set; }

        public bool Deleted { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
