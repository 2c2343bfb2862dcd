/*
 * Describes a feature by id, name, description and a mandatory flag, with no validation
 * attributes.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FeatureModel
    {
        public Guid FeatureId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsMandatory { get; set; }
    }

}
