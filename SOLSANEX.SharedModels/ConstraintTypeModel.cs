/*
 * Holds a constraint type's id, name and symbol.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ConstraintTypeModel
    {
        public Guid ConstraintTypeId { get; set; }
        public String Name { get; set; }
        public String Symbol { get; set; }
    }
}
