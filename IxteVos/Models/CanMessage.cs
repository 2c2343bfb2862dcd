using System;

namespace Models
{
    /// <summary>
    /// A CAN message of a catalogue vehicle: how the unit reads one signal from the CAN2 bus. Its text form is one row
    /// of the unit's GS_CAN2.csv, whose columns are:
    /// Name,external Function,Mask,Code,Field,Byte Start,Byte End,Bit Start,Bit End,Signed,Order,FactorA,FactorB,
    /// Min value,Max value,Error value,Category,Parse,String After,Wave,Priority,Color,Font Size,Bit,Comment
    /// </summary>
    public class CanMessage
    {
        public const string CsvHeader = "Name,external Function,Mask,Code,Field,Byte Start,Byte End,Bit Start,Bit End,Signed,Order,FactorA,FactorB,Min value,Max value,Error value,Category,Parse,String After,Wave,Priority,Color,Font Size,Bit,Comment\n";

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
        /// The message as a GS_CAN2.csv row, ending in a new line.
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", Name, externalFunction, mask, code, field, byteStart, byteEnd, bitStart, bitEnd, signed, order,
                factorA, factorB, minValue, maxValue, errorValue, category, parse, stringAfter, wave, priority, color, fontSize, bit, comment) + "\n";
        }
    }
}
