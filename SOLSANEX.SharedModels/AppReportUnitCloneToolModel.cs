/*
 * Extends the base app report with clone tool data for a unit: an optional installation key, an S3
 * bucket name and file key, and an optional message id.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportUnitCloneToolModel : BaseAppReportModel
    {
        public Guid? InstallationKey { get; set; }

        [PlainText]
        [MaxLength(250)]
        public string S3fileKey { get; set; }

        [PlainText]
        [MaxLength(100)]
        public string S3bucket { get; set; }

        public Guid? MessageId { get; set; }
    }
}
