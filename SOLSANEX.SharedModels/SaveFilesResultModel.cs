/*
 * Result of saving files, with the list of saved paths.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class SaveFilesResultModel: BaseActionResultModel
    {
        /// <summary>
        /// Starts as succeeded with an empty path list, so saving zero files reports success.
        /// </summary>
        public SaveFilesResultModel()
        {
            IsSucceeded = true;
            SavedFilesPaths = new List<string>();
        }

        public List<string> SavedFilesPaths { get; set; }
    }
}
