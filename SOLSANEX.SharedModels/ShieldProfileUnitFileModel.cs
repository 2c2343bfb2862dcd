using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// File metadata without content; only FileName is required.
    /// </summary>
    public class ShieldProfileUnitFileModel
    {
        public Guid ShieldProfileUnitFileId { get; set; }

        public Guid ShieldProfileUnitId { get; set; }

        [MaxLength(500)]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        public string FilePath { get; set; }

        [Required]
        [MaxLength(200)]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        public string FileName { get; set; }

        [MaxLength(500)]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        public string Description { get; set; }

        /// <summary>
        /// FileType is the nested lookup matching this id and can be null.
        /// </summary>
        public Guid FileTypeId { get; set; }

        public FileTypeModel FileType { get; set; }
    }

}
