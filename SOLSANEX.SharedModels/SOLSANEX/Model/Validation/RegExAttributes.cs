/*
 * Defines data-annotation attributes for model validation: character-set checks built on regular
 * expressions, a minimum-count check for lists, and plain-text checks for strings and string
 * lists. The plain-text attributes override IsValid and run the ValidationUtils checks in a fixed
 * order (tags, then script fragments, then CSV formula starts), setting ErrorMessage to describe
 * the first check that fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SOLSANEX.Model.Validation
{
    public class AlphaNumericRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericRegxAttribute() : base(@"^[a-zA-Z0-9]*$")
        {
            ErrorMessage = "Required alphanumeric";
        }
    }

    public class AlphaNumericUnderscoreRegxAttribute : RegularExpressionAttribute
    {
        /// <summary>
        /// RegularExpressionAttribute accepts a value only when the match spans the whole string,
        /// so this pattern works without anchors; the base attribute also treats null and empty
        /// values as valid.
        /// </summary>
        public AlphaNumericUnderscoreRegxAttribute() : base(@"[0-9A-Za-z_]+")
        {
            ErrorMessage = "Required alphanumeric or underscore";
        }
    }

    public class AlphaNumericSpaceDotUnderscoreRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotUnderscoreRegxAttribute() : base(@"^[ a-zA-Z0-9._]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or underscore";
        }
    }

    public class AlphaNumericSpaceDotUnderscoreDashRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotUnderscoreDashRegxAttribute() : base(@"^[ a-zA-Z0-9._-]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or underscore or dash";
        }
    }

    public class AlphaNumericSpaceDotDashRegxAttribute : RegularExpressionAttribute
    {
        public AlphaNumericSpaceDotDashRegxAttribute() : base(@"^[ a-zA-Z0-9.-]*$")
        {
            ErrorMessage = "Required alphanumeric or space or dot or dash";
        }
    }

    public class MacAddrRegxAttribute : RegularExpressionAttribute
    {
        /// <summary>
        /// Accepts letters, digits, spaces, dots, colons and dashes in any arrangement, so it
        /// checks characters, not address structure.
        /// </summary>
        public MacAddrRegxAttribute() : base(@"^[ a-zA-Z0-9.:-]*$")
        {
            ErrorMessage = "Invalid MAC Address";
        }
    }

    public class IpAddrRegxAttribute : RegularExpressionAttribute
    {
        public IpAddrRegxAttribute() : base(@"^[a-zA-Z0-9.:]*$")
        {
            ErrorMessage = "Invalid IP Address";
        }
    }

    public class CheckMinimumElementsAttribute : ValidationAttribute
    {
        private readonly int _minimumElements;

        public CheckMinimumElementsAttribute(int minimumElements = 1)
        {
            _minimumElements = minimumElements;
        }

        /// <summary>
        /// Null and any value that is not an IList fail; with the default minimum of 1, an empty
        /// list fails and a one-element list passes.
        /// </summary>
        public override bool IsValid(object value)
        {
            return value is IList list && !(list.Count < _minimumElements);
        }
    }

    public class PlainTextAttribute : RegularExpressionAttribute 
    {
        /// <summary>
        /// isMultiline chooses a pattern that also lets whitespace, including line breaks, through;
        /// in the other pattern . stops at a newline.
        /// </summary>
        public PlainTextAttribute(bool isMultiline) : base(isMultiline ? "^((?!.*<[^>]+>).|\\s)*" : "^(?!.*<[^>]+>).*")
        {
            ErrorMessage = "Required plain text. Tags not allowed (shared model)";
        }

        public PlainTextAttribute(string regexPattern) : base(regexPattern)
        {
            ErrorMessage = "Required plain text. Tags not allowed (shared model)";
        }

        public PlainTextAttribute() : this("^(?!.*<[^>]+>).*") { 
        }

        public override bool IsValid(object value)
        {
            bool isValid = true;
            var strVal = value?.ToString();
            // Null and empty values are valid, matching the base attribute's rule.
            if (strVal == null) return isValid;

            if (string.IsNullOrEmpty(strVal)) return isValid;
            // A leading newline is rejected here because the later checks run on the text with
            // line breaks removed and would not see it.
            if (strVal.StartsWith(System.Environment.NewLine))
            {
                isValid = false;
                ErrorMessage = "Required plain text. CSV formula is not allowed (cannot start with newline).";
                return isValid;
            }

            // With line breaks removed, the tag regex, whose . does not cross a newline, sees the
            // whole text as one line; e.g. "a", a newline and "<b>" becomes "a<b>" and is caught.
            var removedNewLineString = strVal.Replace(System.Environment.NewLine, string.Empty);

            isValid = !removedNewLineString.IsExistHtmlTags();
            if (!isValid)
            {
                ErrorMessage = "Required plain text. Tags not allowed.";
            }
            else
            {
                isValid = !ValidationUtils.IsExistScript(removedNewLineString); //Check for script tags
                if (!isValid)
                {
                    ErrorMessage = "Required plain text. script is not allowed.";
                }
                else
				{
                    isValid = !ValidationUtils.IsExistCsvInjection(removedNewLineString);
                    if (!isValid)
                    {
                        ErrorMessage = "Required plain text. CSV formula is not allowed.";
                    }
                }
            }

            return isValid;
        }
    }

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
            var valStringList = value as IList<string>;
            // Each element goes through the base regex match, which treats null or empty elements
            // as valid.
            bool isValid = valStringList.All(x => base.IsValid(x));
            if (!isValid)
            {
                ErrorMessage = "Required plain text. Tags not allowed.";
            }
            else
            {
                // Runs only after every element passed the tag check, so ErrorMessage names the
                // first failing stage across the whole list, not the failing element.
                isValid = !(valStringList.Any(x => ValidationUtils.IsExistScript(x))); //Check for script tags
                if (!isValid)
                {
                    ErrorMessage = "Required plain text. script is not allowed.";
                }
                else
                {
                    isValid = !(valStringList.Any(x => ValidationUtils.IsExistCsvInjection(x)));
                    if (!isValid)
                    {
                        ErrorMessage = "Required plain text. CSV formula is not allwed.";
                    }
                }
            }
            return isValid;
        }        
    }
}
