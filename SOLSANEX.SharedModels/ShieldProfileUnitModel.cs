using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Unit as returned to clients, including the file content.
    /// </summary>
    public class ShieldProfileUnitModel
    {
        public Guid ShieldProfileUnitId { get; set; }

        public Guid ShieldProfileId { get; set; }

        public Guid ShieldUnitPositionId { get; set; }

        public Guid ShieldProfileSensitivityId { get; set; }

        public string Description { get; set; }

        public string CalibrationInfo { get; set; }

        /// <remarks>
        /// The field is obsolete, keep only to be backward compatible with old C++ API 
        /// Not returned any more 
        /// To be compatible with old C++ API of v19.2, the ShieldProfileUnitModel does not have the new supported field `ShieldProfileUnitFile`, so the content file is returned here always for testing.
        /// </remarks>
        [Obsolete ("Use ShieldProfileUnitFile")]
        public string ConfigFileBase64 { get; set; }

        /// <remarks>
        /// The replacement of ConfigFileBase64
        /// </remarks>
        public List<ShieldProfileUnitFileContentModel> ShieldProfileUnitFile { get; set; }

        /// <remarks>
        /// It is a stub
        /// </remarks>
        public List<ShieldProfileUnitFileContentModel> ShieldProfileUnitMetadataFile { get; set; }
    }
}
