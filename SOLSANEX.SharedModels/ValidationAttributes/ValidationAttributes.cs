/*
 * Data-annotation attributes that validate model properties, plus the helper class they share.
 * Most attributes only pass a character-class pattern to RegularExpressionAttribute, whose check
 * accepts null or empty strings and needs the match to span the whole string. The two plain-text
 * attributes override IsValid to run three checks in turn through ValidationUtils: tags, script
 * keywords and spreadsheet formula starts. The first check that fails writes its message to
 * ErrorMessage and stops. CheckMinimumElementsAttribute instead counts collection items.
 */
namespace SOLSANEX.SharedModels.ValidationAttributes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Alpha Numeric Regular expression Validation For Model Property.
    /// </summary>
    public class AlphaNumericRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericRegxAttribute() : base("^[a-zA-Z0-9]*$")
        {
            ErrorMessage = "Required alphanumeric";
        }
    }

    /// <summary>
    /// Alpha Numeric Underscore Regular expression Validation For Model Property.
    /// </summary>
    public class AlphaNumericUnderscoreRegxAttribute : RegularExpressionAttribute
    {
        /// <summary>
        /// Unlike its neighbours this pattern has no anchors and uses +, but the base check still
        /// needs the match to cover the whole string, and an empty value passes before the pattern
        /// runs.
        /// </summary>
        public AlphaNumericUnderscoreRegxAttribute() : base("[0-9A-Za-z_]+")
        {
            ErrorMessage = "Required alphanumeric or underscore";
        }
    }

    /// <summary>
    /// Alpha Numeric Space Dot Underscore Regular expression Validation For Model Property.
    /// </summary>
    public class AlphaNumericSpaceDotUnderscoreRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotUnderscoreRegxAttribute() : base("^[ a-zA-Z0-9._]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or underscore";
        }
    }

    /// <summary>
    /// Alpha Numeric Space Dot Underscore Dash Regular expression Validation For Model Property.
    /// </summary>
    public class AlphaNumericSpaceDotUnderscoreDashRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotUnderscoreDashRegxAttribute() : base("^[ a-zA-Z0-9._-]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or underscore or dash";
        }
    }

    /// <summary>
    /// Alpha Numeric Space Dot Dash Regular expression Validation For Model Property.
    /// </summary>
    public class AlphaNumericSpaceDotDashRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotDashRegxAttribute() : base("^[ a-zA-Z0-9.-]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or dash";
        }
    }

    /// <summary>
    /// Checks only the allowed characters, not the address layout: spaces, letters, digits, dots,
    /// colons and dashes in any order and count.
    /// </summary>
    public class MacAddrRegxAttribute : RegularExpressionAttribute
    {
        public MacAddrRegxAttribute() : base("^[ a-zA-Z0-9.:-]*$")
        {
            ErrorMessage = "Invalid MAC Address";
        }
    }

    /// <summary>
    /// Same character-only approach: letters, digits, dots and colons, which admits both dotted and
    /// colon-separated forms without checking their structure.
    /// </summary>
    public class IpAddrRegxAttribute : RegularExpressionAttribute
    {
        public IpAddrRegxAttribute() : base("^[a-zA-Z0-9.:]*$")
        {
            ErrorMessage = "Invalid IP Address";
        }
    }

    /// <summary>
    /// Validates the list to contain the minimum number of elements.
    /// </summary>
    public class CheckMinimumElementsAttribute : ValidationAttribute
    {
        /// <summary>
        /// The minimum number of elements that should be in the collection
        /// </summary>
        private readonly int _minimumElements;

        public CheckMinimumElementsAttribute(int minimumElements = 1)
        {
            _minimumElements = minimumElements;
        }

        /// <summary>
        /// Anything that is not an IList, null included, fails, so this also acts as a required
        /// check. With minimumElements 2, a one-item list is rejected and a two-item list passes.
        /// </summary>
        public override bool IsValid(object value)
        {
            var list = value as IList;

            return (list is object && list.Count >= this._minimumElements);
        }
    }
    /// <summary>
    /// Plain text model validation, no html tags allowed.
    /// </summary>
    public class PlainTextAttribute : RegularExpressionAttribute
    {
        /// <summary>
        /// Matches unless a tag appears: the lookahead at the start looks for '&lt;', one or more
        /// non-'&gt;' characters, then '&gt;'. So 'a&lt;b&gt;c' fails while 'a &lt; b' and
        /// 'a&lt;&gt;b' pass. Because '.' stops at a line break, it sees only the first line, which
        /// is why IsValid removes newlines first.
        /// </summary>
        private readonly Regex tagsRegexSingleLineText = new Regex(@"^(?!.*<[^>]+>).*");

        public PlainTextAttribute(bool isMultiline)
                    : base(isMultiline ? @"^((?!.*<[^>]+>).|\s)*" : @"^(?!.*<[^>]+>).*")
        {
            ErrorMessage = "Required plain text. Tags not allowed (shared model)";
        }

        public PlainTextAttribute(string regexPattern) : base(regexPattern)
        {
            tagsRegexSingleLineText = new Regex(@"^(?!.*<[^>]+>).*");

            ErrorMessage = "Required plain text. Tags not allowed (shared model)";
        }

        public PlainTextAttribute() : this("^(?!.*<[^>]+>).*")
        {
        }

        public override bool IsValid(object value)
        {
            var isValid = true;

            if (value == null)
            {
                return isValid;
            }

            var str = value.ToString();

            if (string.IsNullOrEmpty(str))
            {
                return isValid;
            }

            // Checked before newlines are stripped, because the replacement below would remove the
            // leading break and let the text through.
            if (str.StartsWith(Environment.NewLine))
            {
                isValid = false;
                ErrorMessage = "Required plain text. CSV formula is not allowed (cannot start with newline).";
                return isValid;
            }

            // Joining the lines lets both the tag lookahead and the CSV pattern scan the whole
            // text rather than only its first line.
            var input = str.Replace(Environment.NewLine, string.Empty);

            isValid = this.tagsRegexSingleLineText.IsMatch(input);

            if (!isValid)
            {
                ErrorMessage = "Required plain text. Tags not allowed.";
                return isValid;
            }

            isValid = !ValidationUtils.IsExistScript(input);

            if (!isValid)
            {
                ErrorMessage = "Required plain text. script is not allowed.";
                return isValid;
            }

            isValid = !ValidationUtils.IsExistCsvInjection(input);

            if (!isValid)
            {
                ErrorMessage = "Required plain text. CSV formula is not allowed.";
                return isValid;
            }

            return isValid;
        }
    }

    /// <summary>
    /// Plain text list model validation, no html tags allowed.
    /// </summary>
    public class PlainTextListAttribute : RegularExpressionAttribute
    {
        public PlainTextListAttribute() : base("^(?!.*<[^>]+>).*")
        {
            ErrorMessage = "Required plain text. Tags not allowed";
        }

        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return true;
            }

            // The value must be an IList<string>; any other type leaves this null, and the All
            // call below throws.
            var inputs = value as IList<string>;

            // Each element goes through the base pattern with its whole-string rule, so an element
            // containing a line break also fails here. The '.*' stops at the break, and the match
            // comes out shorter than the string.
            var isValid = inputs.All(x => base.IsValid(x));

            if (!isValid)
            {
                ErrorMessage = "Required plain text. Tags not allowed.";
                return isValid;
            }

            isValid = !inputs.Any(x => ValidationUtils.IsExistScript(x));

            if (!isValid)
            {
                ErrorMessage = "Required plain text. script is not allowed.";
                return isValid;
            }

            isValid = !inputs.Any(x => ValidationUtils.IsExistCsvInjection(x));
            if (!isValid)
            {
                ErrorMessage = "Required plain text. CSV formula is not allwed.";
                return isValid;
            }

            return isValid;
        }
    }

    public static class ValidationUtils
    {
        private static Regex _notExistTagsRegex = new Regex(@"^(?!.*<[^>]+>).*");
        /// <summary>
        /// Fails when the text starts with tab, CR, +, =, @ or -, or has a line break before its
        /// last character, since "." cannot cross a newline.
        /// </summary>
        private static Regex _notExistCsvInjectionRegex = new Regex(@"^(?![\t\r+=@-]).*$");
        private static List<string> _blackListJS = new List<string>()
        {
            "javascript", "<script>", "</script>", "&lt;script&gt;", "&lt;/script&gt;"
        };

        public static bool IsExistCsvInjection(string input)
        {
            bool result = false;

            if (string.IsNullOrEmpty(input))
            {
                return result;
            }

            // A leading sign is accepted only when the whole text parses as a float, following the
            // current culture. So '-12.5' is not flagged, while '-A1' or '+=1' is.
            if (input.StartsWith("-") || input.StartsWith("+"))
            {
                var number = 0f;
                result = !float.TryParse(input, out number);
            }
            else
            {
                // For all other inputs the pattern flags a leading tab, carriage return, '=' or
                // '@'.
                result = !_notExistCsvInjectionRegex.IsMatch(input);
            }

            return result;
        }

        public static bool IsExistScript(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // Contains is ordinal and case-sensitive here, so 'javascript' is found but
            // 'JavaScript' is not.
            return _blackListJS.Any(x => input.Contains(x));
        }

        /// <summary>
        /// Combines the tag and script tests into one call. The input must not be null, since
        /// Regex.IsMatch throws on null, and the tag pattern sees only the first line.
        /// </summary>
        public static bool IsExistHtmlTags(this string input)
        {
            var ret1 = !_notExistTagsRegex.IsMatch(input);

            var ret2 = IsExistScript(input);

            return ret1 || ret2;
        }
    }
}
