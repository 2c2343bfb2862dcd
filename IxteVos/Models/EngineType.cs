using System;

namespace Models
{
    /// <summary>
    /// Engine type lookup of the vehicle catalogue.
    /// </summary>
    public class EngineType
    {
        public Guid engineTypesId { get; set; }

        public string engineType { get; set; }
    }
}
