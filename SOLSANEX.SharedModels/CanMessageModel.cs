/*
 * Describes how one signal is read from a CAN message. It holds the identifier, mask and code,
 * Endianess, start and stop byte and bit positions, FactorA and FactorB, the sign flag, min, max
 * and error values, and a Parse string. The linked signal type and function come as nested
 * objects.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class CanMessageModel
    {
        public Guid CanMessageId { get; set; }
        public int CanIdentifier { get; set; }
        public SignalTypeModel SignalType { get; set; }
        public int Mask { get; set; }
        public int Code { get; set; }
        public int Endianess { get; set; }
        public int startByte { get; set; }
        public int stopByte { get; set; }
        public int startBit { get; set; }
        public int stopBit { get; set; }
        public CanMessageFuntion Function { get; set; }
        public double FactorA { get; set; }
        public double FactorB { get; set; }
        public bool Signed { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double ErrorValue { get; set; }
        public string Parse { get; set; }
    }
}
