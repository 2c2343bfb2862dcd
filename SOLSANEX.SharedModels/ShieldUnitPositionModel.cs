/*
 * Lookup entry for a unit position, with SortNum as an integer ordering key.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldUnitPositionModel
    {
        public Guid ShieldUnitPositionId { get; set; }
        public string Position { get; set; }
        public string Description { get; set; }
        public int SortNum { get; set; }
    }
}
