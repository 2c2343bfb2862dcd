/*
 * Holds one field value reported for an app report, limited to 200 plain-text characters, and the
 * details subclass adds the field name for display, limited to 45 characters of letters, digits,
 * spaces, dots and underscores.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels {
    /// <summary>
    /// AppReportAppTypeFsField BL model
    /// </summary>
    public class AppReportAppTypeFsFieldModel {
        public Guid InstallationSoftwareAppTypeFsFieldId { get; set; }

        [MaxLength(200)]
        [PlainText]
        public string Value { get; set; }

        public string FfsMapKeyName { get; set; }
    }

    public class AppReportAppTypeFsFieldDetailsModel: AppReportAppTypeFsFieldModel {
        [Display(Name = "Field")]
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string InstallationSoftwareAppTypeFsFieldFsFieldFieldName { get; set; }
    }
}
