// Stand-in for the DbcParserLib package (not served by the registry): the message and signal models that
// CanMessageParserLib reads, with only the members it reads.
using System.Collections.Generic;

namespace DbcParserLib.Model
{
    public class Message
    {
        public uint ID { get; set; }
        public List<Signal> Signals { get; } = new List<Signal>();
    }

    public class Signal
    {
        public string Name { get; set; }
        public ushort StartBit { get; set; }
        public ushort Length { get; set; }
        // 1 Intel (little-endian), 0 Motorola (big-endian), as the @ digit of the SG_ line.
        public byte ByteOrder { get; set; }
        // 1 when the SG_ line marks the signal signed (-), 0 unsigned (+).
        public byte IsSigned { get; set; }
        public double Factor { get; set; }
        public double Offset { get; set; }
    }
}
