/*
 * Same shape as LicensePlateTypeModel: a license plate type id and a name.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class LicensePlateModel
    {
        public Guid LicensePlateTypeId { get; set; }
        public string Name { get; set; }
    }
}
