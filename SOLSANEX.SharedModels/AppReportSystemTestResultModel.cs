/*
 * Records one system test outcome for a report: the test type and result type ids, both marked
 * Required, plus remarks of up to 250 characters.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportSystemTestResultModel
    {
        [Required]
        public Guid SystemTestTypeId { get; set; }
        [Required]
        public Guid SystemTestResultTypeId { get; set; }
        [MaxLength(250)]
        [PlainText]
        public string Remarks { get; set; }
    }
}
