/*
 * Pairs an engine type id with its engine type name.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class EngineTypeModel
    {
        public Guid EngineTypesId { get; set; }

        public String EngineType { get; set; }
    }
}
