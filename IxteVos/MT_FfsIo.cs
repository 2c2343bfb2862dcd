namespace IxteVos
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	using TAPILAN;
	using TAPILAN.Structs;

	public class MT_FfsIo : IxteVo_SeeQ
	{
		/// <summary>
		/// Number of full write-switch-verify passes; 1 means no retry.
		/// </summary>
		public static int WriteAllRetryTimes = 1;					// default is only write

		/// <summary>
		/// Read-back attempts per file when verifying, with ReadRetryIntervalSec seconds between
		/// them.
		/// </summary>
		public static int ReadRetryTimes = 3;						// default is communication max time for 1 command

		public static int ReadRetryIntervalSec = 3;					// default is three seconds

		private MT_EyeSphereCommand _eyesphereCommand;

		public int SwitchDelay { get; set; }

		private static MT_FfsIo _instance;

		/// <summary>
		/// Lazily created and not thread-safe; uses a 10000 ms switch delay.
		/// </summary>
		public static MT_FfsIo Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MT_FfsIo(TAPILAN_Wrapper.Instance, 10000);
				}

				return _instance;
			}
		}

		private MT_FfsIo(TAPILAN_Wrapper tapiWrapper, int switchDelay)
			: base(tapiWrapper)
		{
			SwitchDelay = switchDelay;
			_eyesphereCommand = new MT_EyeSphereCommand(TAPILAN_Wrapper.Instance, false);
		}

		public TAPI_result_e ReadFile(string fileName, ref string data)
		{
			TAPI_result_e result = TapilanWrapper.ReadFile(fileName, ref data);
			return result;
		}

		public TAPI_result_e DeleteFile(string fileName)
		{
			TAPI_result_e result = TapilanWrapper.EraseFile(fileName);
			return result;
		}

		public TAPI_result_e GetListFFS(ref Dictionary<string, ulong> filesList)
		{
			TAPI_result_e result = TapilanWrapper.getListFFS(ref filesList);
			return result;
		}

		/// <summary>
		/// Only an online unit is read. A bulk download that returns ErrorFlagSet still counts as
		/// success, and single-file reads are appended after it.
		/// </summary>
		public TAPI_result_e ReadFullFfs(ref Dictionary<string, string> ffs)
		{
			ffs.Clear();
			MT_SeeQConnection seeQCon = new MT_SeeQConnection(TAPILAN_Wrapper.Instance);
			TAPI_status_e seeQStatus = default(TAPI_status_e);
			TAPI_result_e result = seeQCon.GetStatus(out seeQStatus);

			if (result == TAPI_result_e.TAPI_OK && seeQStatus == TAPI_status_e.ONLINE)
			{
				TAPI_result_e res = TapilanWrapper.downloadFFS(ref ffs);
				if (res != TAPI_result_e.TAPI_OK && res != TAPI_result_e.ErrorFlagSet)
					result = res;

				// The log entry is added before any ReadAddFile, which appends a line to it per
				// file.
				ffs.Add("LOGS/log.csv", "File;Result\r\n");

				List<string> filesList = new List<string>()
				{
					"About.txt",
					"OTP/SN.txt",
				};

				// The info and version reads are optional: a failure does not change result and is
				// not logged.
				ReadAddFile("/proc/ims/info.cfg", ffs, ref result, true);

				ReadAddFile("/proc/ims/version.txt", ffs, ref result, true);

				// The key has no leading slash because ReadAddFile strips it. The extra files are
				// read only when the version is present and is not "1".
				if (ffs.ContainsKey("proc/ims/version.txt") && ffs["proc/ims/version.txt"].Trim() != "1")
				{
					filesList.AddRange(new List<string>()
					{
						"/proc/ims/OTA_AUTH_public.key",
						"/proc/ims/ME_Cloud_public_key.pem",
						"/proc/ims/IEK_enc.bin",
						"/proc/ims/enc_car_privKey.pem",
						"/proc/ims/enc_car_Cert.crt",
						"/proc/ims/web_ca.crt",
						"/proc/ims/CMAC-SK_enc.bin",
						"/proc/ims/Blob.dat",
						"/proc/ims/url.txt",
						"/proc/ims/server_name.txt",
						"/proc/ims/REST_API.txt",
					});
				}

				foreach (var file in filesList)
				{
					res = ReadAddFile(file, ffs, ref result, false);
				}

			}
			else
			{
				if (result == TAPI_result_e.TAPI_OK)
					result = TAPI_result_e.Timeout;
			}

			return result;
		}

		/// <summary>
		/// Throws on Add if the key already exists, for example when the bulk download already
		/// returned the same file.
		/// </summary>
		private TAPI_result_e ReadAddFile(string file, Dictionary<string, string> ffs, ref TAPI_result_e result, bool ignoreResult = false)
		{
			string data = string.Empty;
			TAPI_result_e res = file == "About.txt" ? TapilanWrapper.GetAbout(ref data) : TapilanWrapper.ReadFile(file, ref data);
			if (!ignoreResult)
				if (res != TAPI_result_e.TAPI_OK && res != TAPI_result_e.ErrorFlagSet)
					result = res;
			if (res == TAPI_result_e.TAPI_OK)
				ffs.Add(file.StartsWith("/") ? file.Substring(1) : file, data);

			// Logged when the result counts, or when an optional read succeeded.
			if (!ignoreResult || (ignoreResult && res == TAPI_result_e.TAPI_OK))
				ffs["LOGS/log.csv"] += file + ";" + res.ToString() + "\r\n";

			return res;
		}

		/// <summary>
		/// Reads a FFS file and outputs a Virtual file, which is a virtual representation of an INI file.
		/// </summary>
		/// <param name="fileName">Path in relation to /mnt/ e.g. for /mnt/proc/ims/test.txt the fileName is proc/ims/test.txt</param>
		/// <param name="virtualFile">Virtual file representation containing sections and its respective fields</param>
		/// <returns>TAPI_OK on success, other TAPI values explain failure reasons.</returns>
		public TAPI_result_e ReadVirtualFile(string fileName, out VirtualFile virtualFile)
		{
			// Get a file from FFS
			string content = string.Empty;
			// Virtual file names are relative to the mount, so "mnt/" is prepended here.
			// ReadRegularFile takes the path as given.
			TAPI_result_e result = ReadFile("mnt/" + fileName, ref content);

			if (result == TAPI_result_e.TAPI_OK)
			{
				try
				{
					// Trailing whitespace is trimmed so that a final newline does not produce an
					// empty last line.
					virtualFile = new VirtualFile(fileName, content.TrimEnd().Split('\n'));
				}
				catch (System.Exception)
				{
					// return wrong data format - parse failure -> so return "are file could not be written"
					result = TAPI_result_e.FilenotWritten;
					virtualFile = null;
				}
			}
			else
			{
				virtualFile = null;
			}

			return result;
		}

		/// <summary>
		/// Reads a FFS file and outputs a Regular file, which is a ffs file representation that is not formatted according to an INI format.
		/// </summary>
		/// <param name="fileName">Path in relation to /mnt/ e.g. for /mnt/proc/ims/test.txt the fileName is proc/ims/test.txt</param>
		/// <param name="regularFile">Regular file representation containing only raw content</param>
		/// <returns>TAPI_OK on success, other TAPI values explain failure reasons.</returns>
		public TAPI_result_e ReadRegularFile(string fileName, out RegularFile regularFile)
		{
			// Get a file from FFS
			string content = string.Empty;
			TAPI_result_e result = ReadFile(fileName, ref content);

			if (result == TAPI_result_e.TAPI_OK)
			{
				try
				{
					regularFile = new RegularFile(fileName, content);
				}
				catch (System.Exception)
				{
					// return wrong data format - parse failure -> so return "are file could not be written"
					result = TAPI_result_e.FilenotWritten;
					regularFile = null;
				}
			}
			else
			{
				regularFile = null;
			}

			return result;
		}

		/// <summary>
		/// Reads a virtual file with fileName::sectionName::fieldName into a value.
		/// </summary>
		/// <param name="vfFieldName">Name of a virtual file with FileName::SectionName::FieldName format</param>
		/// <param name="value">The read value</param>
		/// <returns>Standard TAPI_RESULT values</returns>
		public TAPI_result_e ReadFieldFromVirtualFile(string vfFieldName, out string value)
		{
			// Returned when the name does not have exactly three "::" parts.
			TAPI_result_e result = TAPI_result_e.TAPILAN_INTERNAL_ERROR;
			string[] path = vfFieldName.Split(new string[] { "::" }, StringSplitOptions.None);
			if (path.Length == 3)
			{
				result = this.ReadFieldFromVirtualFile(path[0], path[1], path[2], out value);
			}
			else
			{
				value = null;
			}

			return result;
		}

		/// <summary>
		/// Reads a virtual file into a value.
		/// </summary>
		/// <param name="fileName">Name of a virtual file</param>
		/// <param name="sectionName">Section name</param>
		/// <param name="fieldName">Field name</param>
		/// <param name="value">The read value</param>
		/// <returns>Standard TAPI_RESULT values</returns>
		public TAPI_result_e ReadFieldFromVirtualFile(string fileName, string sectionName, string fieldName, out string value)
		{
			// Get a file from FFS
			string content = string.Empty;
			TAPI_result_e result = ReadFile("mnt/" + fileName, ref content);

			if (result == TAPI_result_e.TAPI_OK)
			{
				try
				{
					VirtualFile virtualFile = new VirtualFile(fileName, content.TrimEnd().Split('\n'));
					// A missing section or field throws here and is reported as FilenotWritten,
					// like a parse failure.
					value = virtualFile.SectionsDict[sectionName].FieldsDict[fieldName].GetStringValue();
				}
				catch (System.Exception)
				{
					// return wrong data format - parse failure -> so return "are file could not be written"
					result = TAPI_result_e.FilenotWritten;
					value = null;
				}
			}
			else
			{
				value = null;
			}

			return result;
		}

		/// <summary>
		/// Erasing stops at the first failure, but writing still goes ahead, and a successful write
		/// overwrites the erase error code.
		/// </summary>
		public TAPI_result_e WriteFullFss(Dictionary<string, string> ffs)
		{
			Dictionary<string, ulong> filesList = new Dictionary<string, ulong>();
			TAPI_result_e write_Result = TapilanWrapper.getListFFS(ref filesList);
			if (write_Result == TAPI_result_e.TAPI_OK)
			{
				foreach (var filePair in filesList)
				{
					write_Result = TapilanWrapper.EraseFile(filePair.Key);
					if (write_Result != TAPI_result_e.TAPI_OK)
					{
						break;
					}
				}
			}

			foreach (var filePair in ffs)
			{
				write_Result = WriteFile(new RegularFile(filePair.Key, filePair.Value));
				if (write_Result != TAPI_result_e.TAPI_OK)
				{
					break;
				}
			}

			return write_Result;
		}

		/// <summary>
		/// Writes a FFSFile to FFS.
		/// </summary>
		/// <param name="file">The file content</param>
		/// <returns>Standard TAPI_RESULT values</returns>
		private TAPI_result_e WriteFile(FFSFile file)
		{
			TAPI_result_e result = TAPI_result_e.TAPILAN_INTERNAL_ERROR;

			if (!(file is BinaryFile))
			{
				// Binary files are sent as bytes; sending their Base64 text would store the
				// encoding instead of the data.
				result = TapilanWrapper.WriteFile(file.FullFileName, file.ToString());
			}
			else
			{
				result = TapilanWrapper.WriteFile(file.FullFileName, ((BinaryFile)file).Data);
			}

			if (result == TAPI_result_e.TAPI_OK)
			{
				result = VerifyWrite(file);
			}

			return result;
		}

		/// <summary>
		/// Re-reads the file until it matches, a read fails, or ReadRetryTimes is reached. The read
		/// length is bounded by the length of the text being written.
		/// </summary>
		private TAPI_result_e VerifyWrite(FFSFile ffsFile)
		{
			FFSFile ffsReadFile;
			TAPI_result_e read_Result;
			int counter = 0;
			do
			{
				counter++;
				if (counter > 1)
					Thread.Sleep(ReadRetryIntervalSec * 1000);

				// Only an exact VirtualFile is parsed as INI; subclasses are compared as raw text.
				if (ffsFile.GetType() == typeof(VirtualFile))
				{
					VirtualFile readVf;
					read_Result = this.ReadVirtualFile(ffsFile.FileName, out readVf);
					ffsReadFile = readVf;
				}
				else
				{
					string ffsContentAfterWrite = string.Empty;
					read_Result = this.TapilanWrapper.ReadFile(ffsFile.FullFileName, ref ffsContentAfterWrite, Convert.ToUInt64(ffsFile.ToString().Length));
					ffsReadFile = new RegularFile(ffsFile.FullFileName, ffsContentAfterWrite);
				}
			}
			while (read_Result == TAPI_result_e.TAPI_OK && !ffsFile.CompareTo(ffsReadFile) && counter < ReadRetryTimes);

			if (read_Result == TAPI_result_e.TAPI_OK)
			{
				read_Result = ffsFile.CompareTo(ffsReadFile) ? TAPI_result_e.TAPI_OK : TAPI_result_e.FilenotWrittenVerifyFailed;
			}

			return read_Result;
		}

		/// <summary>
		/// Runs even after a failed write. It waits SwitchDelay ms, switches to app (the current
		/// app from ps if app is empty) unless switchApp is false, then re-verifies only the files
		/// that wrote successfully.
		/// </summary>
		private WriteFiles_Result_e SwitchAndValidate(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string app, bool switchApp)
		{
			WriteFiles_Result_e result = WriteFiles_Result_e.OK;
			TAPI_result_e switchResult = TAPI_result_e.TAPI_OK;

			Thread.Sleep(SwitchDelay);
			//switch back
			if (switchApp && string.IsNullOrEmpty(app))
			{
				switchResult = _eyesphereCommand.ps(ref app);
			}
			if (switchApp && switchResult == TAPI_result_e.TAPI_OK)
			{
				switchResult = _eyesphereCommand.SwitchApplication(app);
			}
			if (switchResult != TAPI_result_e.TAPI_OK)
					result = WriteFiles_Result_e.FAILED_TO_SWITCH;

			if (result == WriteFiles_Result_e.OK)
			{
				//read, wait, read, wait, read, wait until timeout
				foreach (var file in new List<FFSFile>(listOfFilesToWrite.Keys))
				{
					if (listOfFilesToWrite[file] != TAPI_result_e.TAPI_OK)
					{
						continue;
					}

					FFSFile ffsReadFile = null;
					int counter = 0;
					do
					{
						counter++;
						if (counter > 1)
						{
							Thread.Sleep(ReadRetryIntervalSec * 1000);
						}

						if (file.GetType() == typeof(VirtualFile))
						{
							VirtualFile readVf;
							switchResult = this.ReadVirtualFile(file.FileName, out readVf);
							ffsReadFile = readVf;
						}
						else
						{
							string ffsContentAfterWrite = string.Empty;
							switchResult = this.ReadFile(file.FullFileName, ref ffsContentAfterWrite);
							RegularFile readRf = new RegularFile(file.FullFileName, ffsContentAfterWrite);
							ffsReadFile = readRf;
						}
					}
					while (switchResult == TAPI_result_e.TAPI_OK && !file.CompareTo(ffsReadFile) && counter < ReadRetryTimes);

					if (switchResult == TAPI_result_e.TAPI_OK)
					{
						if (file.CompareTo(ffsReadFile))
						{
							listOfFilesToWrite[file] = switchResult;
						}
						else
						{
							result = WriteFiles_Result_e.FAILED_TO_VERIFY;
							listOfFilesToWrite[file] = TAPI_result_e.FilenotWrittenVerifyFailed;
						}
					}
					else
					{
						result = WriteFiles_Result_e.FAILED_TO_VERIFY;
						listOfFilesToWrite[file] = switchResult;
					}
				}
			}

			return result;
		}

		private string GetApp(SwitchAppType_e switchAppType)
		{
			string app = string.Empty;
			TAPI_result_e result = _eyesphereCommand.ps(ref app);
			if (result == TAPI_result_e.TAPI_OK)
			{
				//current is app returned from ps
				if (switchAppType == SwitchAppType_e.DEFAULT_APP)
					app = "AWS2 :";
			}

			return app;
		}

		/// <summary>
		/// Writes a list of virtual files onto a DataCd and waits for a switch and verifies the write.
		/// </summary>
		/// <param name="listOfFilesToWrite">Dictionary of a list of virtual files to write onto the DataCd and the expected 
		/// value is empty i.e. new Dictionary<FFSFile, TAPI_result_e>()</param>
		/// <returns>OK on success, other Wrire_Result_e values explains failure</returns>
		public WriteFiles_Result_e WriteFiles(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite)
		{
			return WriteFilesRetry(ref listOfFilesToWrite, null, null);
		}

		public  WriteFiles_Result_e WriteFiles(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string installationSerialNumber)
		{
			return WriteFilesRetry(ref listOfFilesToWrite, installationSerialNumber, null);
		}

		/// <summary>
		/// Writes a list of virtual files onto a DataCd and waits for a switch and verifies the write.
		/// </summary>
		/// <param name="listOfFilesToWrite">
		/// Dictionary of a list of virtual files to write onto the DataCd and the expected 
		/// value is empty i.e. new Dictionary<FFSFile, TAPI_result_e>()
		/// </param>
		/// <param name="installationSerialNumber">
		/// Serial number from the installation - if specified it will be compared to the installation 
		/// from the unit - in case if they will be different the result will be 
		/// SERIAL_NUBMER_CHANGED and the files will not be flashed
		/// </param>
		/// <param name="switchAppType">Application to which if should be switched for verification; IGNORE_SWITCH_APP verifies without switching</param>
		public WriteFiles_Result_e WriteFiles(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string installationSerialNumber, SwitchAppType_e switchAppType)
		{
			return WriteFilesRetry(ref listOfFilesToWrite, installationSerialNumber, GetApp(switchAppType), switchAppType != SwitchAppType_e.IGNORE_SWITCH_APP);
		}

		/// <summary>
		/// Writes a list of virtual files onto a DataCd and waits for a switch and verifies the write.
		/// </summary>
		/// <param name="listOfFilesToWrite">
		/// Dictionary of a list of virtual files to write onto the DataCd and the expected 
		/// value is empty i.e. new Dictionary<FFSFile, TAPI_result_e>()
		/// </param>
		/// <param name="installationSerialNumber">
		/// Serial number from the installation - if specified it will be compared to the installation 
		/// from the unit - in case if they will be different the result will be 
		/// SERIAL_NUBMER_CHANGED and the files will not be flashed
		/// </param>
		/// <param name="app">Application to which if should be switched for verification - dl e.g. "AWS2 :"</param>
		public WriteFiles_Result_e WriteFiles(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string installationSerialNumber, string app)
		{
			return WriteFilesRetry(ref listOfFilesToWrite, installationSerialNumber, app);
		}

		private WriteFiles_Result_e WriteFilesRetry(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string installationSerialNumber, string app, bool switchApp = true)
		{
			WriteFiles_Result_e result = WriteFiles_Result_e.UNKNOWN;

			for (int i = 0; i < WriteAllRetryTimes; i++)
			{
				result = WriteFilesMain(ref listOfFilesToWrite, installationSerialNumber, app, switchApp);

				if (result == WriteFiles_Result_e.OK)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// The serial number is checked only when given and readable; a failed read does not block
		/// the write.
		/// </summary>
		private WriteFiles_Result_e WriteFilesMain(ref Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite, string installationSerialNumber, string app, bool switchApp)
		{
            if (listOfFilesToWrite == null || listOfFilesToWrite.Count == 0)
            {
                return WriteFiles_Result_e.NO_FILES_TO_WRITE;
            }

			if (!CheckForDuplicates(listOfFilesToWrite))
			{
				return WriteFiles_Result_e.CONFLICT_ERROR;
			}

            WriteFiles_Result_e result = WriteFiles_Result_e.OK;

			// Every entry is reset first so that files skipped by a serial mismatch report an
			// error rather than a stale value.
			foreach (FFSFile file in new List<FFSFile>(listOfFilesToWrite.Keys))
			{
                listOfFilesToWrite[file] = TAPI_result_e.TAPILAN_INTERNAL_ERROR;
			}

			if (!string.IsNullOrEmpty(installationSerialNumber))
            {
				string serialNumberFromUnit = string.Empty;
                TAPI_result_e readSerialNumberFromUnit = this.TapilanWrapper.GetSerialNumber(ref serialNumberFromUnit);
                if (readSerialNumberFromUnit == TAPI_result_e.TAPI_OK)
                {
                    if (serialNumberFromUnit != installationSerialNumber)
                    {
                        result = WriteFiles_Result_e.SERIAL_NUMBER_CHANGED;
                    }
                }
            }

			if (result == WriteFiles_Result_e.OK)
			{
				foreach (FFSFile file in new List<FFSFile>(listOfFilesToWrite.Keys))
				{
					TAPI_result_e write_Result = this.WriteFile(file);
					listOfFilesToWrite[file] = write_Result;

					if (write_Result != TAPI_result_e.TAPI_OK)
					{
						result = WriteFiles_Result_e.FAILED_TO_WRITE;
					}
				}
			}

			// The switch happens even when nothing was written. Switch and verify failures replace
			// result only if the write was OK, except that a switch failure also overrides
			// FAILED_TO_WRITE.
			WriteFiles_Result_e switchResult = SwitchAndValidate(ref listOfFilesToWrite, app, switchApp);

			if (result == WriteFiles_Result_e.OK)
			{
				result = switchResult;
			}

			//if both write and switch failed, result is switch
			if (switchResult == WriteFiles_Result_e.FAILED_TO_SWITCH && result == WriteFiles_Result_e.FAILED_TO_WRITE)
			{
				result = WriteFiles_Result_e.FAILED_TO_SWITCH;
			}			
			return result;
		}

		/// <summary>
		/// Fails when one field or regular file is given two different values, or when a file name
		/// is used both as a virtual file and as a regular file.
		/// </summary>
		private bool CheckForDuplicates(Dictionary<FFSFile, TAPI_result_e> listOfFilesToWrite)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			Dictionary<string, string> etcFiles = new Dictionary<string, string>();
			foreach (FFSFile file in listOfFilesToWrite.Keys)
			{
				if (file.GetType() == typeof(VirtualFile))
				{
					VirtualFile vf = file as VirtualFile;
					foreach (KeyValuePair<string, VF_Section> section in vf.SectionsDict)
					{
						foreach (KeyValuePair<string, VF_AbstractField> field in section.Value.FieldsDict)
						{
							string key = vf.FileName + "::" + section.Key + "::" + field.Key;
							if (fields.ContainsKey(key))
							{
								if (fields[key] != field.Value.GetStringValue())
								{
									return false;
								}
							}
							else
							{
								fields.Add(key, field.Value.GetStringValue());
							}
						}
					}
				}
				else
				{
					if (etcFiles.ContainsKey(file.FileName))
					{
						if (file.ToString() != etcFiles[file.FileName])
						{
							return false;
						}
					}
					else
					{
						etcFiles.Add(file.FileName, file.ToString());
					}
				}
			}

			return fields.Any(x => etcFiles.Keys.Contains(x.Key.Split(new string[] { "::" }, StringSplitOptions.None)[0])) ? false : true;
		}
		
		/// <summary>
		/// Common way to transfer write_Results.
		/// </summary>
		/// <param name="writeFiles_Result">Write_Result</param>
		/// <returns>Standard TAPI_RESULT values</returns>
		public static TAPI_result_e TapiResultFromWriteFilesResult(WriteFiles_Result_e writeFiles_Result)
		{
			TAPI_result_e result = TAPI_result_e.TAPILAN_INTERNAL_ERROR;

			switch (writeFiles_Result)
			{
				case WriteFiles_Result_e.OK:
					result = TAPI_result_e.TAPI_OK;
					break;
				case WriteFiles_Result_e.FAILED_TO_WRITE:
					result = TAPI_result_e.FilenotWritten;
					break;
				case WriteFiles_Result_e.FAILED_TO_SWITCH:
					result = TAPI_result_e.SwitchFailure;
					break;
				case WriteFiles_Result_e.FAILED_TO_VERIFY:
					result = TAPI_result_e.FilenotWrittenVerifyFailed;
					break;
                case WriteFiles_Result_e.SERIAL_NUMBER_CHANGED:
                    result = TAPI_result_e.ApplicationDownloadID;
                    break;
				default:
					result = TAPI_result_e.TAPILAN_INTERNAL_ERROR;
					break;
			}

			return result;
		}

		/// <summary>
		/// Converts a List of Virtual FFSFiles to a Dictionary of FFSFiles for the WriteFiles method.
		/// </summary>
		/// <param name="virtualFiles">List of virtualfiles</param>
		/// <returns>Dictionary of FFSFile with TAPI_result_e value set to TAPILAN_INTERNAL_ERROR</returns>
		public Dictionary<FFSFile, TAPI_result_e> GetFilesAsDictionary(List<VirtualFile> virtualFiles)
		{
			return GetFilesAsDictionary(new List<FFSFile>(virtualFiles));
		}

		public Dictionary<FFSFile, TAPI_result_e> GetFilesAsDictionary(List<FFSFile> ffsFiles)
		{
			Dictionary<FFSFile, TAPI_result_e> dic = new Dictionary<FFSFile, TAPI_result_e>();
			ffsFiles.ForEach(file => dic.Add(file, TAPI_result_e.TAPILAN_INTERNAL_ERROR));
			return dic;
		}

		/// <summary>
		/// Merges two lists of files - because virtual files cannot be written next to regular files, all the fieldnames 
		/// form the vf list are checked against fields in all ffs files
		/// </summary>
		/// <param name="files1">Virtual files</param>
		/// <param name="files2">Any files</param>
		/// <returns>Output list with all the fields set properly</returns>
		public List<FFSFile> MergeFiles(List<VirtualFile> files1, List<FFSFile> files2)
		{
			foreach (VirtualFile vfFile in files1)
			{
				FFSFile ffsFile = files2.Find(f => f.FileName == vfFile.FileName);
				if (ffsFile != null)
				{
					foreach (KeyValuePair<string, VF_Section> section in vfFile.SectionsDict)
					{
						foreach (KeyValuePair<string, VF_AbstractField> field in section.Value.FieldsDict)
						{
							ffsFile.SetValue(section.Key, field.Key, field.Value.GetStringValue());
						}
					}
				}
				else
				{
					files2.Add(vfFile);
				}
			}	// combine all files in one list

			return files2;
		}
	}
}
