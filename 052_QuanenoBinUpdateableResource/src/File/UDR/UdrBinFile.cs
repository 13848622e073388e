/*
 * Reads and writes UDR binary files. Read opens a UdrFileReader and gives it a factory that builds
 * the transfer-info object from the reader and a RIFF chunk. It copies the reader's data and
 * transfer info into a UdrBinFileInfo tagged NX1EF and wraps the outcome, or the exception text,
 * in a UdrBinFileResult. Write accepts only a UdrBinFileInfo of family NX1EF and takes the first
 * transfer info of the matching type. It writes data and info to a temporary file, then copies
 * that over the target path. Write failures go to the message callback and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Util;

namespace Quaneno.Bin.UpdateableResource.File.UDR
{
	public class UdrBinFile : IFile
	{
		public IFileResult Read(string filePath, object parameter = null)
		{
			try
			{
				UdrBinFileInfo fileInfo = null;
				// The reader calls this factory to build the transfer info from the chunk it
				// finds, so its result type must match the reader's type argument.
				Func<BinaryReader, RiffChunk, QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo> readFunc = (r, c) =>
					new QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo(r, c);

				using (var reader = new UdrFileReader<QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo>(filePath, readFunc))
				{
					// Built inside the using block so that Data and the transfer info are taken
					// before the reader is disposed.
					fileInfo = new UdrBinFileInfo()
					{
						ChipFamily = ChipFamily.NX1EF,
						FilePath = filePath,
						UdrData = reader.Data,
						TransferInfoCollection = new List<IExternalRiffSerializable>()
							{reader.EmbeddedFlashUserDefinedDataTransferInformation}
					};
				}

				return new UdrBinFileResult()
				{
					ResultType = Enum.ResultType.Success,
					Message = string.Empty,
					FileInfo = fileInfo
				};
			}
			catch (Exception ex)
			{
				// Any exception becomes an Error result with a null FileInfo, so callers must
				// check ResultType before using FileInfo.
				return new UdrBinFileResult()
				{
					ResultType = Enum.ResultType.Error,
					Message = ex.Message,
					FileInfo = null
				};
			}
		}

		public bool Write(Action<string> message, IFileInfo fileInfo)
		{
			try
			{
				var udrBinFileInfo = fileInfo as UdrBinFileInfo;
				if (udrBinFileInfo == null)
				{
					message("File Info doesn't support!");
					return false;
				}

				// Only NX1EF has an exporter; every other family gets the same unsupported message
				// as a wrong info type.
				if (udrBinFileInfo.ChipFamily == ChipFamily.NX1EF) return ExportNx1EFUdrBinFile(message, fileInfo);
				message("File Info doesn't support!");
				return false;
			}
			catch (Exception ex)
			{
				message(ex.Message);
				return false;
			}
		}

		private bool ExportNx1EFUdrBinFile(Action<string> message, IFileInfo fileInfo)
		{
			try
			{
				var udrBinFileInfo = fileInfo as UdrBinFileInfo;
				if (udrBinFileInfo == null)
				{
					message("File Info doesn't support!");
					return false;
				}

				// Only the first entry of this exact type is written; other serializable entries
				// in the collection are ignored.
				var embeddedFlashUserDefinedDataTransferInformationInfo = udrBinFileInfo.TransferInfoCollection
					.Where(i =>
						i is QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo).FirstOrDefault() as
					QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo;
				if (embeddedFlashUserDefinedDataTransferInformationInfo == null)
				{
					message("TransferInfo doesn't support!");
					return false;
				}

				using (var tempFile = new TempFile("Udr", ".udr"))
				{
					using (var stream = new FileStream(tempFile.FileName, FileMode.OpenOrCreate))
					{
						// The writer is created and disposed with an empty body, so all writing
						// happens in those two calls. The stream closes before the copy reads the
						// temporary file.
						using (new UdrFileWriter(stream, udrBinFileInfo.UdrData.ToArray(),
							       embeddedFlashUserDefinedDataTransferInformationInfo))
						{
						}
					}

					// The target is overwritten only after the whole temporary file has been
					// written; if the writer throws, the copy is skipped and the target is
					// untouched.
					System.IO.File.Copy(tempFile.FileName, udrBinFileInfo.FilePath, true);
				}

				return true;
			}
			catch (Exception ex)
			{
				message(ex.Message);
				return false;
			}
		}
	}
}
