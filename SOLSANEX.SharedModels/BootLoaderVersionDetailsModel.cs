/*
 * Carries a boot loader version for detail views: id, name, release date and a numeric release
 * time span. It also holds a deleted flag, and who created and last updated it and when, with user
 * names beside the user ids.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class BootLoaderVersionDetailsModel
    {
        public Guid BootloaderVersionId { get; set; }

        [Required]
        [Display(Name = "Boot Loader Name")]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string BootLoaderName { get; set; }

        /// <summary>
        /// Required rejects null on this nullable date, while DataType.Date only shapes how it is
        /// shown.
        /// </summary>
        [Required]
        [DataType(DataType.Date)]
        public DateTime? ReleaseDate { get; set; }

        public double? ReleaseDateTimeSpan { get; set; }

        public bool? Deleted { get; set; }

        public Guid? CreatedBy { get; set; }
        public string CreatedByUserName { get; set; }

        public DateTime? CreatedOn { get; set; }

        public Guid? LastUpdatedBy { get; set; }
        public string LastUpdatedByUserName { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

    }
}
