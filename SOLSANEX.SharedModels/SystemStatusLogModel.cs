/*
 * Stored status log entry with serial number, optional report id, status type id and its type
 * record, remarks, a deleted flag, and who created and last updated it and when.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusLogModel
    {
        public Guid SystemStatusLogId { get; set; }

        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; }

        public Guid? AppReportId { get; set; }

        public Guid SystemStatusTypeId { get; set; }

        [PlainText]
        [MaxLength(500)]
        public string Remarks { get; set; }

        /// <summary>
        /// Starts false, so a new entry is not marked deleted.
        /// </summary>
        public bool Deleted { get; set; } = false;

        public SystemStatusTypeModel SystemStatusType { get; set; }

        public Guid CreatedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public Guid LastUpdatedBy { get; set; }

        public DateTime LastUpdatedOn { get; set; } 
    }
}
