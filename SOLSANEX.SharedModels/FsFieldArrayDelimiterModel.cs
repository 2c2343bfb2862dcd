/*
 * Defines a delimiter for array FsFields: delimiter text of up to 5 characters and a description
 * of up to 50, both marked PlainText.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FsFieldArrayDelimiterModel
    {
        public Guid FsFieldArrayDelimiterId { get; set; }

        [PlainText]
        [MaxLength(5)]
        public string Delimiter { get; set; }

        [PlainText]
        [MaxLength(50)]
        public string Description { get; set; }
    }
}
