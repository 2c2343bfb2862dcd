/*
 * Lookup entry for a shield profile type, holding its id, name and description.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileTypeModel
    {
        public Guid ShieldProfileTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
