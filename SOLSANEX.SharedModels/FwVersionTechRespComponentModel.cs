/*
 * Flat string record pairing a firmware version with a tech component and a limitation type name.
 */
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class FwVersionTechRespComponentModel
    {
        public string LimitationTypeName { get; set; }
        public string FirmwareVersion { get; set; }
        public string TechComponentName { get; set; }
    }
}
