/*
 * Read view of one FfsMap with its firmware-version and key links. Unlike the create model, both
 * lists start null.
 */
using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class FfsMapDetailsModel
    {
        public Guid FfsMapId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<FfsMapFwVerModel> FfsMapFwVer { get; set; }
        public List<FfsMapKeyModel> FfsMapKey { get; set; }
    }
}
