/*
 * Search filter for firmware versions, in which every criterion is optional.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FirmwareVersionSearchModel
    {
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        [Display(Name = "Firmware Version")]
        public string FirmwareVersionName { get; set; }
        /// <summary>
        /// Both date bounds are nullable, so a filter can set one, both or neither.
        /// </summary>
        [Display(Name = "From")]
        [DataType(DataType.DateTime)]
        public DateTime? StartDateTime { get; set; }
        [Display(Name = "To")]
        [DataType(DataType.DateTime)]
        public DateTime? EndDateTime { get; set; }
        /// <summary>
        /// Both id lists hold nullable Guids, so an entry in either list may itself be null.
        /// </summary>
        [Display(Name = "Product")]
        public List<Guid?> ProductIdList { get; set; }
        [Display(Name = "Hardware")]
        public List<Guid?> ProductHardwareIdList { get; set; }
        /// <summary>
        /// Defaults to false when the request does not set it.
        /// </summary>
        public bool IsIncludeDeleted { get; set; }

    }
}
