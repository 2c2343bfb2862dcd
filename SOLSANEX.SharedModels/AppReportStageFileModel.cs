/*
 * Carries one file attached to a report stage: its file type id, a name and the content as a
 * Base64 string.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportStageFileModel
    {
        public Guid AppReportFileTypeId { get; set; }

        [MaxLength(100)]
        [PlainText]
        public string FileName { get; set; }

        /// <summary>
        /// MaxLength(int.MaxValue) never rejects content short of the largest possible string
        /// length.
        /// </summary>
        [MaxLength(int.MaxValue)]
        [PlainText]
        public string ContentBase64 { get; set; }
    }
}
