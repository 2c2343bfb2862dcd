/*
 * Holds one hardware version's id, name, value, description and release date, plus its hardware
 * type's id, name and description held flat alongside.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class HwVersionModel
    {

        public Guid HwVersionId { get; set; }

        public Guid HwTypeId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }

        public DateTime ReleaseDate { get; set; }

        public string HwTypeName { get; set; }

        public string HwTypeDescription { get; set; }

    }
}
