/*
 * Pairs a SapSNInfoModel with a ProductModel so both travel in one object.
 */
using SOLSANEX.SharedModels.SAP.PELRITEC07;

namespace SOLSANEX.SharedModels
{
    public class SNInfoModel
    {
        //Aggregated from SNInfo + Product
        public SapSNInfoModel SapSnInfo { get; set; }
        public ProductModel Product { get; set; }
    }
}
