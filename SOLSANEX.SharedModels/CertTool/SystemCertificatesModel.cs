/*
 * Pairs one serial number with its list of certification history records.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels.CertTool
{
    public class SystemCertificatesModel
    {
        public string SN { get; set; }
        public List<CertToolHistoryModel> Certificates { get; set; }
    }
}
