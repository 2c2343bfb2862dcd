using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Model of ShieldProfileSearch
    /// </summary>
    public class ShieldProfileSearchModel
    {
        /// <summary>
        /// Each list is an optional filter; null or empty is presumably read as no filter on that
        /// field.
        /// </summary>
        public List<Guid> projects { get; set; }         // {  raw id  } 
        public List<Guid> manufacturers { get; set; }    // {  raw id  } 
        /// <summary>
        /// Name filters are matched as strings, the other filters as ids.
        /// </summary>
        public List<string> modelNames { get; set; }     // { string   } 
        public List<string> profileNames { get; set; }   // { string   } 
        public List<Guid> profileIDs { get; set; }       // {  raw id  }
        public List<Guid> profileStatus { get; set; }    // {  raw id  } 
        public List<Guid> profileTypes { get; set; }     // {  raw id  } 

    }
}
