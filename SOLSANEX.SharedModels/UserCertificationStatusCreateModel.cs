/*
 * Carries a new certification status record that links a user and a certification by their Sf ids.
 * Each of these ids is required, at most 20 characters, and checked by AlphaNumericRegx.
 */
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class UserCertificationStatusCreateModel
    {
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfUserCertId { get; set; }

        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfUserId { get; set; }
        
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfCertificationId { get; set; }
        
        public bool IsQualified { get; set; }
    }
}
