using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Model of ShieldProfileSelectionResp
    /// Good to know that most parameters should be null if 0 for sorting in other layers
    /// </summary>
    public class ShieldProfileSelectionRespModel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShieldProfileSelectionRespModel"/> class.
        /// </summary>
        public ShieldProfileSelectionRespModel()
        {
            // Three of the lists start empty, not null.
            Project = new List<ShieldProjectModel>();
            ShieldUnitPosition = new List<ShieldUnitPositionModel>();
            ShieldProfileSensitivity = new List<ShieldProfileSensitivityModel>();
        }

        //NOTE! ALL GET's PROPERTIES SHOULD BE ORDERED FROM HIGH TO LOW PRIORITY! => Position..
        public List<ShieldProjectModel> Project { get; set; }
        public List<ShieldUnitPositionModel> ShieldUnitPosition { get; set; }
        public List<ShieldProfileSensitivityModel> ShieldProfileSensitivity { get; set; }
        /// <summary>
        /// Not initialised, so it stays null unless assigned.
        /// </summary>
        public List<EngineTypeModel> EngineType { get; set; }
    }
}
