/*
 * Pairs a Eulaversions id with a Url string.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class EulaVersionModel
    {
        public Guid EulaversionsId { get; set; }
        public String Url { get; set; }
    }
}
