/*
 * Holds search filters for boot loader versions: a name of up to 45 characters and a From/To
 * date-time range. Each filter is nullable, so any of them can be left out.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class BootLoaderSearchModel
    {
        [Display(Name = "Boot Loader Name")]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string BootLoaderName { get; set; }

        /// <summary>
        /// DataType only marks the value as a date and time for display and editors and adds no
        /// range check.
        /// </summary>
        [Display(Name = "From")]
        [DataType(DataType.DateTime)]
        public DateTime? StartDateTime { get; set; }

        [Display(Name = "To")]
        [DataType(DataType.DateTime)]
        public DateTime? EndDateTime { get; set; }
    }
}
