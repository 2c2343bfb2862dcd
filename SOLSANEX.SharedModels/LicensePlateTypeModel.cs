/*
 * Id and name of one license plate type.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class LicensePlateTypeModel
    {
        public Guid LicensePlateTypeId { get; set; }
        public string Name { get; set; }
    }
}
