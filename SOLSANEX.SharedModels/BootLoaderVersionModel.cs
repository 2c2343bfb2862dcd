/*
 * Holds only a boot loader name of up to 45 characters, checked by
 * AlphaNumericSpaceDotUnderscoreRegx.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class BootLoaderVersionModel
    {
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string BootLoaderName { get; set; }
    }
}
