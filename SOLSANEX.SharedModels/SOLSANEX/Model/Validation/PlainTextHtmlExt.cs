using System.Linq;

namespace SOLSANEX.Model.Validation
{
    /// <summary>
    /// Extension wrappers over ValidationUtils so model code can call the checks on a string
    /// directly; only the first two are extension methods.
    /// </summary>
    public static class PlainTextHtmlExt
    {
        /// <summary>
        /// Check whether the string containing HTML Tags
        /// return true if text contains HTML tags
        /// Return false for a plain text or not contain any HTML tags        
        /// </summary>
        /// <param name="input">Input that need to validate</param>
        /// <returns></returns>
        public static bool IsExistHtmlTags(this string input) => ValidationUtils.IsExistHtmlTags(input);


        public static bool IsPlainText(this string input) => ValidationUtils.IsPlainText(input);

        public static bool IsExistCsvInjection(string input) => ValidationUtils.IsExistCsvInjection(input);

        public static bool IsExistScript(string input) => ValidationUtils.IsExistScript(input);

        /// <summary>
        /// Check the plain text for all string property in the input obj
        /// </summary>
        /// <typeparam name="T">Generic type</typeparam>
        /// <param name="obj">Input model</param>
        /// <returns></returns>
        public static bool IsPlainTextObj<T>(this T obj, out string errMsg)
        {
            errMsg = string.Empty;
            bool isPlainText = true;//Consider this object is plain text object
            if (obj == null)
            {
                return isPlainText;//It is fine
            }

            // Only public instance properties whose type name is exactly "String" are checked;
            // nested objects and string lists are not walked.
            var stringPropInfoList = obj.GetType().GetProperties()
                .Where(x => x.PropertyType.Name.Equals("String")).ToArray();

            foreach (var item in stringPropInfoList)
            {
                //Only get the string type property only
                if (item.PropertyType.Name.Equals("String") || item.PropertyType.Name.Equals("System.String"))
                {
                    var value = item.GetValue(obj, null);//Value = obj.item
                    // Null and empty values count as plain text, so an object with no strings set
                    // passes.
                    if (value != null && !string.IsNullOrEmpty(value.ToString()) && item.CanRead && !value.ToString().IsPlainText())
                    {
                        isPlainText = false;//Make it not a plain text
                        // Every failing property is listed, one per line, so the caller sees all
                        // offenders, not just the first.
                        errMsg += "Prop Name: " + item.Name + System.Environment.NewLine;
                    }
                }
            }
            return isPlainText;
        }
    }
}
