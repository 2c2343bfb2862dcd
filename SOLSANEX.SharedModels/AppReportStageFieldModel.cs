/*
 * Holds one field value recorded in an app report stage. It links the stage id to an FfsMapKey by
 * id and name, and carries a DeltaMs integer.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportStageFieldModel
    {
        public Guid AppReportStageFieldId { get; set; }
        public Guid AppReportStageId { get; set; }
        public Guid FfsMapKeyId { get; set; }
        public string FfsMapKeyName { get; set; }
        [PlainText]
        [MaxLength(200)]
        public string FieldValue { get; set; }
        public int DeltaMs { get; set; }
    }
}
