/*
 * Describes one shield profile sensitivity option, with SortNum as an integer key for ordering.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileSensitivityModel
    {
        public Guid ShieldProfileSensitivityId { get; set; }
        public string Sensitivity { get; set; }
        public int SortNum { get; set; }
        public string Description { get; set; }
    }
}
