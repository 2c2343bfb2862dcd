using System;

namespace Models
{
    /// <summary>
    /// A CAN message of a catalogue vehicle: where a signal sits in a frame and how it is scaled
    /// and shown. Name, SignalType and IsExtended are set by the tool that shows it.
    /// </summary>
    public class CanMessage
    {
        public Guid? canMessageID { get; set; }
        public bool? deleted { get; set; }

        public string Name { get; set; }
        public SignalType SignalType { get; set; }
        public bool IsExtended { get; set; }

        public string externalFunction { get; set; }
        public string mask { get; set; }
        public string code { get; set; }
        public string field { get; set; }
        public string byteStart { get; set; }
        public string byteEnd { get; set; }
        public string bitStart { get; set; }
        public string bitEnd { get; set; }
        public string signed { get; set; }
        public string order { get; set; }
        public string factorA { get; set; }
        public string factorB { get; set; }
        public string minValue { get; set; }
        public string maxValue { get; set; }
        public string errorValue { get; set; }
        public string category { get; set; }
        public string parse { get; set; }
        public string stringAfter { get; set; }
        public string wave { get; set; }
        public string priority { get; set; }
        public string color { get; set; }
        public string fontSize { get; set; }
        public string bit { get; set; }
        public string comment { get; set; }

        /// <summary>
        /// One line of the CAN signals CSV, in the columns of its header: Name, external Function,
        /// Mask, Code, Field, Byte Start, Byte End, Bit Start, Bit End, Signed, Order, FactorA,
        /// FactorB, Min value, Max value, Error value, Category, Parse, String After, Wave,
        /// Priority, Color, Font Size, Bit, Comment.
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", Name, externalFunction, mask, code, field, byteStart, byteEnd, bitStart, bitEnd, signed, order,
                factorA, factorB, minValue, maxValue, errorValue, category, parse, stringAfter, wave, priority, color, fontSize, bit, comment) + "\n";
        }
    }
}
