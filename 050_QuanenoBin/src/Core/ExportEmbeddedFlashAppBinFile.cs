/*
 * Exports an embedded-flash app bin that stores one base OTP image plus, for each chip revision,
 * only the byte range where that revision's image differs from the base. Execute builds an OTP
 * buffer for the first body of each revision of Config.Body, drops revisions whose buffer failed,
 * and diffs each remaining buffer against the first one enumerated. Identical difference ranges
 * are stored once in ModifyData. Each body is mapped to its range ID, or to -1 when it matches the
 * base. The result is returned as a success flag with a message description.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ExportEmbeddedFlashAppBinFile : IBinFileAction<Tuple<bool, string>>
    {
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected ExportAppBinFileConfig Config { get; }

        internal ExportEmbeddedFlashAppBinFile(string binFilePath, string outBinFilePath, ExportAppBinFileConfig config)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath = outBinFilePath;
            this.Config = config;
        }

        public Tuple<bool, string> Execute()
        {
            var binFileResult = BinFileManager.Read(this.BinFilePath);
            if (!binFileResult.IsReadOk)
            {
                return Tuple.Create(binFileResult.IsReadOk, binFileResult.Message);
            }

            var bodies = OtpManager.GetBodies(new OtpId[] { this.Config.Body });
            // Keyed by revision: the list collects every body of that revision, while the buffer
            // is generated once from the first body seen, so later bodies of the same revision
            // share it.
            Dictionary<ChipRevision, Tuple<List<Otp>, BinBufferResult>> otpDict = new Dictionary<ChipRevision, Tuple<List<Otp>, BinBufferResult>>();
            foreach (var body in bodies)
            {
                if (otpDict.ContainsKey(body.Revision))
                {
                    otpDict[body.Revision].Item1.Add(body);
                }
                else
                {
                    otpDict.Add(body.Revision, Tuple.Create(new List<Otp>() { body }, binFileResult.BinFile.GetOtpBuffer(body.Id, body.Revision, new ConfigData(binFileResult.BinFile))));
                }
            }

            if (otpDict.Count == 0)
            {
                return Tuple.Create(false, new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(this.Config.Body) ?? "" } }).Message.Description);
            }

            // When every revision failed, the message of the first entry enumerated is returned.
            if (otpDict.All(body => !body.Value.Item2.Ok))
            {
                foreach (var item in otpDict)
                {
                    return Tuple.Create(false, item.Value.Item2.Message.Description);
                }
            }
            foreach (var key in otpDict.Where(body => !body.Value.Item2.Ok).Select(body => body.Key).ToList())
            {
                otpDict.Remove(key);
            }

            var tempBinFilePath = TempFileManager.RequestTempFilePath(FileType.EmbeddedFlashApp.GetFileTypeExtension());
            try
            {
                // The base is the first surviving entry's buffer, so that entry's own diff is
                // empty and its bodies map to -1.
                byte[] baseBuffer = new byte[0];
                foreach (var item in otpDict)
                {
                    baseBuffer = item.Value.Item2.Buffer.ToArray();
                    break;
                }

                var outBinFile = new AppBin(new AppBinFileInfo(EnumEx.GetDescription(Config.Body), Quaneno.Bin.Core.Options.AppBinFileType.EmbeddedFlash), baseBuffer);
                int modifyDataCount = 0;
                foreach (var pair in otpDict)
                {
                    int startAddress = int.MinValue;
                    int endAddress = int.MaxValue;
                    var bodyBuffer = pair.Value.Item2.Buffer.ToArray();

                    // Tracks the first and last differing index; only indexes below the base
                    // length are compared, and a shorter body buffer makes the indexer throw into
                    // the catch.
                    for (int i = 0; i < baseBuffer.Length; ++i)
                    {
                        if (bodyBuffer[i] != baseBuffer[i])
                        {
                            if (startAddress == int.MinValue)
                            {
                                startAddress = i;
                            }
                            endAddress = i;
                        }
                    }

                    // Both markers stay at their initial values only when no byte differed.
                    if (startAddress == int.MinValue && endAddress == int.MaxValue)
                    {
                        foreach (var tuple in pair.Value.Item1)
                        {
                            outBinFile.AppBinFileInfo.BodyList.Add(Tuple.Create(tuple, -1));
                        }
                        continue;
                    }

                    // The range is inclusive and also copies unchanged bytes inside it, e.g.
                    // differences at 10 and 13 store the four bytes 10..13 from the body buffer.
                    byte[] buffer = new byte[endAddress - startAddress + 1];
                    Buffer.BlockCopy(bodyBuffer, startAddress, buffer, 0, buffer.Length);

                    // A stored entry is reused when its start and length match and no byte
                    // differs, so identical ranges from several revisions share one ID.
                    var history = outBinFile.ModifyData.Where(modifyData => modifyData.Value.Item1 == startAddress && modifyData.Value.Item2.Length == buffer.Length && !(buffer.Where((t, index) => t != modifyData.Value.Item2[index]).Any()));
                    int historyId = int.MinValue;
                    foreach (var storedRange in history)
                    {
                        historyId = storedRange.Key;
                        break;
                    }
                    foreach (var tuple in pair.Value.Item1)
                    {
                        outBinFile.AppBinFileInfo.BodyList.Add(Tuple.Create(tuple, (historyId != int.MinValue) ? historyId : modifyDataCount));
                    }
                    // New IDs come from modifyDataCount, which counts only added ranges, giving 0,
                    // 1, 2 in order of first appearance.
                    if (historyId == int.MinValue)
                    {
                        outBinFile.ModifyData.Add(modifyDataCount, Tuple.Create(startAddress, buffer));
                        modifyDataCount++;
                    }
                }
                new AppBinFileWriter(tempBinFilePath, outBinFile).Close();

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                File.Move(tempBinFilePath, this.OutBinFilePath);

                return Tuple.Create(true, new BinBufferErrorMessage(BinBufferErrorCode.NO_ERROR).Description);
            }
            catch
            {
                // Only the temp file is cleaned up here; the catch does not touch the output path.
                if (File.Exists(tempBinFilePath))
                {
                    File.Delete(tempBinFilePath);
                }

                return Tuple.Create(false, new BinBufferErrorMessage(BinBufferErrorCode.UNKNOWN_ERROR).Description);
            }
        }
    }
}
