/*
 * Pairs a group name with a list of UI file entries; DataFiles starts null.
 */
using System.Collections.Generic;

namespace CloneTool.Stages.ProfileBurn.Models
{
    public class ShieldProfileUnitFileContentModelGroup
    {
        public string GroupName { get; set; }
        public List<ShieldProfileUnitFileContentModelUI> DataFiles { get; set; }
    }
}
