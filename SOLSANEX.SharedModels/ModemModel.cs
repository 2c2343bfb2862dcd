/*
 * Modem and SIM details. Each string is capped in length and checked by a pattern or plain-text
 * attribute, and Ip is the only property with logic of its own.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class ModemModel
    {
        public ModemModel()
        {

        }
        public Guid ModemId { get; set; }

        [MaxLength(50)]
        [AlphaNumericRegx]
        public string Imei { get; set; }

        [MaxLength(50)]
        [PlainText]
        public string Model { get; set; }

        [MaxLength(50)]
        [PlainText]
        public string BoardSn { get; set; }

        [MaxLength(100)]
        [PlainText]
        public string Provider { get; set; }

        /// <summary>
        /// Backing field for Ip, which always holds the value as cleaned by the setter.
        /// </summary>
        private string _ip;
        [MaxLength(50)]
        [IpAddrRegx]
        public string Ip { 
            get { return _ip; } 
            // Removes every double quote from a non-empty value, so a value wrapped in quotes is
            // stored without them. Null and empty values are stored unchanged. Validation reads
            // the getter, so IpAddrRegx checks the stripped value.
            set { 
                if (!string.IsNullOrEmpty(value) && value.Contains("\""))
                    _ip = value.Replace("\"", string.Empty);
                else
                    _ip = value;
            } 
        }

        [MaxLength(100)]
        [PlainText]
        public string Apn { get; set; }

        [MaxLength(100)]
        [PlainText]
        public string SimVendor { get; set; }

        [MaxLength(100)]
        [AlphaNumericRegx]
        public string SimImei { get; set; }
    }
}
