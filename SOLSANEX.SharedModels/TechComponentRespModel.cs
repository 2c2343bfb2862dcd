/*
 * Response with tech component rows for hardware versions and for firmware versions in two lists,
 * both null until assigned.
 */
using SOLSANEX.Model.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class TechComponentRespModel
    {
        public List<HwVersionTechComponentRespModel> HwVersionTechComponent { get; set; }
        public List<FwVersionTechRespComponentModel> FwVersionTechComponent { get; set; }
    }
}
