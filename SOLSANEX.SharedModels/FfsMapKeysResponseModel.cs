/*
 * Returns an FfsMap's name with its keys as a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeysResponseModel
    {
        public string FfsMapName { get; set; }
        public Dictionary<string, string> FfsMapKeys { get; set; }
    }
}
