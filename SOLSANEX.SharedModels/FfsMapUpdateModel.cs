/*
 * Create input plus the id of the FfsMap to update. Its lists start empty.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FfsMapUpdateModel : FfsMapCreateModel
    {
        public Guid FfsMapId { get; set; }
    }
}
