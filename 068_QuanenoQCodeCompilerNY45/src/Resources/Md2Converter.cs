/*
 * Converts an MD2 resource into M5X song files and an assembly file in a newly requested resource
 * slot with the Md2FileConverter library, working on a copy of the source. Fatal errors end the
 * run early. Otherwise, include lines in the first exported assembly file are rewritten relative
 * to the build directory, each song becomes an entry, and the converter's totals set the result's
 * counts and flags.
 */
using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
	internal class Md2Converter : AbstractResourceConverter
	{
		protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
		{
			// These throw on a wrong resource or config type, whereas Support reports the same
			// test as a bool.
			if (!(s is SingleMd2Resource))
			{
				throw new ArgumentException("not md2 resource");
			}
			if (!(c is Md2ConvertConfig))
			{
				throw new ArgumentException("not md2 config");
			}
			SingleMd2Resource singleMd2Resource = s as SingleMd2Resource;
			ICompileConfig compileConfig = context.Provider.GetService<ICompileConfig>();
			ResourceSlot resourceSlot = context.Provider.GetService<IResourceSlotProvider>().Request();
			string md2FileName = Path.Combine(resourceSlot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".md2"));
			File.Copy(singleMd2Resource.SourceFileName, md2FileName);
			Md2ConvertResult md2ConvertResult = new Md2ConvertResult(resourceSlot);
			try
			{
				Md2FileConverterOptions options = new Md2FileConverterOptions(new Quaneno.Md2FileConverter.FileOutputStreamProvider(resourceSlot.Path), false, false, default(CancellationToken));
				Md2FileConvertToM5XFileResult md2FileConvertToM5XFileResult = Quaneno.Md2FileConverter.Convert.ToM5XFile(md2FileName, options);
				bool hasError = false;
				// Warnings are dropped; each non-warning error is recorded, and any one of them
				// returns the result before Success is set to true.
				foreach (Quaneno.Md2FileConverter.Md2ConverterError md2ConverterError in md2FileConvertToM5XFileResult.Errors)
				{
					if (!md2ConverterError.IsWarning)
					{
						md2ConvertResult.AddMessage(md2ConverterError.FullDescription);
						hasError = true;
					}
				}
				if (hasError)
				{
					return md2ConvertResult;
				}
				// Only the first exported assembly file is rewritten and becomes TargetFileName;
				// with none, TargetFileName stays unset.
				if (md2FileConvertToM5XFileResult.Exported.AsmFileNames.Count > 0)
				{
					string asmFileName = Path.Combine(resourceSlot.Path, md2FileConvertToM5XFileResult.Exported.AsmFileNames[0]);
					// Matches lines such as #include "\lib\a.inc" ; note, case-insensitively,
					// capturing the command and the quoted path; the trailing comment is dropped
					// in the rewrite.
					Regex re = new Regex("^[ \\t]*(?<CMD>(#include)|(#includata))[ \\t]*\\\"(?<FILE>[^\\\"]*)\\\"[ \\t]*(;.*)?$", RegexOptions.IgnoreCase);
					List<string> asmLines = new List<string>();
					foreach (string line in File.ReadLines(asmFileName))
					{
						Match match = re.Match(line);
						if (match.Success)
						{
							string includePath = match.Groups["FILE"].Value;
							// A leading backslash would make the path rooted, and Path.Combine
							// would then ignore the slot path.
							if (includePath.StartsWith("\\"))
							{
								includePath = includePath.Substring(1);
							}
							string relativePath = Utility.GetRelativePath(Path.Combine(resourceSlot.Path, includePath), compileConfig.BuildingDirectory);
							string includeCommand = match.Groups["CMD"].Value;
							if (string.Compare("#include", includeCommand, true) == 0)
							{
								asmLines.Add("#include \"" + relativePath + "\"");
							}
							else if (string.Compare("#includata", includeCommand, true) == 0)
							{
								asmLines.Add("#includata \"" + relativePath + "\"");
							}
						}
						else
						{
							asmLines.Add(line);
						}
					}
					File.WriteAllLines(asmFileName, asmLines, Encoding.Default);
					md2ConvertResult.TargetFileName = asmFileName;
				}
				// Both counters advance once per song, so the third song gets id "m2" and
				// RegisterPlayIndex 2.
				int entryIndex = 0;
				int playIndex = 0;
				foreach (IM5XFileInfo im5XFileInfo in md2FileConvertToM5XFileResult.M5XFileFacts)
				{
					string id = "m" + entryIndex.ToString();
					entryIndex++;
					string name = im5XFileInfo.Name;
					// Names already ending in .mid are kept, and others get the MIDI extension.
					// The internal file is the M5X-extension name under the converter's output
					// directory inside the slot.
					QCodeMd2FileEntry entry = new QCodeMd2FileEntry(id, im5XFileInfo.Name.EndsWith(".mid", StringComparison.OrdinalIgnoreCase) ? im5XFileInfo.Name : Path.ChangeExtension(im5XFileInfo.Name, EnumEx.GetFileTypeExtension(FileType.MIDI)))
					{
						ChannelNumber = im5XFileInfo.UsedChannelCount,
						RegisterPlayIndex = playIndex,
						UseAdsr = im5XFileInfo.UsedAdsr,
						InternalFileName = Path.Combine(resourceSlot.Path, md2FileConvertToM5XFileResult.Exported.OutputM5XDirectoryPath, Path.ChangeExtension(name, EnumEx.GetFileTypeExtension(FileType.M5X)))
					};
					md2ConvertResult.AddEntry(entry);
					// These flags are only ever set, never cleared, so one song enabling them
					// turns them on for the whole result.
					if (im5XFileInfo.EnableAdSmooth)
					{
						md2ConvertResult.EnableAdSmooth = true;
					}
					if (im5XFileInfo.EnableTempoMessage)
					{
						md2ConvertResult.EnableTempoMessage = true;
					}
					playIndex++;
				}
				md2ConvertResult.InstrumentCount = md2FileConvertToM5XFileResult.UsedPatchCount;
				md2ConvertResult.EnableAdsrMode = md2FileConvertToM5XFileResult.UsedAdsr;
				md2ConvertResult.EnableV5xMode = md2FileConvertToM5XFileResult.UsedAd;
				md2ConvertResult.EnablePctMode = md2FileConvertToM5XFileResult.UsedSr;
				md2ConvertResult.MaxChannel = md2FileConvertToM5XFileResult.UsedChannelCount;
				md2ConvertResult.EnableMelodyMark = (md2FileConvertToM5XFileResult.UsedMarkCount > 0);
				md2ConvertResult.MaxMelodyMark = md2FileConvertToM5XFileResult.UsedMaxMarkerNumber;
				md2ConvertResult.EnableTenuto = md2FileConvertToM5XFileResult.UsedTenuto;
				md2ConvertResult.Success = true;
			}
			catch (Exception ex)
			{
				// Exceptions inside the try become a failed result carrying the message; the slot
				// request and copy before it still throw to the caller.
				md2ConvertResult.Success = false;
				md2ConvertResult.AddMessage(ex.Message);
				return md2ConvertResult;
			}
			return md2ConvertResult;
		}

		protected override bool Support(Resource src, ResourceConvertConfig config)
		{
			return src is SingleMd2Resource && config is Md2ConvertConfig;
		}
	}
}
