/*
 * Create input that picks the status by type id. The id is nullable so that Required can reject a
 * missing value, which it could not do for a plain Guid.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusLogCreateViewModel
    {
        [Required]
        public Guid? SystemStatusTypeId { get; set; }

        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; }

        [PlainText]
        [MaxLength(500)]
        public string Remarks { get; set; }
    }
}
