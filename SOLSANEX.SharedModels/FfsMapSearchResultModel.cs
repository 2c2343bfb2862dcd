/*
 * Adds an FfsMap's id, name and description to the fields inherited from BaseSearchResultModel for
 * one result row.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FfsMapSearchResultModel : BaseSearchResultModel
    {
        public Guid FfsMapId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
