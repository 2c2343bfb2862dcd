/*
 * Describes a computer by its Cpuid and Hddid strings, its OsName and Name. The two name setters
 * cut any value longer than 500 characters to its first 500, so their MaxLength(500) check can
 * never fail.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class ComputerDetailsModel
    {
        [MaxLength(50)]
        [PlainText]
        public string Cpuid { get; set; }
        [MaxLength(50)]
        [PlainText]
        public string Hddid { get; set; }

        private String _osName;
        [MaxLength(500)]
        [PlainText]
        public string OsName
        {
            get => _osName;
            // Null and empty values pass through unchanged. For example, a 620-character value
            // keeps characters 0 to 499 and drops the other 120.
            set
            {
                var shrinked = value;
                if (!string.IsNullOrEmpty(value) && value.Length > 500)
                {
                    shrinked = shrinked.Substring(0, 500);
                }
                _osName = shrinked;
            }
        }

        private String _name;
        [MaxLength(500)]
        [PlainText]
        public string Name
        {
            get => _name;
            // Same truncation as OsName: a string of exactly 500 characters is stored as is.
            set
            {
                var shrinked = value;
                if (!string.IsNullOrEmpty(value) && value.Length > 500)
                {
                    shrinked = shrinked.Substring(0, 500);
                }
                _name = shrinked;
            }
        }        
    }
}
