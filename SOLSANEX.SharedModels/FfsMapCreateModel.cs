/*
 * Input for creating an FfsMap. Name is required and checked by a pattern attribute, and
 * Description is checked as plain text.
 */
using SOLSANEX.Model.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FfsMapCreateModel
    {
        [Required]
        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string Name { get; set; }
        [PlainText]
        public string Description { get; set; }
        public List<FfsMapFwVerModel> FfsMapFwVer { get; set; }
        public List<FfsMapKeyModel> FfsMapKey { get; set; }

        /// <summary>
        /// Starts both lists empty, so callers can add firmware versions and keys without a null
        /// check.
        /// </summary>
        public FfsMapCreateModel()
        {
            FfsMapFwVer = new List<FfsMapFwVerModel>();
            FfsMapKey = new List<FfsMapKeyModel>();
        }
    }
}
