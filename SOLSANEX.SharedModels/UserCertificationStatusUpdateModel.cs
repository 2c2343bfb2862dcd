/*
 * Carries the Sf id of a certification status record and whether the user is now qualified.
 */
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class UserCertificationStatusUpdateModel
    {
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfUserCertId { get; set; }

        public bool IsQualified { get; set; }
    }
}
