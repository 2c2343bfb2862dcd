/*
 * Flat string record linking a hardware type and version to a tech component under a limitation
 * type name.
 */
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class HwVersionTechComponentRespModel
    {
        public string LimitationTypeName { get; set; }
        public string HwTypeName { get; set; }
        public string HwVersionName { get; set; }
        public string TechComponentName { get; set; }
    }
}
