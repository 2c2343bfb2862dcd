/*
 * Status log create input: a required serial number of up to 20 characters, an optional report id,
 * remarks of up to 500, and a SystemStatusTypes status.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusLogCreateModel
    {
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; }

        public Guid? AppReportId { get; set; }

        [PlainText]
        [MaxLength(500)]
        public string Remarks { get; set; }

        public SystemStatusTypes Status { get; set; }
    }
}
