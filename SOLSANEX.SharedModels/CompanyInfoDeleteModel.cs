/*
 * Carries a request to set or clear the deleted flag of a company record, identified by its SfId.
 */
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class CompanyInfoDeleteModel
    {
        [Required]
        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SfId { get; set; }

        [Required]
        public bool IsDeleted { get; set; }
    }
}
