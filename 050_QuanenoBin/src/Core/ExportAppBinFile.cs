/*
 * Builds an application bin from one bin file: it reads the file, gets every OTP body matching
 * Body and computes one OTP buffer per chip revision. The first successful buffer becomes the base
 * image. Each other revision is stored only as the contiguous byte range where it differs, and
 * identical ranges share one key. Each body is recorded with its patch key, or -1 when its
 * revision equals the base. The result is written to a temp file, then moved to the output path.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ExportAppBinFile : IBinFileAction<Tuple<bool, string>>
    {
        #region Property
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected OtpId Body { get; }
        #endregion

        #region Function
        internal ExportAppBinFile(string binFilePath, string outBinFilePath, OtpId body)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            Body = body;
        }
        /// <summary>
        /// Returns (success, message). Only steps inside the try block turn exceptions into
        /// UNKNOWN_ERROR.
        /// </summary>
        public Tuple<bool, string> Execute()
        {

            BinFileResult binFileResult = BinFileManager.Read(BinFilePath);
            if (!binFileResult.IsReadOk)
            {
                return new Tuple<bool, string>(binFileResult.IsReadOk, binFileResult.Message);
            }

            var otpBodies = OtpManager.GetBodies(Body);
            // Keyed by revision. The list collects every body of that revision, but the buffer is
            // computed once, from the first body seen, and reused for the rest.
            var revisionBufferDic = new Dictionary<ChipRevision, Tuple<List<Otp>, BinBufferResult>>();
            foreach(var otpBody in otpBodies)
            {
                if (revisionBufferDic.ContainsKey(otpBody.Revision))
                    revisionBufferDic[otpBody.Revision].Item1.Add(otpBody);
                else
                    revisionBufferDic.Add(otpBody.Revision, new Tuple<List<Otp>,BinBufferResult>(new List<Otp>() { otpBody },
                        binFileResult.BinFile.GetOtpBuffer(otpBody.Id, otpBody.Revision, new Core.ConfigData(binFileResult.BinFile))));
            }

            // No bodies at all for Body means the OTP is unsupported.
            if (revisionBufferDic.Count == 0)
            {
                return new Tuple<bool, string>(false, new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT
                    , new Dictionary<string, string>() { { "OTP_ID", Body.GetDescription() ?? "" } }).Message.Description);
            }

            // When every revision failed, the loop returns the message of the first entry
            // enumerated. Mixed results fall through and drop only the failed ones.
            if (revisionBufferDic.All(body => body.Value.Item2.Ok == false))
            {
                foreach(var errorMsg in revisionBufferDic)
                {
                    return new Tuple<bool, string>(false, errorMsg.Value.Item2.Message.Description);
                }
            }

            // ToArray snapshots the failed keys, so entries can be removed without changing the
            // dictionary during enumeration.
            foreach (var revisionBuffer in revisionBufferDic.Where(body => body.Value.Item2.Ok == false).Select(body => body.Key).ToArray())
            {
                revisionBufferDic.Remove(revisionBuffer);
            }

            var tempBinFilePath = TempFileManager.RequestTempFilePath(FileType.产品开发应用开发文件.GetFileTypeExtension());
            try
            {
                // The first remaining revision's buffer is the base image. At least one revision
                // succeeded, so it is always set.
                var sourceBuffer = new byte[0];
                foreach (var buffer in revisionBufferDic)
                {
                    sourceBuffer = buffer.Value.Item2.Buffer.ToArray();
                    break;
                }

                AppBin appBinFile = new AppBin(new AppBinFileInfo(Body.GetDescription()), sourceBuffer);

                // Patch keys run 0, 1, 2 and so on, and grow only when a new distinct patch is
                // added.
                int modifyDataKey = 0;
                foreach (var revisionBuffer in revisionBufferDic)
                {
                    // These sentinels both stay untouched when no byte differs. For example,
                    // differences at 4 and 7 give start 4 and end 7, which makes a 4-byte patch.
                    int startAddress = int.MinValue;
                    int endAddress = int.MaxValue;

                    var targetBuffer = revisionBuffer.Value.Item2.Buffer.ToArray();
                    for (int index = 0; index < sourceBuffer.Length ; index++)
                    {
                        if (targetBuffer[index] != sourceBuffer[index])
                        {
                            if (startAddress == int.MinValue)
                            {
                                startAddress = index;
                            }
                            endAddress = index;
                        }
                    }
                    // This branch covers revisions identical to the base, including the base
                    // revision itself. Their bodies get -1, meaning no patch.
                    if(startAddress == int.MinValue && endAddress == int.MaxValue)
                    {
                        foreach (var body in revisionBuffer.Value.Item1)
                            appBinFile.AppBinFileInfo.BodyList.Add(new Tuple<Otp, int>(body, -1));
                        continue;
                    }

                    var buffer = new byte[endAddress - startAddress + 1];
                    Buffer.BlockCopy(targetBuffer, startAddress, buffer, 0, buffer.Length);
                    {
                        int equalModifyDataKey = int.MinValue;
                        // An existing patch is reused when it starts at the same address with the
                        // same bytes, so identical revisions share one entry.
                        foreach(var modifyData in appBinFile.ModifyData.Where((modifyData) => {
                                    return (modifyData.Value.Item1 == startAddress)
                                        && (modifyData.Value.Item2.Length == buffer.Length)
                                        && (!buffer.Where((t, index) => t != modifyData.Value.Item2[index]).Any());
                                } ))
                        {
                            equalModifyDataKey = modifyData.Key;
                            break;
                        }

                        foreach (var body in revisionBuffer.Value.Item1)
                            appBinFile.AppBinFileInfo.BodyList.Add(new Tuple<Otp, int>(body, (equalModifyDataKey != int.MinValue) ? equalModifyDataKey : modifyDataKey));

                        if (equalModifyDataKey == int.MinValue)
                        {
                            appBinFile.ModifyData.Add(modifyDataKey, new Tuple<int, byte[]>(startAddress, buffer));
                            modifyDataKey++;
                        }
                    }
                }

                var appBinWriter = new AppBinFileWriter(tempBinFilePath, appBinFile);
                // Closing the writer finishes the temp file before it is moved.
                appBinWriter.Close();

                // The existing output is deleted first because File.Move does not overwrite.
                if (File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }
                File.Move(tempBinFilePath, OutBinFilePath);
                return new Tuple<bool, string>(true, new BinBufferErrorMessage(BinBufferErrorCode.NO_ERROR).Description);
            }
            catch
            {
                // On any failure in the try block, the temp file is removed and a generic error is
                // returned.
                if (File.Exists(tempBinFilePath)) 
                {
                    File.Delete(tempBinFilePath);
                }
                return new Tuple<bool, string>(false, new BinBufferErrorMessage(BinBufferErrorCode.UNKNOWN_ERROR).Description);
            }
        }
        #endregion

    }
}
