/*
 * Holds one app report stage for display: its StageIndex, stage type id and name, entry time, and
 * the stage's files with their stored details. No initializer is shown, so the file list stays
 * null until assigned.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    /*Gösterim amaçlı*/
    public class AppReportStageDetailsModel
    {
        public int StageIndex { get; set; }
        public Guid AppReportStageTypeId { get; set; }

        [Display(Name = "Entry Date")]
        public DateTime StageEntryDateTime { get; set; }

        public List<AppReportStageFileDetailsModel> AppReportStageFile { get; set; }

        [MaxLength(100)]
        [AlphaNumericRegx]
        public string AppReportStageTypeName { get; set; }
    }
}
