/*
 * Input form of one report stage: the stage type id, entry time, and the lists of files and field
 * values sent with it. Both lists are null unless assigned.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportStageModel
    {
        public Guid AppReportStageTypeId { get; set; }
        public DateTime StageEntryDateTime { get; set; }
        public List<AppReportStageFileModel> AppReportStageFile { get; set; }
        public List<AppReportStageFieldModel> AppReportStageField { get; set; }
    }
}
