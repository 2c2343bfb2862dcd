/*
 * Describes how an array FsField is laid out: its delimiter, start and stop characters of at most
 * 2 characters each, and whether the array length is included. The full model adds audit fields
 * and the nested field and delimiter objects. The parser model copies the delimiter text into its
 * own property and leaves out the audit fields and nested objects.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FsFieldArrayStructModel
    {
        public Guid FsFieldArrayStructId { get; set; }

        public Guid? FsFieldId { get; set; }

        public Guid? FsFieldArrayDelimiterId { get; set; }

        [PlainText]
        [StringLength(2)]
        public string StartChar { get; set; }

        [PlainText]
        [StringLength(2)]
        public string StopChar { get; set; }

        public bool IsIncludeArrayLength { get; set; }
        public bool? Deleted { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? LastUpdatedBy { get; set; }
        public DateTime? LastUpdatedOn { get; set; }

        public FsFieldModel FsField { get; set; }
        public FsFieldArrayDelimiterModel FsFieldArrayDelimiter { get; set; }
    }

    public class FsFieldArrayStructParserModel
    {
        public Guid FsFieldArrayStructId { get; set; }

        public Guid? FsFieldId { get; set; }

        public Guid? FsFieldArrayDelimiterId { get; set; }

        /// <summary>
        /// Holds the delimiter text directly, with the same 5-character cap as
        /// FsFieldArrayDelimiterModel.Delimiter, so a parser needs no nested delimiter object.
        /// </summary>
        [PlainText]
        [StringLength(5)]
        public string FsFieldArrayDelimiterDelimiter { get; set; }

        [PlainText]
        [StringLength(2)]
        public string StartChar { get; set; }

        [PlainText]
        [StringLength(2)]
        public string StopChar { get; set; }

        public bool IsIncludeArrayLength { get; set; }
    }


}
