/*
 * Bundles a save request for the feature FsField settings of one ProductFwId. New and modified
 * entries come in separate lists, with the ids of mandatory features and a regulation mode flag.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FeaturesFsFieldsToSaveModel
    {
        public bool IsRegulationMode { get; set; }
        [Required]
        public Guid ProductFwId { get; set; }
        public List<FeatureFsFieldSearchResultModel> NewFeatureFsFields { get; set; }
        public List<FeatureFsFieldSearchResultModel> ModifiedFeatureFsFields { get; set; }
        public List<Guid> MandatoryFeatureIDs { get; set; }
    }
}
