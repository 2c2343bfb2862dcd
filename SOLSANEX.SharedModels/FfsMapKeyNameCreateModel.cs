/*
 * Input for creating a key name. Name is required, pattern checked and at most 100 characters, and
 * Description is plain text, also at most 100.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameCreateModel
    {
        [Required]
        [AlphaNumericSpaceDotUnderscoreDashRegx]
        [MaxLength(100)]
        public string Name { get; set; }
        [PlainText]
        [MaxLength(100)]
        public string Description { get; set; }
    }
}
