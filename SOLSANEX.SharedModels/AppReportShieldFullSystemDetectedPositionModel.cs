/*
 * Holds one detected position of a full system; the certificate summary reads only Position.
 */
using System;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemDetectedPositionModel
    {
		public System.Guid ShieldUnitPositionId { get; set; }
        public string? Position { get; set; }

    }
}
