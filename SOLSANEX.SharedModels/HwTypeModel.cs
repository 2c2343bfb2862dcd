/*
 * Plain data holder for a hardware type: id, name, value and description, with an empty
 * constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class HwTypeModel
    {
        public HwTypeModel()
        {
        }
        public Guid HwTypeId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
