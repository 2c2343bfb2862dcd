/*
 * Maps a key name id to a field path inside an FfsMap. Both of these are marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyModel
    {
        public Guid? FfsMapKeyId { get; set; }
        public Guid FfsMapId { get; set; }
        public string FfsMapName { get; set; }
        /// <summary>
        /// Required never fails on a non-nullable Guid, so Guid.Empty passes this check.
        /// </summary>
        [Required]
        public Guid FfsMapKeyNameId { get; set; }
        [Required]
        public string FieldPath { get; set; }
        public string Description { get; set; }
    }
}
