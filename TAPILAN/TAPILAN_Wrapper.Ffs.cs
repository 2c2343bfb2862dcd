using System.Collections.Generic;
using TAPI_result_e = TAPILAN.Structs.TAPI_result_e;

namespace TAPILAN
{
    public partial class TAPILAN_Wrapper
    {
        /// <summary>
        /// getListFFS: List the files of the Flash File System (FFS) with their size
        /// </summary>
        /// <param name="ref listFFS">Dictionary filled with the file names and their size in bytes</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e getListFFS(ref Dictionary<string, ulong> listFFS)
        {
            Structs.TAPI_ffs_t* ffs = null;

            TAPI_result_e status = TAPI_ListFFS(&ffs, getDefaultProgressEvent());

            if (status != TAPI_result_e.e_RESULT_OK)
            {
                return status;
            }

            listFFS.Clear();
            for (uint i = 0; i < ffs->numFiles; i++)
            {
                listFFS[ffs->files[i].getName()] = ffs->files[i].size;
            }

            return releaseFFS(ffs);
        }

        /// <summary>
        /// releaseFFS: Releases a TAPI_ffs_t given by the TAPI library
        /// </summary>
        /// <param name="Structs.TAPI_ffs_t* ffs">FFS to release</param>
        /// <returns>returns TAPI_result_e</returns>
        public unsafe TAPI_result_e releaseFFS(Structs.TAPI_ffs_t* ffs)
        {
            return TAPI_LibReleaseFFS(ref *ffs);
        }

        /// <summary>
        /// readFiles: Copies the files of an online frame whose names are asked for
        /// </summary>
        /// <param name="Structs.TAPI_outputFrame_t outputFrame">Output frame read online</param>
        /// <param name="Structs.TAPI_inputFrame_t inputFrame">Input frame read online</param>
        /// <param name="List string filesNameList">List of the filename to get</param>
        /// <param name="Dictionary<string, byte[]> filesDictionary">Dictionary filled with the files found</param>
        /// <param name="int frameID">Id of the online frame</param>
        private unsafe void readFiles(Structs.TAPI_outputFrame_t outputFrame, Structs.TAPI_inputFrame_t inputFrame, List<string> filesNameList, ref Dictionary<string, byte[]> filesDictionary, ref int frameID)
        {
            frameID = outputFrame.frameID;

            Structs.TAPI_dirData_t*[] dirDatas = { outputFrame.dirData, inputFrame.dirData };

            foreach (Structs.TAPI_dirData_t* dirData in dirDatas)
            {
                if (dirData == null)
                {
                    continue;
                }

                for (uint i = 0; i < dirData->numFiles; i++)
                {
                    string name = dirData->files[i].getName();

                    if (filesNameList.Contains(name))
                    {
                        filesDictionary[name] = dirData->files[i].getData();
                    }
                }
            }
        }
    }
}
