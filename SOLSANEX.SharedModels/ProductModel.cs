using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Product of a unit.
    /// </summary>
    public class ProductModel
    {
        public String Name { get; set; }
    }
}
