/*
 * Plain tech component record with an id, a name and a description, and no validation attributes.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class TechComponentModel
    {
        public Guid TechComponentId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
