using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Soft delete or restore for a user keyed by SfId.
    /// </summary>
    public class UserInfoDeleteModel
    {
        /// <summary>
        /// The user Id from SF
        /// </summary>
        [Required]
        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SfId { get; set; }

        /// <summary>
        /// true for removing info, false for restoring
        /// </summary>
        [Required]
        public bool IsDeleted { get; set; }
    }
}
