/*
 * Extends the stage file model with the stored file's id, its file type name and description, and
 * a Path of up to 500 characters. A displayed stage file therefore keeps both the uploaded fields
 * and these stored details.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportStageFileDetailsModel : AppReportStageFileModel
    {
        public Guid AppReportStageFileId { get; set; }
        [MaxLength(100)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string AppReportFileTypeName { get; set; }
        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string AppReportFileTypeDescription { get; set; }
        [MaxLength(500)]
        [PlainText]
        public string Path { get; set; }
    }
}
