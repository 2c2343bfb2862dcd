/*
 * Pairs a report stage type id with its name, with no validation attributes on either.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    /*Gösterim amaçlı*/
    public class AppReportStageTypeModel
    {
        public Guid AppReportStageTypeId { get; set; }
        public string Name { get; set; }
    }
}
