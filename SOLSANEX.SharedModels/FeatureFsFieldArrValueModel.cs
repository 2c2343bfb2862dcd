/*
 * Links one array value to a feature's FsField by the feature field id, the valid value id and the
 * FsField id. It also keeps the value text and its OrderNum.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FeatureFsFieldArrValueModel
    {
        public Guid FeatureFsFieldArrValueId { get; set; }
        public Guid FeatureFsFieldId { get; set; }
        public Guid FsFieldArrayValidValueId { get; set; }
        public Guid FsFieldId { get; set; }
        public string Value { get; set; }
        public int OrderNum { get; set; }
    }
}
