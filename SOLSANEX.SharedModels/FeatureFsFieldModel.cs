/*
 * Defines a feature's setting of one FsField, with its value, mandatory flag and constraint type.
 * A search result subclass adds audit fields, an array value string and valid value ids. IsArray
 * reads through to the nested FsFieldModel, and ValueCalc picks Value or ArrayValueCalc by that
 * flag.
 */
using SOLSANEX.Model.Validation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FeatureFsFieldModel
    {
        public Guid FeatureFsFieldId { get; set; }

        public Guid FeatureId { get; set; }

        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string FeatureName { get; set; }

        [PlainText]
        public string Value { get; set; }

        /// <summary>
        /// New instances count as mandatory unless a caller sets this to false.
        /// </summary>
        public bool IsMandatoryFeature { get; set; } = true;

        public Guid ConstraintTypeId { get; set; }

        [AlphaNumericRegx]
        public string ConstraintTypeName { get; set; }

        public Guid FsFieldId { get; set; }

        public bool IsArray 
        { 
            // Reads false when FsFieldModel is null. The setter writes straight into the nested
            // model, so it throws NullReferenceException when FsFieldModel is null.
            get { return (FsFieldModel==null) ? false : FsFieldModel.IsArray; } 
            set { this.FsFieldModel.IsArray = value; } 
        }

        /// <summary>
        /// Starts as a new FsFieldModel, so IsArray works on a fresh instance and begins as false.
        /// </summary>
        public FsFieldModel FsFieldModel { get; set; } = new FsFieldModel();
    }

    public class FeatureFsFieldSearchResultModel : FeatureFsFieldModel
    {
        public bool? Deleted { get; set; }

        public Guid? LastUpdatedBy { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

        public Guid? CreatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        [PlainText]
        public string LastUpdatedByUserName { get; set; }

        [PlainText]
        public string CreatedByUserName { get; set; }

        [PlainText]
        public string ArrayValueCalc { get; set; }

        /// <summary>
        /// A non-array field returns Value; with IsArray true it returns ArrayValueCalc even when
        /// Value is set.
        /// </summary>
        [PlainText]
        public string ValueCalc { get { return (!IsArray) ? Value : ArrayValueCalc; } }

        public List<Guid> FsFieldArrayValidValueIDs { get; set; }
    }
}
