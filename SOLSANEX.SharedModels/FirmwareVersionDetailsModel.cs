/*
 * Edit input for a firmware version, with its rules set by data annotations.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FirmwareVersionDetailsModel
    {
        public Guid FirmwareVersionId { get; set; }
        /// <summary>
        /// Required, at most 45 characters, and labelled "Firmware Version" in messages.
        /// </summary>
        [Required]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        [Display(Name = "Firmware Version")]
        public string FirmwareVersionName { get; set; }
        /// <summary>
        /// Nullable so that Required can reject a missing date; a non-nullable DateTime would
        /// always pass.
        /// </summary>
        [Required]
        [Display(Name = "Release Date")]
        [DataType(DataType.DateTime)]
        public DateTime? ReleaseDate { get; set; }
        public bool? Deleted { get; set; }
        /// <summary>
        /// Needs at least one product id, per the attribute's error message.
        /// </summary>
        [CheckMinimumElements(1, ErrorMessage = "At least one Product is required")]
        public List<Guid> ProductsId { get; set; }
    }
}
