/*
 * Extends RegulationModel with a start time and a list of feature strings.
 */
using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class SNInfoRegulationModel : RegulationModel
    {
        public DateTime StartDateTime { get; set; }

        public List<String> Features { get; set; }
    }
}
