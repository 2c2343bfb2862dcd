/*
 * One certification record: tool id, optional plate type, and plate and chassis text.
 */
using System;

namespace SOLSANEX.SharedModels.CertTool
{
    public class CertToolHistoryModel
    {
        public Guid CertificationToolId { get; set; }
        public Guid? LicensePlateTypeId { get; set; }
        public string LicensePlate { get; set; }
        public string ChassisNumber { get; set; }
    }
}
