/*
 * Minimal id and name pair for one FfsMap key name.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameModel
    {
        public Guid FfsMapKeyNameId { get; set; }
        public string Name { get; set; }
    }
}
