/*
 * Holds one allowed value of an array FsField: value text of up to 500 characters, its OrderNum,
 * and the owning field both by id and as an object.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FsFieldArrayValidValueModel
    {
        public Guid FsFieldArrayValidValueId { get; set; }

        public Guid FsFieldId { get; set; }

        [PlainText]
        [StringLength(500)]
        public string Value { get; set; }

        public int OrderNum { get; set; }

        public FsFieldModel FsField { get; set; }
    }
}
