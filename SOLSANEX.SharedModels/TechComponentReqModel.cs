/*
 * Request holding a required firmware version of at most 45 characters and a list of hardware
 * version requests that may be null.
 */
using SOLSANEX.Model.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace SOLSANEX.SharedModels
{
    public class TechComponentReqModel
    {

        [Required]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string FirmwareVersion { get; set; }

        public List<HwVersionReqModel> HwVersions { get; set; }
    }
}
