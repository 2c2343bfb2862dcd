/*
 * Holds optional filters for searching feature FsField settings by FeatureFsFieldId, ProductFwId
 * and deleted flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FeatureFsFieldSearchModel
    {
        public Guid? FeatureFsFieldId { get; set; }
        public Guid? ProductFwId { get; set; }
        public bool? Deleted { get; set; }
    }
}
