/*
 * Request pairing a hardware type name with a hardware version name. Both are required, capped at
 * 200 characters and checked by AlphaNumericSpaceDotUnderscoreRegx.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class HwVersionReqModel
    {
        [Required]
        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string HwTypeName { get; set; }

        [Required]
        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string HwVersionName { get; set; }
    }
}
