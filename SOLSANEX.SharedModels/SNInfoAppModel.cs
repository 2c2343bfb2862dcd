/*
 * Extends SNInfoModel with a regulation list, hardware type and version text, and a camera module
 * sensor record.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class SNInfoAppModel : SNInfoModel
    {
        /// <summary>
        /// False for a null list as well as an empty one.
        /// </summary>
        public bool IsExistRegulation
        {
            get { return Regulations != null && Regulations.Count > 0; }
        }

        public List<SNInfoRegulationModel> Regulations { get; set; }

        public string HwType { get; set; }

        public string HwVersion { get; set; }
            
        public CameraModuleSensorSnModel CameraModuleSensorSn { get; set; }

    }
}
