/*
 * Holds only a boot manager name of up to 45 characters, checked by
 * AlphaNumericSpaceDotUnderscoreRegx.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class BootManagerVersionModel
    {
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]  
        public string BootManagerName { get; set; }        
    }
}
