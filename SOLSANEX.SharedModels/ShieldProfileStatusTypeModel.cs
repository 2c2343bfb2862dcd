/*
 * Lookup entry for a shield profile status, holding its id, name and description.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileStatusTypeModel
    {
        public Guid ShieldProfileStatusTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
