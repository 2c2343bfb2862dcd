/*
 * Plain data holder with a header string, two more header strings and a string-to-string
 * dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class AppReportInfoBoxModel
    {
        public AppReportInfoBoxModel()
        {
            // A new instance starts with an empty, non-null dictionary, so callers can add entries
            // without creating one.
            InfoDict = new Dictionary<string, string>();
        }
        public string BoxHeader { get; set; }
        public string TblHeader1 { get; set; }
        public string TblHeader2 { get; set; }
        public Dictionary<string, string> InfoDict { get; set; }
    }
}
