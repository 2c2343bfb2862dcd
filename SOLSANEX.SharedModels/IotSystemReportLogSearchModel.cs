/*
 * Searches report logs by serial number, which is required, alphanumeric and at most 16
 * characters.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class IotSystemReportLogSearchModel
    {
        [Required]
        [AlphaNumericRegx]
        [MaxLength(16)]
        public string SerialNumber { get; set; }
    }
}
