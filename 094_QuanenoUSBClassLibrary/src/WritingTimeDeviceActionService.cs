/*
 * Runs the download, write and program flows for bins whose number of programming runs is counted
 * and granted by a server, and hands unused runs back to the server. Download and Write first
 * check that the device has a writing-time action and that the bin passes its rule. All three then
 * pick a free-sample path or a counted-times path. The private helpers call the server (sign-up,
 * report, recall) around IOTPDevice.Execute, placing the quota in configData.WritingTimes and
 * configData.WritingTimesInfo before each TurnON. CheckRemainWritingTime and
 * RecallWritingTimeProcess read the runs left on a writer, recall them as a negative count and
 * erase the writer config.
 */
namespace Quaneno.USBClassLibrary
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Utils;
    using Quaneno.Core;
    using Quaneno.USBClassLibrary.Core;
    using Quaneno.USBClassLibrary.Progress;
    using Quaneno.USBClassLibrary.Properties;
    using Quaneno.USBClassLibrary.Util;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no fields. The mutable state the flows share is the caller's configData, whose
    /// WritingTimes and WritingTimesInfo are overwritten by the download and program helpers, so
    /// their values after a call reflect the last step that ran.
    /// </summary>
    public static class WritingTimeDeviceActionService
    {
        /// <summary>下載次數-下載程式</summary>
        /// <param name="otpDevice">燒錄器物件</param>
        /// <param name="binFile">二進制檔案</param>
        /// <param name="configData">燒錄器設定檔</param>
        /// <param name="targetOtp">目標Otp</param>
        /// <param name="downloadOtpId">下載程式使用的OtpID</param>
        /// <param name="downloadOtpRevision">下載程式使用的OtpID的Revision</param>
        /// <returns></returns>
        public static WritingTimeDeviceResult Download(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, Otp targetOtp, OtpId downloadOtpId, ChipRevision downloadOtpRevision)
        {
            // A device without a writing-time action stops the operation here; the wrapper's first
            // argument stays true to mark that the writing-time check ran and decided the outcome.
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, targetOtp, false));
            }

            // Item1 tells whether the bin may be used with targetOtp; Item2 is passed on as the
            // failure detail of the WRITING_TIME_FAIL result.
            var rule = device.WritingTimeAction.CheckRule(binFile, targetOtp);
            if (!rule.Item1)
            {
                return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.WRITING_TIME_FAIL, otpDevice.DeviceName, rule.Item2, targetOtp, false));
            }

            // The free-sample test comes first and needs both the bin and the target chip to
            // qualify; a free-sample bin whose chip does not qualify can still reach the
            // IsWritingTime branch below.
            if (Bin.Utils.BinFileUtility.IsFreeSample(binFile) && Bin.Utils.BinFileUtility.IsFreeSampleDownload(binFile, targetOtp))
            {
                return new WritingTimeDeviceResult(true, FreeSampleDownloadAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision));
            }
            else if (Bin.Utils.BinFileUtility.IsWritingTime(binFile))
            {
                // Unlicensed counted-times bins download at once; licensed ones first fetch the
                // license IDs that the bin and chip must match.
                if (!binFile.IsLicense)
                {
                    return new WritingTimeDeviceResult(true, WritingTimesDownloadAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision));
                }
                else
                {
                    var writingTimeResult = device.WritingTimeAction.GetWritingTimesInfo(binFile.FileId, false);
                    if (!writingTimeResult.Success)
                    {
                        // The server lookup failed, so its error text becomes a WRITING_TIME_FAIL
                        // device result.
                        return new WritingTimeDeviceResult(true, CreateDeviceResult(writingTimeResult, otpDevice.DeviceName));
                    }
                    if (Bin.Utils.BinFileUtility.IsLcenseWritingTimesDownload(binFile, targetOtp, writingTimeResult.LicenseIDs))
                    {
                        return new WritingTimeDeviceResult(true, WritingTimesDownloadAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision));
                    }
                    else
                    {
                        // A license list that is non-empty but does not match the bin and chip
                        // gives BIN_NOT_MATCH_ROYALTY_PAID; an empty list gives
                        // BIN_NOT_MATCH_CHIP.
                        if (writingTimeResult.LicenseIDs.Count != 0)
                        {
                            return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.BIN_NOT_MATCH_ROYALTY_PAID, otpDevice.DeviceName, targetOtp, false));
                        }
                        else
                        {
                            return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.BIN_NOT_MATCH_CHIP, otpDevice.DeviceName, targetOtp, false));
                        }
                    }
                }
            }
            else
            {
                // Bins that are neither free-sample nor counted get ExecuteWritingTime false and
                // an inner result whose success flag is true, so nothing is blocked by this
                // service.
                return new WritingTimeDeviceResult(false, new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, targetOtp, true));
            }
        }

        /// <summary> 下載次數-依action寫入</summary>
        /// <param name="otpDevice">燒錄器物件</param>
        /// <param name="binFile">二進制檔案</param>
        /// <param name="configData">燒錄器設定檔</param>
        /// <param name="targetOtp">目標Otp</param>
        /// <param name="downloadOtpId">下載程式使用的OtpID</param>
        /// <param name="downloadOtpRevision">下載程式使用的OtpID的Revision</param>
        /// <param name="executeDownload">是否要下載程式</param>
        /// <returns></returns>
        public static WritingTimeDeviceResult Write(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, Otp targetOtp, OtpId downloadOtpId, ChipRevision downloadOtpRevision, bool executeDownload)
        {
            // Same device and rule checks as Download, with the same results on failure.
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, targetOtp, false));
            }

            var rule = device.WritingTimeAction.CheckRule(binFile, targetOtp);
            if (!rule.Item1)
            {
                return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.WRITING_TIME_FAIL, otpDevice.DeviceName, rule.Item2, targetOtp, false));
            }

            if (Bin.Utils.BinFileUtility.IsFreeSample(binFile) && Bin.Utils.BinFileUtility.IsFreeSampleDownload(binFile, targetOtp))
            {
                // The out values say whether a trial program run took effect and how many trial
                // runs the server reports as left; they are copied onto the result.
                var deviceResult = FreeSampleWriteAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision, executeDownload, out bool freeSampleProgram, out int remainProgramTimes);
                return new WritingTimeDeviceResult(true, deviceResult)
                {
                    IsFreeSampleProgram = freeSampleProgram,
                    RemainProgramTimes = remainProgramTimes
                };
            }
            else if (Bin.Utils.BinFileUtility.IsWritingTime(binFile))
            {
                // The license match is needed only for a licensed bin that is about to be
                // downloaded. With executeDownload false, or an unlicensed bin, the lookup is
                // skipped and WritingTimesWriteAction runs directly.
                if (binFile.IsLicense && executeDownload)
                {
                    var writingTimeResult = device.WritingTimeAction.GetWritingTimesInfo(binFile.FileId, false);
                    if (!writingTimeResult.Success)
                        return new WritingTimeDeviceResult(true, CreateDeviceResult(writingTimeResult, otpDevice.DeviceName));
                    if (Bin.Utils.BinFileUtility.IsLcenseWritingTimesDownload(binFile, targetOtp, writingTimeResult.LicenseIDs))
                    {
                        return new WritingTimeDeviceResult(true, WritingTimesWriteAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision, executeDownload));
                    }
                    else
                    {
                        if (writingTimeResult.LicenseIDs.Count != 0)
                            return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.BIN_NOT_MATCH_ROYALTY_PAID, otpDevice.DeviceName, targetOtp, false));
                        else
                            return new WritingTimeDeviceResult(true, new OTPDeviceResult(MessageCode.BIN_NOT_MATCH_CHIP, otpDevice.DeviceName, targetOtp, false));
                    }
                }
                else
                {
                    return new WritingTimeDeviceResult(true, WritingTimesWriteAction(otpDevice, binFile, configData, downloadOtpId, downloadOtpRevision, executeDownload));
                }
            }
            else
            {
                return new WritingTimeDeviceResult(false, new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, targetOtp, true));
            }
        }

        /// <summary>
        /// Unlike Download and Write, no device or rule check happens here; the trial helpers below
        /// do their own writing-time device check. The chip is passed as OtpId -1 with
        /// ChipRevision.Auto, as in the write helpers.
        /// </summary>
        public static WritingTimeDeviceResult Program(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, Otp targetOtp)
        {
            if (Bin.Utils.BinFileUtility.IsFreeSample(binFile) && Bin.Utils.BinFileUtility.IsFreeSampleDownload(binFile, targetOtp))
            {
                // SupportLicense picks the license flow, which reads the chip's stored counts and
                // recalls unused runs, or the simple flow, which signs up with the server and
                // reports once.
                var dirResult = otpDevice.SupportLicense ? LicenseFreeSampleProgramAction(otpDevice, binFile, configData, (OtpId)(-1), ChipRevision.Auto, ActionType.Program, out bool freeSampleProgram, out int remainProgramTimes)
                    : SimpleFreeSampleProgramAction(otpDevice, binFile, configData, (OtpId)(-1), ChipRevision.Auto, ActionType.Program, out freeSampleProgram, out remainProgramTimes);
                return new WritingTimeDeviceResult(true, dirResult)
                {
                    IsFreeSampleProgram = freeSampleProgram,
                    RemainProgramTimes = remainProgramTimes
                };
            }
            else
            {
                // Bins outside the free-sample path are left to the caller, marked with
                // ExecuteWritingTime false.
                return new WritingTimeDeviceResult(false, new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, targetOtp, true));
            }
        }

        /// <summary>
        /// Downloads a free-sample bin with an empty quota. The program config is cleared, the
        /// stored count is set to 0, and WritingTimesInfo gets the server's file ID and license IDs
        /// with no download-time ID. The TurnON bundled with the download then writes that empty
        /// quota.
        /// </summary>
        private static IDeviceResult FreeSampleDownloadAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision)
        {
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
            }

            // The second argument is true here and false in the counted-times helpers; only FileId
            // and LicenseIDs are taken from the reply on this path.
            var writingTimeResult = device.WritingTimeAction.GetDownloadWritingTimesInfo(binFile, true);
            if (!writingTimeResult.Success)
            {
                return CreateDeviceResult(writingTimeResult, otpDevice.DeviceName);
            }
            var fileId = writingTimeResult.FileId;
            var licenseIDs = writingTimeResult.LicenseIDs;

            // Clear_ProgramConfig runs before the download and its result is not checked; device
            // failures surface through the final Execute.
            otpDevice.Execute(ActionType.Clear_ProgramConfig, downloadOtpId, binFile, configData, downloadOtpRevision);
            configData.WritingTimes.WritingTimes = 0;
            var model = new WritingTimesInfo(fileId, string.Empty, 0, false, licenseIDs, true);
            configData.WritingTimesInfo = model;
            // Download and TurnON share one device run so the zero quota is written together with
            // the program; External_Download is added only when external memory is enabled.
            ActionType type = ActionType.Download | ActionType.TurnON;
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
                type |= ActionType.External_Download;
            return otpDevice.Execute(type, downloadOtpId, binFile, configData, downloadOtpRevision);
        }

        /// <summary>
        /// Buys a counted quota. It gets a download-time ID and a run count from the server,
        /// downloads the program, and reports the outcome to the server. Only then does it write
        /// the quota to the device with TurnON and show the server's message.
        /// </summary>
        private static IDeviceResult WritingTimesDownloadAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision)
        {
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
            }

            // Get Writing Times Info
            var writingTimeResult = device.WritingTimeAction.GetDownloadWritingTimesInfo(binFile, false);
            if (!writingTimeResult.Success)
            {
                return CreateDeviceResult(writingTimeResult, otpDevice.DeviceName);
            }
            var downloadTimeId = writingTimeResult.DownloadTimeId;
            var setWriteTimes = writingTimeResult.SetWriteTimes;
            var lastReturnTime = writingTimeResult.LastReturnTime;
            var licenseIds = writingTimeResult.LicenseIDs;
            // Any license ID marks the quota as license-upload-only in WritingTimesInfo.
            var licenseUploadOnly = writingTimeResult.LicenseIDs.Count != 0;

            // Download
            ActionType type = ActionType.Download;
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
                type |= ActionType.External_Download;

            // The program config is cleared before downloading, as in the free-sample path.
            otpDevice.Execute(ActionType.Clear_ProgramConfig, downloadOtpId, binFile, configData, downloadOtpRevision);
            var performance = otpDevice.Execute(type, downloadOtpId, binFile, configData, downloadOtpRevision);

            // Report to Server result
            var reportResult = device.WritingTimeAction.ReportDownloadResultToServer(performance.Success, binFile.FileId, writingTimeResult.DownloadTimeId, writingTimeResult.SetWriteTimes);
            // The report is sent even for a failed download. A download failure is returned ahead
            // of a report failure, so the device error reaches the caller first.
            if (!performance.Success)
                return performance;
            if (!reportResult.Success)
                return CreateDeviceResult(reportResult, otpDevice.DeviceName);

            // Turn on
            var model = new WritingTimesInfo(binFile.FileId, downloadTimeId, setWriteTimes, licenseUploadOnly, licenseIds, false);
            // The quota reaches configData only after the server accepted the report. For example,
            // a SetWriteTimes of 100 sets configData.WritingTimes.WritingTimes to 100 just before
            // TurnON.
            configData.WritingTimesInfo = model;
            configData.WritingTimes.WritingTimes = setWriteTimes;
            performance = otpDevice.Execute(ActionType.TurnON, downloadOtpId, binFile, configData, downloadOtpRevision);
            // WritingTimesMessage runs whether or not TurnON succeeded; the TurnON result is what
            // is returned.
            device.WritingTimeAction.WritingTimesMessage(downloadTimeId, setWriteTimes, lastReturnTime);
            return performance;
        }

        /// <summary>免費試樣燒錄一組次數是0，但chip up次數是1，用program跑免費下載流程</summary>
        /// <param name="otpDevice"></param>
        /// <param name="binFile"></param>
        /// <param name="configData"></param>
        /// <param name="downloadOtpId"></param>
        /// <param name="downloadOtpRevision"></param>
        /// <param name="freeSampleProgram"></param>
        /// <param name="remainProgramTimes"></param>
        /// <returns></returns>
        private static IDeviceResult SimpleFreeSampleProgramAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision, ActionType type,
            out bool freeSampleProgram, out int remainProgramTimes)
        {
            // The out values are reset first so that every early return reports no trial run and
            // zero remaining.
            freeSampleProgram = false;
            remainProgramTimes = 0;
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
            }

            // 檢查遠端授權
            var getRemoteDataResult = device.WritingTimeAction.FreeSampleSignUp(binFile);
            // FreeSampleSignUp supplies the file ID, download-time ID and license IDs that the
            // single-run quota is built from.
            if (!getRemoteDataResult.Success)
            {
                return CreateDeviceResult(getRemoteDataResult, otpDevice.DeviceName);
            }

            //寫入一組次數試樣目標IC
            configData.WritingTimes.WritingTimes = 1;
            // A quota of exactly 1 is tied to the sign-up's download-time ID. TurnON is combined
            // with the requested action (Program from both callers), so the run and its quota go
            // to the device in one Execute.
            var model = new WritingTimesInfo(getRemoteDataResult.FileId, getRemoteDataResult.DownloadTimeId, 1, binFile.IsLicense, getRemoteDataResult.LicenseIDs, true);
            configData.WritingTimesInfo = model;
            var perform = otpDevice.Execute(ActionType.TurnON | type, downloadOtpId, binFile, configData, downloadOtpRevision);

            // The server report encodes the run outcome as 0 for success and -1 for failure.
            int executeResult = perform.Success ? 0 : -1;

            // Whatever the run did, the quota is then rewritten as 0 with empty IDs, so the single
            // trial run does not stay in the device config.
            model = new WritingTimesInfo(string.Empty, string.Empty, 0, false, new List<string>(), true);
            configData.WritingTimesInfo = model;
            configData.WritingTimes.WritingTimes = 0;
            otpDevice.Execute(ActionType.TurnON, downloadOtpId, binFile, configData, downloadOtpRevision);

            // The report is sent after the reset; if it fails, its error replaces the device
            // result even when programming worked.
            getRemoteDataResult = device.WritingTimeAction.FreeSampleReport(getRemoteDataResult.DownloadTimeId, executeResult);
            if (!getRemoteDataResult.Success)
            {
                return CreateDeviceResult(getRemoteDataResult, otpDevice.DeviceName);
            }

            // The trial flags and remaining count are set only when programming succeeded and the
            // report went through.
            if (perform.Success)
            {
                freeSampleProgram = true;
                remainProgramTimes = getRemoteDataResult.RemainingDownloadTimes;
            }
            return perform;
        }

        /// <summary>
        /// Runs one trial program on a license-capable writer. It reads the bin file ID stored on
        /// the device, gets a one-run grant from the server and programs with a quota of 1. It then
        /// returns any runs the device still shows to the server as a negative recall, clears the
        /// quota, and reports whether the device's download-time ID is gone.
        /// </summary>
        private static IDeviceResult LicenseFreeSampleProgramAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision, ActionType type,
            out bool freeSampleProgram, out int remainProgramTimes)
        {
            freeSampleProgram = false;
            remainProgramTimes = 0;
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
            }
            // The device must also be readable, because the bin file ID and counts come from
            // ReadOtpWritingTimes.
            var readOtpDevice = (IReadOtpDevice)otpDevice;
            if (readOtpDevice == null) return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, false);

            // chip 是否能夠燒錄
            var dr = readOtpDevice.ReadOtpWritingTimes(out IWritingTimes writingTimes);
            if (!dr.Success) return dr;
            // Without a bin file ID stored on the device there is nothing to sample, so
            // NO_FREE_SAMPLE is returned before the server is contacted.
            if (!writingTimes.HasBinFileId) return new DeviceResult(MessageCode.NO_FREE_SAMPLE, otpDevice.DeviceName, false);
            var binFileId = writingTimes.BinFileId;

            // 檢查遠端授權
            var getRemoteDataResult = device.WritingTimeAction.ChipFreeSampleProgram(binFile, binFileId, 1);
            // ChipFreeSampleProgram is asked for one run of the bin ID read from the device.
            if (!getRemoteDataResult.Success)
            {
                return CreateDeviceResult(getRemoteDataResult, otpDevice.DeviceName);
            }
            var downloadTimeId = getRemoteDataResult.DownloadTimeId;
            var licenseIDs = getRemoteDataResult.LicenseIDs;

            //寫入一組次數試樣目標IC
            configData.WritingTimes.WritingTimes = 1;
            // The quota uses the device's bin file ID rather than binFile.FileId, with the
            // server's download-time ID and a count of 1.
            var model = new WritingTimesInfo(binFileId, downloadTimeId, 1, binFile.IsLicense, licenseIDs, true);
            configData.WritingTimesInfo = model;
            var perform = otpDevice.Execute(ActionType.TurnON | type, downloadOtpId, binFile, configData, downloadOtpRevision);

            // chip 是否進入試樣需連線server回溯
            bool lincenseFreeSampleProgram = false;
            // A second read decides whether the trial took effect. The device must hold both IDs
            // and be marked licensed. Its count must be 0, after 1 was written before the run.
            dr = readOtpDevice.ReadOtpWritingTimes(out writingTimes);
            if (dr.Success && writingTimes.HasBinFileId && writingTimes.HasDownloadTimeId && writingTimes.IsLicense && writingTimes.WritingTimes == 0) lincenseFreeSampleProgram = true;
            // If the trial did not take effect, the quota is cleared at once. A failed read then
            // ends the flow with the read error, before any recall.
            if (!lincenseFreeSampleProgram)
            {
                model = new WritingTimesInfo(binFileId, string.Empty, 0, false, licenseIDs, true);
                configData.WritingTimesInfo = model;
                configData.WritingTimes.WritingTimes = 0;
                otpDevice.Execute(ActionType.TurnON, downloadOtpId, binFile, configData, downloadOtpRevision);
                if (!dr.Success) return dr;
            }

            // 回溯試樣次數
            string usedDownloadTimeId;
            int recallTimes;
            // The recall amount comes from the device when it still holds a download-time ID,
            // otherwise from the server grant with 1 run. It is negated before sending, as in
            // RecallWritingTimeProcess. For example, a device showing 0 runs recalls 0 against its
            // own ID, while a device with no ID recalls -1 against the grant's ID.
            if (writingTimes.HasDownloadTimeId)
            {
                usedDownloadTimeId = writingTimes.DownloadTimeId;
                recallTimes = writingTimes.WritingTimes;
            }
            else
            {
                usedDownloadTimeId = downloadTimeId;
                recallTimes = 1;
            }
            recallTimes *= -1;

            // A failed recall returns before the quota is cleared again or the server hears the
            // outcome.
            var recallResult = device.WritingTimeAction.RecallProgramTimes(usedDownloadTimeId, recallTimes);
            if (!recallResult.Success)
            {
                return CreateDeviceResult(recallResult, otpDevice.DeviceName);
            }
            // After a successful recall the quota is cleared whether or not the trial took effect.
            model = new WritingTimesInfo(binFileId, string.Empty, 0, false, licenseIDs, true);
            configData.WritingTimesInfo = model;
            configData.WritingTimes.WritingTimes = 0;
            otpDevice.Execute(ActionType.TurnON, downloadOtpId, binFile, configData, downloadOtpRevision);

            // 回報server
            bool lincenseRecallSuccess = false;
            // The recall counts as complete only when the device can be read and no longer holds a
            // download-time ID. That flag and the recall's download-time ID go to
            // ReportServerResult.
            dr = readOtpDevice.ReadOtpWritingTimes(out writingTimes);
            if (dr.Success && !writingTimes.HasDownloadTimeId) lincenseRecallSuccess = true;
            var getServerResult = device.WritingTimeAction.ReportServerResult(lincenseRecallSuccess, recallResult.DownloadTimeId);
            if (!getServerResult.Success)
            {
                return CreateDeviceResult(getServerResult, otpDevice.DeviceName);
            }

            // The trial flags and the server's remaining count are set only when the trial took
            // effect. The program result from the first Execute is what is returned.
            if (lincenseFreeSampleProgram)
            {
                freeSampleProgram = true;
                remainProgramTimes = getServerResult.RemainingDownloadTimes;
            }
            return perform;
        }

        /// <summary>
        /// Optionally repeats the free-sample download steps of FreeSampleDownloadAction. If that
        /// succeeded or was skipped, it runs the chip actions chosen in configData. Programming
        /// goes through a trial helper so the run is counted.
        /// </summary>
        private static IDeviceResult FreeSampleWriteAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision, bool executeDownload,
            out bool freeSampleProgram, out int remainProgramTimes)
        {
            freeSampleProgram = false;
            remainProgramTimes = 0;
            var device = otpDevice as IWritingTimeDevice;
            if (device == null || device.WritingTimeAction == null)
            {
                return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
            }

            var externalMemoryEnabled = configData.DeviceAction.ExternalMemoryAction.Enable;
            IDeviceResult deviceResult = null;
            if (executeDownload)
            {
                // Get Download Writing Times Info
                var writingTimeResult = device.WritingTimeAction.GetDownloadWritingTimesInfo(binFile, true);
                if (!writingTimeResult.Success) return CreateDeviceResult(writingTimeResult, otpDevice.DeviceName);
                var fileId = writingTimeResult.FileId;
                var licenseIDs = writingTimeResult.LicenseIDs;

                // Clear WritingTimesDownload
                otpDevice.Execute(ActionType.Clear_ProgramConfig, downloadOtpId, binFile, configData, downloadOtpRevision);
                configData.WritingTimes.WritingTimes = 0;
                var model = new WritingTimesInfo(fileId, string.Empty, 0, false, licenseIDs, true);
                configData.WritingTimesInfo = model;

                // Download Program
                ActionType type = ActionType.Download | ActionType.TurnON;
                if (externalMemoryEnabled)
                    type |= ActionType.External_Download;
                deviceResult = otpDevice.Execute(type, downloadOtpId, binFile, configData, downloadOtpRevision);
            }

            // deviceResult is still null only when no download was asked for. A failed download is
            // returned as is, and no chip action runs.
            if (!executeDownload || (deviceResult != null && deviceResult.Success))
            {
                ChipDeviceAction chipAction = configData.DeviceAction.ChipAction;
                // The mask is built from the chip and external-memory switches. For example,
                // BlankCheck and Verify on with Program off gives BlankCheck | Verify.
                ActionType type = 0;
                if (chipAction.BlankCheck) type |= ActionType.BlankCheck;
                if (chipAction.Program) type |= ActionType.Program;
                if (chipAction.Verify) type |= ActionType.Verify;
                if (chipAction.Protect) type |= ActionType.Protect;
                if (externalMemoryEnabled)
                {
                    ExternalMemoryDeviceAction emAction = configData.DeviceAction.ExternalMemoryAction;
                    if (emAction.BlankCheck) type |= ActionType.External_BlankCheck;
                    if (emAction.Erase) type |= ActionType.External_Erase;
                    if (emAction.Program) type |= ActionType.External_Program;
                    if (emAction.Verify) type |= ActionType.External_Verify;
                }

                // When Program is enabled the mask above is not used: the trial helpers run TurnON
                // | Program only, with OtpId -1 and ChipRevision.Auto.
                if (chipAction.Program)
                {
                    deviceResult = otpDevice.SupportLicense ? LicenseFreeSampleProgramAction(otpDevice, binFile, configData, (OtpId)(-1), ChipRevision.Auto, ActionType.Program, out freeSampleProgram, out remainProgramTimes)
                        : SimpleFreeSampleProgramAction(otpDevice, binFile, configData, (OtpId)(-1), ChipRevision.Auto, ActionType.Program, out freeSampleProgram, out remainProgramTimes);
                }
                else
                {
                    // Without Program the configured actions run directly, with no trial
                    // accounting and no out values set.
                    deviceResult = otpDevice.Execute(type, (OtpId)(-1), binFile, configData, ChipRevision.Auto);
                }
            }

            return deviceResult;
        }

        /// <summary>
        /// Downloads a counted quota when asked, as in WritingTimesDownloadAction, then runs the
        /// actions configured in configData. Here a failed download does not return early. The
        /// quota is still written with TurnON, and the TurnON result decides whether the configured
        /// actions run.
        /// </summary>
        private static IDeviceResult WritingTimesWriteAction(IOTPDevice otpDevice, IBinFile binFile, WriterConfigData configData, OtpId downloadOtpId, ChipRevision downloadOtpRevision, bool executeDownload)
        {
            var externalMemoryEnabled = configData.DeviceAction.ExternalMemoryAction.Enable;
            IDeviceResult deviceResult = null;
            if (executeDownload)
            {
                // The writing-time device check sits inside the download branch; with
                // executeDownload false no server call is made at all.
                var device = otpDevice as IWritingTimeDevice;
                if (device == null || device.WritingTimeAction == null)
                {
                    return new OTPDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, otpDevice.DeviceName, OtpManager.GetBody(downloadOtpId), false);
                }

                // Get Writing Times Info
                var writingTimeResult = device.WritingTimeAction.GetDownloadWritingTimesInfo(binFile, false);
                if (!writingTimeResult.Success)
                {
                    return CreateDeviceResult(writingTimeResult, otpDevice.DeviceName);
                }
                var downloadTimeId = writingTimeResult.DownloadTimeId;
                var setWriteTimes = writingTimeResult.SetWriteTimes;
                var lastReturnTime = writingTimeResult.LastReturnTime;
                var licenseIds = writingTimeResult.LicenseIDs;
                var licenseUploadOnly = writingTimeResult.LicenseIDs.Count != 0;

                // Download
                ActionType type = ActionType.Download;
                if (externalMemoryEnabled)
                    type |= ActionType.External_Download;
                otpDevice.Execute(ActionType.Clear_ProgramConfig, downloadOtpId, binFile, configData, downloadOtpRevision);
                deviceResult = otpDevice.Execute(type, downloadOtpId, binFile, configData, downloadOtpRevision);

                // Report to Server result
                var reportResult = device.WritingTimeAction.ReportDownloadResultToServer(deviceResult.Success, binFile.FileId, writingTimeResult.DownloadTimeId, writingTimeResult.SetWriteTimes);
                // Only a report failure returns here; the download's own result is overwritten by
                // the TurnON result below.
                if (!reportResult.Success) return CreateDeviceResult(reportResult, otpDevice.DeviceName);

                // Turn on
                var model = new WritingTimesInfo(binFile.FileId, downloadTimeId, setWriteTimes, licenseUploadOnly, licenseIds, false);
                configData.WritingTimesInfo = model;
                configData.WritingTimes.WritingTimes = setWriteTimes;
                deviceResult = otpDevice.Execute(ActionType.TurnON, downloadOtpId, binFile, configData, downloadOtpRevision);
                device.WritingTimeAction.WritingTimesMessage(downloadTimeId, setWriteTimes, lastReturnTime);
            }

            if (!executeDownload || (deviceResult != null && deviceResult.Success))
            {
                // OtpUtils.GetActionType builds the action mask from configData.DeviceAction; the
                // run targets OtpId -1 with ChipRevision.Auto like the trial helpers.
                ActionType type = OtpUtils.GetActionType(configData.DeviceAction);
                deviceResult = otpDevice.Execute(type, (OtpId)(-1), binFile, configData, ChipRevision.Auto);
            }

            return deviceResult;
        }

        /// <summary>
        /// Wraps a server reply into a WRITING_TIME_FAIL DeviceResult carrying the reply's error
        /// text. The success flag is copied from the reply, and each call in this class passes a
        /// failed reply.
        /// </summary>
        internal static IDeviceResult CreateDeviceResult(IRequestWriteTimesDialogResult writingTimeResult, string deviceName)
        {
            return new DeviceResult(MessageCode.WRITING_TIME_FAIL, deviceName, writingTimeResult.ErrorMessage, writingTimeResult.Success);
        }

        #region 次數燒錄

        /// <summary>
        /// Reads the runs left on the writer and returns them to the server. Licensed content
        /// always goes through the recall, and its outcome decides the result. Unlicensed content
        /// is recalled only when a download-time ID is stored, and the outcome of that recall is
        /// ignored, so that branch reports success.
        /// </summary>
        internal static Tuple<bool, MessageCode> CheckRemainWritingTime(IDevice device, IProgressHandler progressHandle = null)
        {
            var writingTimeDevice = device as IWritingTimeDevice;
            if (writingTimeDevice == null)
                return Tuple.Create(false, MessageCode.DEVICE_NOT_SUPPORT_OPERATION);

            var readOtpDevice = device as IReadOtpDevice;
            if (readOtpDevice == null)
                return Tuple.Create(false, MessageCode.DEVICE_NOT_SUPPORT_OPERATION);

            var deviceResult = readOtpDevice.ReadOtpWritingTimes(out IWritingTimes writingTimes);
            // A null writingTimes after a successful read is treated the same as a failed read.
            if (!deviceResult.Success || writingTimes == null)
            {
                return Tuple.Create(false, MessageCode.READ_FAIL);
            }

            // 權證次數即使為0也不會把 beUploadedTimes 清成0(Server那邊有特別寫)，所以要偵測出 IOtp.HasBinFileId、IOtp.HasDownloadTimeId 判斷每顆chip 是有有效beUploadedTimes
            if (writingTimes.IsLicense)
            {
                return ExecuteRecallWritingTimes(device, writingTimeDevice.WritingTimeAction, writingTimes, progressHandle);
            }
            else
            {
                if (writingTimes.HasDownloadTimeId)
                {
                    ExecuteRecallWritingTimes(device, writingTimeDevice.WritingTimeAction, writingTimes, progressHandle);
                    return Tuple.Create(true, MessageCode.SUCCESS);
                }
                return Tuple.Create(true, MessageCode.SUCCESS);
            }
        }

        /// <summary>
        /// Needs a device that can erase its writer config. A USB progress handle is set to
        /// Recall_WritingTime at 0 before the recall. No server link means failure even if the
        /// writer is unlocked; otherwise Success or WriterUnlock means success.
        /// </summary>
        private static Tuple<bool, MessageCode> ExecuteRecallWritingTimes(IDevice device, IWritingTimeAction writingTimeAction, IWritingTimes writingTimes, IProgressHandler progressHandle = null)
        {
            var eraseWriter = device as IEraseWriterConfig;
            if (eraseWriter == null)
                return Tuple.Create(false, MessageCode.DEVICE_NOT_SUPPORT_OPERATION);

            var usbProgressHandle = progressHandle as USBProgressHandle;
            if (usbProgressHandle != null)
            {
                usbProgressHandle.Status = DownloadStatus.Recall_WritingTime;
                usbProgressHandle.ProgressChange(0);
            }

            var result = RecallWritingTimeProcess(writingTimeAction, writingTimes, eraseWriter);
            if (!result.LinkServerOk)
            {
                return Tuple.Create(false, MessageCode.RECALL_WRITING_FAIL);
            }
            if (!result.Success)
            {
                if (result.WriterUnlock)
                {
                    return Tuple.Create(true, MessageCode.SUCCESS);
                }
                else
                {
                    return Tuple.Create(false, MessageCode.RECALL_WRITING_FAIL);
                }
            }
            return Tuple.Create(true, MessageCode.SUCCESS);
        }

        /// <summary>
        /// Returns the writer's unused runs to the server and erases the writer config once the
        /// server accepts the recall or shows the recall was already recorded. Each erase outcome
        /// is reported back through Report2_2 where a recall succeeded.
        /// </summary>
        public static RecallWritingTimeResult RecallWritingTimeProcess(IWritingTimeAction writingTimeAction, IWritingTimes writingTimes, IEraseWriterConfig eraseWriter)
        {
            try
            {
                // Check Version
                var lib = writingTimeAction.IsValidLibraryVersion();
                // The library version check comes first; its failure stops the process before any
                // count is touched.
                if (!lib.Success)
                    return new RecallWritingTimeResult(false, lib.ErrorMessage, true, false);

                // The stored count is negated for the recall, so 5 runs left becomes -5.
                int usedRemainWritingTimes = writingTimes.WritingTimes * -1;
                var recalldownloadTimeId = writingTimes.DownloadTimeId;

                // When the stored count is flagged invalid, the server's record of the last recall
                // for this download-time ID decides the path. A failed lookup or an unlisted
                // status falls through to a normal recall with the negated device count.
                if (writingTimes.WriteTimesInvalid)
                {
                    var resultFromServer = writingTimeAction.GetLastRecallWritingTimes(recalldownloadTimeId);
                    if (resultFromServer.Success)
                    {
                        switch (resultFromServer.LastRecallWritingTimeStatus)
                        {
                            case 0: // 結果回報失敗: 重新回報
                            {
                                // Report2_2 is sent with the erase outcome before the erase
                                // failure is checked, so the server also hears about failed
                                // erases.
                                var eraseResult = EraseWriter(eraseWriter);
                                var result = writingTimeAction.Report2_2(eraseResult, resultFromServer.LastRecallWritingTimeDownloadTimeId, resultFromServer.LastRecallWritingTimeRemainTimes);
                                if (!eraseResult)
                                    return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.ERASE_FAIL), true, false);
                                return new RecallWritingTimeResult(result.Success, result.ErrorMessage, true, false);
                            }
                            case 1: // WriterConfig已解鎖 (直接刪除即可)
                            {
                                if (!EraseWriter(eraseWriter))
                                    return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.ERASE_FAIL), true, false);
                                return new RecallWritingTimeResult(false, string.Empty, true, true);
                            }
                            case 2:
                            {
                                // The server's remaining count replaces the device count as is,
                                // without negation, and the normal recall below uses it.
                                usedRemainWritingTimes = resultFromServer.LastRecallWritingTimeRemainTimes;
                                break;
                            }
                        }
                    }
                }

                var recallResult = writingTimeAction.RecallProgramTimes(recalldownloadTimeId, usedRemainWritingTimes);
                if (recallResult.Success)
                {
                    //執行成功刪除writer config
                    var eraseResult = EraseWriter(eraseWriter);
                    // As in the status-0 branch, the report precedes the erase check; it carries
                    // the recall's download-time ID and the amount actually recalled.
                    var result = writingTimeAction.Report2_2(eraseResult, recallResult.DownloadTimeId, usedRemainWritingTimes);
                    if (!eraseResult)
                        return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.ERASE_FAIL), true, false);
                    return new RecallWritingTimeResult(result.Success, result.ErrorMessage, true, false);
                }
                else
                {
                    // An expired license still leads to erasing the writer config; the recall's
                    // failure and message are returned with it.
                    if (recallResult.LicenseExpiredDate)
                    {
                        if (!EraseWriter(eraseWriter))
                            return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.ERASE_FAIL), true, false);
                        return new RecallWritingTimeResult(recallResult.Success, recallResult.ErrorMessage, true, true);
                    }

                    // 回溯次數再次憑證有效，但回報server但server因為次數回溯已經存在而造成LicenseMessageDialog不成功，但決定刪除config
                    if (recallResult.DownloadTimeIdIsReported)
                    {
                        // The server's last-recall record must show status 1 with the same amount
                        // as this recall before the config is erased. For example, if a -5 recall
                        // is refused as already reported and the server shows status 1 with -5,
                        // the config is erased. If it shows -3, the flow falls through to the
                        // failure below.
                        var result = writingTimeAction.GetLastRecallWritingTimes(recalldownloadTimeId);
                        if (!result.Success)
                        {
                            return new RecallWritingTimeResult(false, recallResult.ErrorMessage, false, false);
                        }

                        if (result.LastRecallWritingTimeStatus == 1 && result.LastRecallWritingTimeRemainTimes == usedRemainWritingTimes)
                        {
                            if (!EraseWriter(eraseWriter))
                                return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.ERASE_FAIL), true, false);
                            return new RecallWritingTimeResult(false, string.Empty, true, true);
                        }
                    }
                }

                return new RecallWritingTimeResult(false, recallResult.ErrorMessage, false, false);
            }
            catch (Exception)
            {
                // Any exception from the server calls or the erase becomes a WRITING_TIME_FAIL
                // result instead of propagating.
                return new RecallWritingTimeResult(false, MessageFactory.GetMessage(MessageCode.WRITING_TIME_FAIL), false, false);
            }
        }

        /// <summary>
        /// A null eraser counts as a failed erase, so the callers return ERASE_FAIL for it.
        /// </summary>
        private static bool EraseWriter(IEraseWriterConfig eraseWriter)
        {
            bool eraseResult = false;   //執行成功刪除writer config
            if (eraseWriter != null) eraseResult = eraseWriter.EraseWriterConfig();
            return eraseResult;
        }
        #endregion 次數燒錄
    }

    /// <summary>
    /// Pairs the device outcome with whether writing-time handling applied. The constructor is
    /// internal, and in this class the trial fields are set only on the free-sample program paths.
    /// </summary>
    public class WritingTimeDeviceResult
    {
        internal WritingTimeDeviceResult(bool executeWritingTime, IDeviceResult deviceResult)
        {
            this.ExecuteWritingTime = executeWritingTime;
            this.DeviceResult = deviceResult;
        }

        /// <summary>有被執行去檢查次數</summary>
        public bool ExecuteWritingTime { get; }
        /// <summary>
        /// When ExecuteWritingTime is false this is a DEVICE_NOT_SUPPORT_OPERATION result created
        /// with its success flag true.
        /// </summary>
        public IDeviceResult DeviceResult { get; }
        /// <summary>免費試樣試用程式</summary>
        public bool IsFreeSampleProgram { get; internal set; } = false;
        /// <summary>免費試樣程式剩餘試用次數</summary>
        public int RemainProgramTimes { get; internal set; } = 0;
    }
}
