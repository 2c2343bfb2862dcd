/*
 * Describes one stage file attached to a detected unit and derives the file name with its first
 * parenthesized index removed, which the certificate code uses as a lookup key.
 */
using System;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemDetectedUnitFileModel
    {
		public System.Guid AppReportShieldFullSystemDetectedUnitFileId { get; set; }
		public System.Guid AppReportShieldFullSystemDetectedUnitId { get; set; }
		public System.Guid AppReportStageFileId { get; set; }
		public string? AppReportStageFileName { get; set; }
		public string? AppReportStageFilePath { get; set; }

        public string? AppReportStageFileNameNoIndex
		{
            get
            {
				// Null or empty names are returned unchanged.
				if (string.IsNullOrEmpty(AppReportStageFileName))
					return AppReportStageFileName;
				return GetFileNameNoIndex(AppReportStageFileName);
            }
        }

		//ClientInfo_01-30-2022_11-20-28 (1).pdf
		private string GetFileNameNoIndex(string fileName)
        {
			// Example: "report (2).pdf" becomes "report .pdf" and keeps the space. Only the first
			// parenthesized group is removed, and the name is unchanged when "(" is at index 0,
			// ")" is missing, or the first ")" comes before the first "(".
			string result = fileName;
			if (fileName.Contains("("))
			{
				int idxBegin = fileName.IndexOf("(");
				int idxEnd = fileName.IndexOf(")");
				if(idxBegin > 0 && idxEnd > 0 && idxBegin < idxEnd)
                {
					int lenTotal = idxEnd - idxBegin + 1;
					result = fileName.Remove(idxBegin, lenTotal);
                }
			}
			return result;
        }
    }
}
