/*
 * Id and name of one MIME type.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class MimeTypeModel
    {
        public Guid MimeTypeId { get; set; }
        public string MimeTypeName { get; set; }
    }
}
