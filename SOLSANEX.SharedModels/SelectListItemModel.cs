using System;

namespace SOLSANEX.SharedModels
{
    public class SelectListItemModel
    {
        // Id is stored in lower case because names are generated in Angular in lower case
        // and Guids are case sensive, so equality check has been failed and selected element
        // is not displayed
        private string _id;
        public string Id
        {
            // A null backing field is returned as an empty string, so Id is never null.
            get => (_id != null) ? _id.ToLower() : string.Empty;
            // Null and empty both become an empty string; for example "AB-Cd" is stored as
            // "ab-cd".
            set => _id = (string.IsNullOrEmpty(value)) ? string.Empty : value.ToLower();
        }

        public string Text { get; set; }
    }
}
