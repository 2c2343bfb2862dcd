/*
 * Carries only a firmware name, at most 45 characters and pattern checked.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FirmwareVersionModel
    {
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string FirmwareName { get; set; }
    }
}
