/*
 * Carries only a software type name, at most 45 characters and pattern checked.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareTypeModel
    {
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string SoftwareTypeName { get; set; }
    }
}
