/*
 * Lookup entry pairing a signals source id with its description.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class SignalsSourceModel
    {
        public Guid SignalsSourceId { get; set; }

        public string SourceDescription { get; set; }
    }
}
