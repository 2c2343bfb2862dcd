/*
 * Carries the Sf id of a certification status record and the flag that sets or clears its
 * deletion.
 */
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class UserCertificationStatusDeleteModel
    {
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfUserCertId { get; set; }

        [Required]
        public bool IsDeleted { get; set; }
    }
}
