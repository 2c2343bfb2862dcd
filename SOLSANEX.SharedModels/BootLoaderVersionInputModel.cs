/*
 * Takes the fields needed to save a boot loader version: its id, a Required name of up to 45
 * characters, and a release date.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class BootLoaderVersionInputModel
    {
        public Guid BootloaderVersionId { get; set; }

        [Required]
        [Display(Name = "Boot Loader Name")]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string BootLoaderName { get; set; }

        /// <summary>
        /// Defaults to the local time at construction, so a model built without a date carries that
        /// moment.
        /// </summary>
        [Required]
        [DataType(DataType.DateTime)]
        public DateTime ReleaseDate { get; set; } = DateTime.Now;
    }
}
