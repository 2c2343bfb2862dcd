/*
 * Wraps one stage of an application report: it holds the stage model, attaches files to it,
 * records field values on the owning report and stamps the entry time. A stage must first be
 * passed to OnStageEntry of an AbstractAppReport, because that sets AppReport, and every write
 * here uses AppReport to rewrite the report file. Files go into the stage model, while field
 * values go into the report-wide field list and so are shared by all stages.
 */
using SOLSANEX.SharedModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteVos
{
    public class StageReport
    {
        public StageReport(Guid appReportStageTypeId)
        {
            StageReportModel = new AppReportStageModel();
            StageReportModel.AppReportStageTypeId = appReportStageTypeId;
        }

        /// <summary>
        /// Stores the content as Base64 and renames duplicates by inserting, in parentheses, the
        /// count of existing files whose name contains the base name and ends with the same
        /// extension. With log.txt already present, a second log.txt becomes log(1).txt and a third
        /// becomes log(2).txt.
        /// </summary>
        public virtual void AddFile(string fileName, byte[] content, Guid appReportFileTypeId)
        {
            if (StageReportModel.AppReportStageFile == null)
            {
                StageReportModel.AppReportStageFile = new List<AppReportStageFileModel>();
            }

            var dotIndex = fileName.LastIndexOf('.');
            // A name without a dot gets an empty extension and keeps the whole name as its base.
            if (dotIndex < 0)
                dotIndex = fileName.Length;
            var name = fileName.Substring(0, dotIndex);
            var extension = fileName.Substring(dotIndex);
            var fileLike = StageReportModel.AppReportStageFile.Where(x => x.FileName.Contains(name) && x.FileName.EndsWith(extension)).Count();

            if (fileLike > 0)
            {
                fileName = name + "(" + fileLike + ")" + extension;
            }

            var appReportStageFile = new AppReportStageFileModel
            {
                FileName = fileName,
                ContentBase64 = Convert.ToBase64String(content),
                AppReportFileTypeId = appReportFileTypeId
            };

            StageReportModel.AppReportStageFile.Add(appReportStageFile);
            // Needs AppReport, which OnStageEntry sets; until then there is no report to save
            // through.
            AppReport.SaveReportOnDisk();
        }

        public AppReportStageModel StageReportModel { get; private set; }

        /// <summary>
        /// Upserts a value keyed by field id in the report-wide list: an existing entry is
        /// overwritten, otherwise a new one is added, and the report is then saved. A null id or an
        /// unattached report makes the call a no-op, and any exception during the update is
        /// swallowed.
        /// </summary>
        public virtual void AddOrUpdatedField(Guid? fieldId, object value)
        {
            if (fieldId == null)
                return;

            if (
                AppReport == null
                || AppReport.AppReportModel == null
                || AppReport.AppReportModel.AppReport == null
            )
            {
                return;
            }

            try
            {
                string sendValue;
                if (value == null)
                    sendValue = string.Empty;
                else
                {
                    // Formattable values use the invariant culture, so 1.5 becomes "1.5" under any
                    // system locale; a null value becomes an empty string.
                    if (value is IFormattable)
                        sendValue = ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    else
                        sendValue = value.ToString();
                }

                if (AppReport.AppReportModel.AppReport.AppReportAppTypeFsField == null)
                {
                    AppReport.AppReportModel.AppReport.AppReportAppTypeFsField = new List<AppReportAppTypeFsFieldModel>();
                }
                var appReportAppTypeFsField = AppReport.AppReportModel.AppReport.AppReportAppTypeFsField.FirstOrDefault
                                                                                    (x => x.InstallationSoftwareAppTypeFsFieldId == fieldId);
                if (appReportAppTypeFsField == null)
                {
                    AppReport.AppReportModel.AppReport.AppReportAppTypeFsField.Add(new AppReportAppTypeFsFieldModel
                    {
                        InstallationSoftwareAppTypeFsFieldId = fieldId.Value,
                        Value = sendValue
                    });
                }
                else
                {
                    appReportAppTypeFsField.Value = sendValue;
                }                
                AppReport.SaveReportOnDisk();
            }
            catch
            {
            }
        }

        public DateTime StageEntryDateTime
        {
            get => StageReportModel.StageEntryDateTime;
            set
            {
                StageReportModel.StageEntryDateTime = value;
                // Saves through AppReport, so the stage must be attached first.
                AppReport.SaveReportOnDisk();
            }
        }

        /// <summary>
        /// Set by AbstractAppReport.OnStageEntry.
        /// </summary>
        public AbstractAppReport AppReport { get; internal set; }
    }
}
