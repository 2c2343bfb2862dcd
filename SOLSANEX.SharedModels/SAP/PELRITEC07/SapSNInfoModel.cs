/*
 * Holds SAP data for one serial number; every numeric and date field is nullable, and IsRMA is
 * true only when Type is exactly "RE", case-sensitive.
 */
using System;

namespace SOLSANEX.SharedModels.SAP.PELRITEC07
{
    public class SapSNInfoModel
    {
        public string CatalogNumber { get; set; }
        public string SN { get; set; }
        public string Warehouse { get; set; }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string Type { get; set; }
        public int? BaseNum { get; set; }
        public DateTime? DocDate { get; set; }
        public short? DocTime { get; set; }
        //SAP official code for RMA
        public bool IsRMA { get { return !String.IsNullOrEmpty(Type) && Type.Equals("RE"); } }
    }
}
