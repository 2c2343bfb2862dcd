/*
 * Describes one FsField together with its file and section: the file id, name and separator, an
 * optional section, and whether the file is virtual. It also holds the field's name, data type and
 * group, and whether a mount file exists. For array fields it links the allowed values and the
 * layout structs, plus the FfsMapKeyName.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FsFieldModel
    {
        public Guid FsFileId { get; set; }

        [PlainText]
        [StringLength(100)]
        public string FsFileName { get; set; }
        [PlainText]
        [StringLength(50)]
        public string FsFileSep { get; set; }
        public Guid? FsFileSectionId { get; set; }

        [AlphaNumericSpaceDotUnderscoreDashRegx]
        [StringLength(50)]
        public string FsFileSectionName { get; set; }

        public bool IsVirtualFile { get; set; }

        public Guid FsFieldId { get; set; }

        [AlphaNumericSpaceDotUnderscoreDashRegx]
        [StringLength(45)]
        public string FsFieldName { get; set; }

        public Guid? FsFieldDataTypeId { get; set; }

        [AlphaNumericRegx]
        [StringLength(32)]
        public string FsFieldDataTypeName { get; set; }

        public Guid? FsFieldGroupId { get; set; }

        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string FsFieldGroupName { get; set; }

        /// <summary>
        /// Defaults to true, so a new model assumes the mount file exists unless set otherwise.
        /// </summary>
        public bool IsExistMountFile { get; set; } = true;

        /// <summary>
        /// Defaults to false; FeatureFsFieldModel.IsArray reads and writes this flag.
        /// </summary>
        public bool IsArray
        {
            get; set;
        }
        public ICollection<FsFieldArrayValidValueModel> ArrayValidValues { get; set; }
        public ICollection<FsFieldArrayStructModel> ArrayStruct { get; set; }
        public FfsMapKeyNameModel FfsMapKeyName { get; set; }
    }
}
