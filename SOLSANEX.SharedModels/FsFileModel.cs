/*
 * Holds a file's name, content and separator as strings.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FsFileModel
    {
        public String FileName { get; set; }

        public String FileContent { get; set; }

        public String FileSep { get; set; }

        /// <summary>
        /// Leaves FileSep out; for example it gives "FileName = a.txt, FileContent = x=1" and
        /// writes the whole content however long it is.
        /// </summary>
        public override string ToString()
        {
            return $"FileName = {FileName}, FileContent = {FileContent}";
        }

    }
}
