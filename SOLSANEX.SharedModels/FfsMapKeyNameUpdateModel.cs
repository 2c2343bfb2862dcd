/*
 * Create input plus the id of the key name to update.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameUpdateModel : FfsMapKeyNameCreateModel
    {
        public Guid FfsMapKeyNameId { get; set; }
    }
}
