/*
 * Static text checks behind the validation attributes: one regex for HTML-like tags, one for
 * spreadsheet formula prefixes and a substring list for script fragments, all combined by
 * IsPlainText.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SOLSANEX.Model.Validation
{
    public static class ValidationUtils
    {
        static Regex _notExistTagsRegex = new Regex(@"^(?!.*<[^>]+>).*");
        static Regex _notExistCsvInjectionRegex = new Regex(@"^((?![\t\r+=@-]).*)*$", RegexOptions.Singleline);
        /// <summary>
        /// Matched as case-sensitive substrings; because "&lt;" and "&gt;" are entries, any angle
        /// bracket flags the text, e.g. "a &lt; b".
        /// </summary>
        static List<string> _blackListJS = new List<string>()
        {
            "iframe", "javascript", "script",
            "<script>", "</script>",
            "&lt;script&gt;", "&lt;/script&gt;",
            "<", ">", "&lt", "&gt"
        };

        /// <summary>
        /// Prevent if it is started with `-`/`+`
        /// Return true if it should be an issue.
        /// </summary>
        /// <param name="input">Text that require to test</param>
        /// <returns></returns>
        public static bool IsExistCsvInjection(string input)
        {
            bool isExist = false;
            if (string.IsNullOrEmpty(input))
            {
                return isExist;
            }
            // A leading sign is allowed only when the whole text parses as a float under the
            // current culture: "-12.5" passes, "-A1" is flagged.
            if (input.StartsWith("-") || input.StartsWith("+"))
            {
                //To check whether the string is `float`/`double` type
                float val = 0;
                //If false => should be issue
                //If true => it is fine
                isExist = !float.TryParse(input, out val);
            }
            else
            {
                // With Singleline the first .* consumes the rest of the text, so in effect only
                // the first character is tested against tab, carriage return, +, =, @ and -:
                // "=SUM(A1)" is flagged, "a=b" is not.
                isExist = !_notExistCsvInjectionRegex.IsMatch(input);
            }
            return isExist;
        }

        public static bool IsExistScript(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            return _blackListJS.Any(x => input.Contains(x));
        }

        public static bool IsExistHtmlTags(string input)
        {
            var isExistHtmlTags = !_notExistTagsRegex.IsMatch(input);
            var isExistScripts = IsExistScript(input);

            return (isExistHtmlTags || isExistScripts);
        }

        public static bool IsPlainText(string input)
        {
            var isExistHtmlTags = !_notExistTagsRegex.IsMatch(input);
            var isExistOtherIssue = IsExistScript(input);
            var isExistCsv = IsExistCsvInjection(input);

            return (!isExistHtmlTags && !isExistOtherIssue && !isExistCsv);
        }
    }
}
