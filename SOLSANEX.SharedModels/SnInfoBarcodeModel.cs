/*
 * Splits a serial number string into fixed-position text fields and can join them back in the same
 * order.
 */
using System.ComponentModel;
using System.Runtime.Serialization.Json;

namespace SOLSANEX.SharedModels
{
    public class SnInfoBarcodeModel
    {
        public string WorkWeek { get; set; }

        public string Year { get; set; }

        public string HwType { get; set; }

        public string ManufacturerId { get; set; }

        public string HwVersion { get; set; }

        public string RunningNum { get; set; }

        public SnInfoBarcodeModel(string sn)
        {
            // Input that is null, empty or shorter than 16 characters throws before any Substring
            // call can run past the end.
            if (string.IsNullOrEmpty(sn) || sn.Length < 16)
            {
                throw new InvalidEnumArgumentException();
            }
            // Widths are 2, 2, 3, 2 and 2, then the rest from index 11. A 16-character input
            // leaves 5 characters for RunningNum.
            this.WorkWeek = sn.Substring(0, 2);
            this.Year = sn.Substring(2, 2);
            this.HwType = sn.Substring(4, 3);
            this.ManufacturerId = sn.Substring(7, 2);
            this.HwVersion = sn.Substring(9, 2);
            this.RunningNum = sn.Substring(11);
        }

        /// <summary>
        /// The fields cover the input without gaps, so this returns the constructor's text unless a
        /// field was set afterwards.
        /// </summary>
        public override string ToString()
        {
            return this.WorkWeek + this.Year + this.HwType + this.ManufacturerId + this.HwVersion + this.RunningNum;
        }


    }
}
