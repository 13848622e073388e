/*
 * Manages programming-count allowances for bin files through a web service: it fetches count info,
 * signs counts, checks the file's licence IDs against the server's, reports programming outcomes
 * back and shows results in a modal view. Public and interface methods call the internal static
 * helpers in the action region. Those helpers switch to the UI dispatcher and run each network
 * call on a BackgroundWorker while a modal connecting window blocks until the worker finishes.
 * Free-sample files take a separate sign-up path from ordinary files. Two properties carry state
 * between calls: the last report reply, read by WritingTimesMessage, and the last recall result,
 * read by ShowRecallWritingTimes, so the methods that set them must run first.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Web.Core;
using Quaneno.Web.Plugin.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using IWritingTimeAction = Quaneno.Bin.Core.IWritingTimeAction;

namespace Quaneno.Web.Plugin
{
    public class WritingTimeAction : IWritingTimeAction
    {
        /// <summary>
        /// Returns (false, E0002 message) when the licence rule check fails for the file against
        /// the target OTP, otherwise (true, empty string); callers read Item1 for the verdict and
        /// Item2 for the text to show.
        /// </summary>
        public Tuple<bool, string> CheckRule(IBinFile binFile, Otp targetOtp)
        {
            if (!BinFileUtility.CheckLicenseRule(binFile, targetOtp))
            {
                return new Tuple<bool, string>(false, MessageFactory.GetMessage("E0002"));
            }
            return new Tuple<bool, string>(true, "");
        }

        /// <summary>
        /// Checks the library version with the web service directly on the calling thread, without
        /// the connecting window; Success is set explicitly on the passing result, while the
        /// failing one carries the E0010 message.
        /// </summary>
        IRequestWriteTimesDialogResult IWritingTimeAction.IsValidLibraryVersion()
        {
            if (WebService.IsValidLibraryVersion(false) == false)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0010"));
            }

            return new RequestWriteTimesDialogResult(string.Empty) { Success = true };
        }

        /// <summary>
        /// Fetches the server's count info for a file ID. A null helper result becomes an E0000
        /// result that is shown and returned, so this overload never returns null. When showInfo is
        /// true, the result view is shown with showResultTimes set to false.
        /// </summary>
        public IRequestWriteTimesDialogResult GetWritingTimesInfo(string binfileId, bool showInfo = false)
        {
            var requestWriteTimesResult = ActionOnGetWritingTimesInfo(binfileId);
            if (requestWriteTimesResult == null)
            {
                ShowWritingTimeResult(new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0000")));
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0000"));
            }

            // An outdated library version is shown and returned at once, before showInfo is
            // consulted.
            if (requestWriteTimesResult.IsValidLibraryVersion == false)
            {
                ShowWritingTimeResult(requestWriteTimesResult);
                return requestWriteTimesResult;
            }

            if (showInfo)
            {
                ShowWritingTimeResult(requestWriteTimesResult,false);
            }

            return requestWriteTimesResult;
        }

        /// <summary>
        /// Unlike the overload above, this returns null when the helper yields null, after showing
        /// an E0000 result. Otherwise it marks whether the file is a free sample and passes the
        /// result through CheckLicense, which may turn a success into a licence failure.
        /// </summary>
        public IRequestWriteTimesDialogResult GetWritingTimesInfo(IBinFile binfile, string binfileId)
        {
            var resultLimit = ActionOnGetWritingTimesInfo(binfileId);
            if (resultLimit == null)
            {
                ShowWritingTimeResult(new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0000")));
                return null;
            }

            resultLimit.IsFreeSample = BinFileUtility.IsFreeSample(binfile);
            return CheckLicense(binfile, resultLimit);
        }

        /// <summary>
        /// Thin wrapper over LimitWrites, so it can return null when the helper produced nothing;
        /// GetDownloadWritingTimesInfo maps that null to E0001.
        /// </summary>
        public IRequestWriteTimesDialogResult GetAndSetWritingTimeInfo(IBinFile binfile)
        {
            var limitWriteResult = LimitWrites(binfile);
            return limitWriteResult;
        }

        /// <summary>
        /// Shows a result built from the stored report reply, so it does nothing unless
        /// ReportDownloadResultToServer ran earlier and its reply succeeded; the given ID, count
        /// and return time are copied onto the shown result.
        /// </summary>
        public void WritingTimesMessage(string downloadTimeId, int setWtiteTimes, DateTime lastReturnTime)
        {
            if (this.ReportDownloadResult == null || !this.ReportDownloadResult.Success)
            {
                return;
            }
            var result = new RequestWriteTimesDialogResult(this.ReportDownloadResult.DownloadTimeResult)
            {
                DownloadTimeId = downloadTimeId,
                SetWriteTimes = setWtiteTimes,
                LastReturnTime = lastReturnTime
            };
            ShowWritingTimeResult(result);
        }


        /// <summary>
        /// Requests a single count for the file through ActionOnFdbWritingTimes; a null helper
        /// result is shown as E0000 and null is returned, which FDBWritingTimeSignUp turns into
        /// E0001.
        /// </summary>
        public IRequestWriteTimesDialogResult FdbWritingTime(IBinFile binfile)
        {
            var requestWriteTimesResult = ActionOnFdbWritingTimes(binfile);
            if (requestWriteTimesResult == null)
            {
                ShowWritingTimeResult(new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0000")));
                return null;
            }
            return requestWriteTimesResult;
        }

        /// <summary>
        /// Runs the full request path (server fetch, then user prompt or free-sample sign-up, then
        /// licence check) and applies two follow-ups to its result.
        /// </summary>
        public IRequestWriteTimesDialogResult GetDownloadWritingTimesInfo(IBinFile binFile, bool checkRemainTimes)
        {
            var requestDownloadTimesResult = this.GetAndSetWritingTimeInfo(binFile);
            if (requestDownloadTimesResult == null)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
            }

            // CheckLicense sets ReportServerError on a licence mismatch after a count was already
            // signed, so the failure is reported back with that DownloadTimeId; the report's own
            // outcome is not examined here.
            if (!requestDownloadTimesResult.Success && requestDownloadTimesResult.ReportServerError)
            {
                this.ReportDownloadResultToServer(false, binFile.FileId, requestDownloadTimesResult.DownloadTimeId,
                    requestDownloadTimesResult.SetWriteTimes);
            }

            // With checkRemainTimes set, a success that leaves zero or fewer remaining counts is
            // replaced by E0009; for example, RemainingDownloadTimes 0 gives E0009, while 1 lets
            // the result through.
            if (checkRemainTimes && requestDownloadTimesResult.Success &&
                requestDownloadTimesResult.RemainingDownloadTimes <= 0)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0009"));
            }

            return requestDownloadTimesResult;
        }

        /// <summary>
        /// Sends the outcome for a download time ID through the dispatcher-bound helper. A null
        /// reply gives E0001 without touching the stored reply; any other reply, successful or not,
        /// replaces ReportDownloadResult, which WritingTimesMessage later reads.
        /// </summary>
        public IRequestWriteTimesDialogResult ReportDownloadResultToServer(bool success, string fileId,string downloadTimeId, int setWtiteTimes)
        {
            var result = ActionOnReportDownloadResult(new ReportDownloadTimes()
            {
                DownloadResult = success,
                DownloadTimeId = downloadTimeId
            });

            if (result == null)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
            }
            this.ReportDownloadResult = new RequestWriteTimesDialogResult(result);
            return this.ReportDownloadResult;
        }

        /// <summary>
        /// Last reply stored by ReportDownloadResultToServer; WritingTimesMessage acts only when it
        /// is set and successful.
        /// </summary>
        private RequestWriteTimesDialogResult ReportDownloadResult { get; set; }

        /// <summary>
        /// Set by Report2_2 when the erase succeeded and read by ShowRecallWritingTimes, so
        /// Report2_2 must run first for the view to receive a result.
        /// </summary>
        RequestWriteTimesDialogResult RecallWritingTimeResult { get; set; }

        /// <summary>
        /// Asks for counts (free-sample sign-up, or user prompt plus signing) and, unless the
        /// helper yields null, checks the reply's licence IDs.
        /// </summary>
        private RequestWriteTimesDialogResult LimitWrites(IBinFile binfile)
        {
            var requestWriteTimesResult = ActionOnAskOtpWriteTimes(binfile);
            if (requestWriteTimesResult == null)
            {
                ShowWritingTimeResult(new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0000")));
                return null;
            }
            return CheckLicense(binfile, requestWriteTimesResult);
        }

        /// <summary>
        /// Validates a reply in stages. An outdated library, a failure or a missing DownloadTimeId
        /// is shown and returned unchanged. A null or empty server licence list needs no match.
        /// Otherwise local and server IDs must match.
        /// </summary>
        private RequestWriteTimesDialogResult CheckLicense(IBinFile binfile,RequestWriteTimesDialogResult requestWriteTimesResult)
        {
            if (!requestWriteTimesResult.IsValidLibraryVersion)
            {
                ShowWritingTimeResult(requestWriteTimesResult);
                return requestWriteTimesResult;
            }

            if (!requestWriteTimesResult.Success || string.IsNullOrEmpty(requestWriteTimesResult.DownloadTimeId))
            {
                ShowWritingTimeResult(requestWriteTimesResult);
                return requestWriteTimesResult;
            }

            var serverLicenseIDs = requestWriteTimesResult.LicenseIDs;
            if (serverLicenseIDs == null || serverLicenseIDs.Count == 0)
            {
                return requestWriteTimesResult;
            }

            // A file without a licence contributes an empty list, which cannot match the non-empty
            // server list reached here, so it fails.
            var licenseIds = binfile.IsLicense
                ? binfile.LicenseInformation.Select(information => information.ID).ToList()
                : new List<string>();

            // The match needs equal counts, each local ID present in the server list, and the
            // server list accepted by LicenseValidate; for example, local [A, B] against server
            // [B, A] passes if validated, while [A] against [A, B] fails on count.
            if (licenseIds.Count == serverLicenseIDs.Count && licenseIds.All(licenseId => serverLicenseIDs.IndexOf(licenseId) != -1) && BinFileUtility.LicenseValidate(serverLicenseIDs))
            {
                return requestWriteTimesResult;
            }

            // On a mismatch the reply becomes a failure with E0002 and is flagged for a server
            // report, which callers such as GetDownloadWritingTimesInfo and FDBWritingTimeSignUp
            // act on.
            requestWriteTimesResult.Success = false;
            requestWriteTimesResult.ErrorMessage = MessageFactory.GetMessage("E0002");
            requestWriteTimesResult.ReportServerError = true;
            ShowWritingTimeResult(requestWriteTimesResult);
            return requestWriteTimesResult;
        }

        /// <summary>
        /// Signs up a free-sample file. The request path with the remaining-count check must
        /// succeed; then one count is signed for the FileId from that result, and its successful
        /// use is reported right away. Each failing step returns that step's error code or message.
        /// </summary>
        public IRequestWriteTimesDialogResult FreeSampleSignUp(IBinFile binfile)
        {
            if (!BinFileUtility.IsFreeSample(binfile))
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0006"));
            }

            var result = GetDownloadWritingTimesInfo(binfile, true);
            if (!result.Success)
            {
                return result;
            }

            // result.FileId is filled by FreeSampleDownloadProcess, which the request path uses
            // for free-sample files.
            var signResult = WebService.SignDownloadTime(result.FileId, 1, false);
            if (!signResult.Success)
            {
                return new RequestWriteTimesDialogResult(signResult.ErrorCode);
            }
            string downloadTimeId = signResult.DownloadTimeId;

            var isDownloadToOtpInfo = new ReportDownloadTimes()
            {
                DownloadResult = true,
                DownloadTimeId = downloadTimeId
            };

            var resultReport = WebService.IsDownloadToOtpInfo(isDownloadToOtpInfo, false);
            if (!resultReport.Success)
            {
                return new RequestWriteTimesDialogResult(resultReport.ErrorCode);
            }

            // The ID signed above is copied onto the returned result.
            return new RequestWriteTimesDialogResult(resultReport) { DownloadTimeId = downloadTimeId };
        }

        /// <summary>
        /// Reports the remaining count for an ID, then reports a successful use against the ID the
        /// server returned from that first call.
        /// </summary>
        public IRequestWriteTimesDialogResult FreeSampleReport(string downloadTimeId, int reportRemainTimes)
        {
            var requestResult = WebService.ReportDownloadTime(downloadTimeId, reportRemainTimes, false);
            if (!requestResult.Success)
            {
                return new RequestWriteTimesDialogResult(requestResult.ErrorCode);
            }

            var resultReport = WebService.IsDownloadToOtpInfo(new ReportDownloadTimes()
            {
                DownloadResult = true,
                DownloadTimeId = requestResult.DownloadTimeId
            },false);
            if (!resultReport.Success)
            {
                return new RequestWriteTimesDialogResult(resultReport.ErrorCode);
            }
            return new RequestWriteTimesDialogResult(resultReport);
        }

        /// <summary>
        /// Wraps FdbWritingTime: null becomes E0001. A failure is first reported to the server when
        /// flagged, then returned as a new result holding only its error message.
        /// </summary>
        public IRequestWriteTimesDialogResult FDBWritingTimeSignUp(IBinFile binFile)
        {
            var fdbWritingTimeResult = this.FdbWritingTime(binFile);
            if (fdbWritingTimeResult == null)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
            }

            if (!fdbWritingTimeResult.Success)
            {
                if (fdbWritingTimeResult.ReportServerError)
                {
                    this.ReportDownloadResultToServer(false, binFile.FileId, fdbWritingTimeResult.DownloadTimeId,
                        fdbWritingTimeResult.SetWriteTimes);
                }

                return new RequestWriteTimesDialogResult(fdbWritingTimeResult.ErrorMessage);
            }

            return fdbWritingTimeResult;
        }

        /// <summary>
        /// The licence-checked count info must succeed and show at least one remaining count; only
        /// then are programTimes counts signed for the ID and the use reported as successful.
        /// </summary>
        public IRequestWriteTimesDialogResult ChipFreeSampleProgram(IBinFile binFile,string binFileId,int programTimes)
        {
            var requestWriteTimesResult = this.GetWritingTimesInfo(binFile, binFileId);
            if (!requestWriteTimesResult.Success)
            {
                return requestWriteTimesResult;
            }

            if (requestWriteTimesResult.RemainingDownloadTimes <= 0)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0009"));
            }

            var signResult = WebService.SignDownloadTime(binFileId, programTimes, false);
            if (!signResult.Success)
            {
                return new RequestWriteTimesDialogResult(signResult.ErrorCode);
            }
            string downloadTimeId = signResult.DownloadTimeId;
            return new RequestWriteTimesDialogResult(WebService.IsDownloadToOtpInfo(new ReportDownloadTimes()
            {
                DownloadResult = true,
                DownloadTimeId = downloadTimeId
            },false)){DownloadTimeId = downloadTimeId};
        }

        /// <summary>
        /// Reports the remaining count for an ID and copies the server's ID and last return time
        /// onto the result.
        /// </summary>
        IRequestWriteTimesDialogResult IWritingTimeAction.RecallProgramTimes(string downloadTimeId, int remainTimes)
        {
            var resultRecall = WebService.ReportDownloadTime(downloadTimeId, remainTimes, false);
            return new RequestWriteTimesDialogResult(resultRecall)
            {
                DownloadTimeId = resultRecall.DownloadTimeId,
                LastReturnTime = resultRecall.LastReturnTime
            };
        }

        /// <summary>
        /// Sends the given outcome for an ID straight to the service on the calling thread, without
        /// the connecting window.
        /// </summary>
        IRequestWriteTimesDialogResult IWritingTimeAction.ReportServerResult(bool downloadResult, string downloadTimeId)
        {
            return new RequestWriteTimesDialogResult(WebService.IsDownloadToOtpInfo(new ReportDownloadTimes()
            {
                DownloadResult = downloadResult,
                DownloadTimeId = downloadTimeId
            }, false));
        }

        #region Do action
        /// <summary>
        /// Dispatcher.Invoke runs the fetch synchronously on the UI thread, where
        /// GetDownloadTimeResult creates its modal window and worker; the closure variable carries
        /// the result back to the caller.
        /// </summary>
        internal static RequestWriteTimesDialogResult ActionOnGetWritingTimesInfo(string binfileId)
        {
            RequestWriteTimesDialogResult result = null;
            Application.Current.Dispatcher.Invoke(new System.Action(
                () =>
                {
                    result = GetDownloadTimeResult(binfileId);
                }));
            return result;
        }

        /// <summary>
        /// Files not set up for counting get E0011 before the UI is touched. Otherwise the count
        /// info is fetched and, only if that succeeds, exactly one count is signed, so a failed
        /// fetch is returned as it is.
        /// </summary>
        internal static RequestWriteTimesDialogResult ActionOnFdbWritingTimes(IBinFile binfile)
        {
            RequestWriteTimesDialogResult result = null;
            string fileId = binfile.FileId;
            if (!BinFileUtility.IsWritingTime(binfile))
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0011"));
            }
            Application.Current.Dispatcher.Invoke(new System.Action(
                () => {
                    result = GetDownloadTimeResult(fileId);
                    if (result.Success)
                    {
                        result = SetWritingTimes(fileId, 1);
                    }
                })
                );
            return result;
        }

        /// <summary>
        /// Chooses the free-sample sign-up or the interactive prompt-and-sign path by file type,
        /// both on the UI thread.
        /// </summary>
        internal static RequestWriteTimesDialogResult ActionOnAskOtpWriteTimes(IBinFile binfile)
        {
            RequestWriteTimesDialogResult result = null;
            Application.Current.Dispatcher.Invoke(
                new System.Action(() =>
                {
                    result = BinFileUtility.IsFreeSample(binfile) ? FreeSampleDownloadProcess(binfile) : SetOtpWritingTimeProcess(binfile);
                })
            );
            return result;
        }

        /// <summary>
        /// Returns E0011 when the file has no server link. After a successful fetch the user picks
        /// a count in the ask view; isLicense is true only when the server listed licence IDs and
        /// ChargeLicense accepts them. Closing the view without a true result gives E0012;
        /// otherwise the chosen count is signed.
        /// </summary>
        internal static RequestWriteTimesDialogResult SetOtpWritingTimeProcess(IBinFile binfile) 
        {
            string fileId = binfile.FileId;
            if (!BinFileUtility.WritingTimeServerLink(binfile))
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0011"));
            }

            RequestWriteTimesDialogResult resultLimit = GetDownloadTimeResult(fileId);
            if (!resultLimit.Success)
            {
                return resultLimit;
            }
            bool isLicense = resultLimit.LicenseIDs.Count != 0;
            if (!BinFileUtility.ChargeLicense(resultLimit.LicenseIDs))
            {
                isLicense = false;
            }
            var viewModel = new OTPWritingTimesViewModel(WritingTimeDisplayType.AskWritingTimes,isLicense, resultLimit);
            if (DialogService.ShowDialog<OTPWritingTimesView>(null, viewModel, true) != true)
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0012"));
            }

            int requestingDownloadTimes = viewModel.RequestingDownloadTimes;
            return SetWritingTimes(fileId, requestingDownloadTimes);
        }

        internal static RequestWriteTimesDialogResult FreeSampleDownloadProcess(IBinFile binfile)
        {
            if (!BinFileUtility.IsFreeSample(binfile))
            {
                return new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0011"));
            }

            // The modal connecting window blocks at ShowDialog until RunWorkerCompleted closes it,
            // so the captured result is set by the time this method returns.
            var internet = new InternetConnecting(true);
            RequestWriteTimesDialogResult requestDownloadTimesResult = null;
            // The caller's culture is copied onto the worker thread so that messages built there
            // use the same language as the UI.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                    Thread.CurrentThread.CurrentUICulture = currentCulture;
                    Thread.Sleep(500);

                    // An outdated library stops the flow with E0010 and IsValidLibraryVersion
                    // false, which CheckLicense and GetWritingTimesInfo show and return early.
                    if (WebService.IsValidLibraryVersion(false) == false)
                    {
                        args.Result = new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0010"))
                        {
                            IsValidLibraryVersion = false
                        };
                        return;
                    }

                    // The sign-up reply supplies the file ID used for the count lookup and stored
                    // on the returned result, in place of binfile's own ID.
                    var resultSign = WebService.SignFreeDownloadTime(binfile, false);

                    if (!resultSign.Success)
                    {
                        args.Result = new RequestWriteTimesDialogResult(resultSign.ErrorCode);
                        return;
                    }
                    string fileId = resultSign.FileId;
                    var result = WebService.GetDownloadTimeResultByFileID(fileId, false);
                    args.Result = new RequestWriteTimesDialogResult(result)
                    {
                        IsFreeSample = true,
                        FileId = fileId
                    };
                }
                catch (Exception)
                {
                    // Any exception from the service becomes an E0001 result, so the completed
                    // handler always receives a result object to cast.
                    args.Result = new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
                }
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // Closing the window ends the ShowDialog call below, after the worker's result has
                // been taken.
                internet.Close();
                requestDownloadTimesResult = (RequestWriteTimesDialogResult)args.Result;
            };
            worker.RunWorkerAsync();
            internet.ShowDialog();
            return requestDownloadTimesResult;
        }

        /// <summary>
        /// Same worker-and-modal pattern: a library check, then a count lookup by file ID, after a
        /// half-second wait; no culture is copied here.
        /// </summary>
        internal static RequestWriteTimesDialogResult GetDownloadTimeResult(string binfileId)
        {
            var internet = new InternetConnecting(true);
            RequestWriteTimesDialogResult requestDownloadTimesResult = null;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    Thread.Sleep(500);
                    if (WebService.IsValidLibraryVersion(false))
                    {
                        var result = WebService.GetDownloadTimeResultByFileID(binfileId, false);
                        args.Result = new RequestWriteTimesDialogResult(result);
                    }
                    else
                    {
                        args.Result = new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0010"))
                        {
                            IsValidLibraryVersion = false
                        };
                    }
                }
                catch (Exception)
                {
                    args.Result = new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
                }
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                internet.Close();
                requestDownloadTimesResult = (RequestWriteTimesDialogResult)args.Result;
            };
            worker.RunWorkerAsync();
            internet.ShowDialog();
            return requestDownloadTimesResult;
        }

        /// <summary>
        /// Signs writingTimes counts for the file and records the requested number, ID and last
        /// return time on the result; for example, writingTimes 5 gives SetWriteTimes 5 whatever
        /// the server replies.
        /// </summary>
        internal static RequestWriteTimesDialogResult SetWritingTimes(string binfileId,int writingTimes)
        {
            var internet = new InternetConnecting(true);
            RequestWriteTimesDialogResult requestDownloadTimesResult = null;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    var result =WebService.SignDownloadTime(binfileId, writingTimes, false);
                    args.Result = new RequestWriteTimesDialogResult(result)
                    {
                        DownloadTimeId = result.DownloadTimeId,
                        SetWriteTimes = writingTimes,
                        LastReturnTime = result.LastReturnTime
                    };
                }
                catch (Exception)
                {
                    args.Result = new RequestWriteTimesDialogResult(MessageFactory.GetMessage("E0001"));
                }
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                internet.Close();
                requestDownloadTimesResult = (RequestWriteTimesDialogResult)args.Result;
            };
            worker.RunWorkerAsync();
            internet.ShowDialog();
            return requestDownloadTimesResult;
        }

        /// <summary>
        /// Runs the report on the UI thread and hands back the raw service reply, or a failed reply
        /// carrying E0001 when the call threw.
        /// </summary>
        internal static DownloadTimeResult ActionOnReportDownloadResult(ReportDownloadTimes isDownloadToOtpInfo)
        {
            DownloadTimeResult downloadTimeResult = null;
            Application.Current.Dispatcher.Invoke(new System.Action(
                () =>
                {
                    downloadTimeResult = ReportDownloadResultToServer(isDownloadToOtpInfo);
                }));
            return downloadTimeResult;
        }

        /// <summary>
        /// Shows the downloaded-result view only for successful, non-free-sample results; other
        /// results, including error results passed here, produce no view. The licence flag follows
        /// the same rule as in SetOtpWritingTimeProcess.
        /// </summary>
        internal static void ShowWritingTimeResult(RequestWriteTimesDialogResult requestWriteTimesDialogResult,bool showResultTimes = true)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(
               () =>
               {
                   if (!requestWriteTimesDialogResult.IsFreeSample && requestWriteTimesDialogResult.Success)
                   {
                       bool isLicense = requestWriteTimesDialogResult.LicenseIDs.Count != 0;
                       if (!BinFileUtility.ChargeLicense(requestWriteTimesDialogResult.LicenseIDs))
                       {
                           isLicense = false;
                       }

                       var viewModel = new OTPWritingTimesViewModel(WritingTimeDisplayType.DownloadedResult, isLicense, requestWriteTimesDialogResult, showResultTimes);
                       DialogService.ShowDialog<OTPWritingTimesView>(null, viewModel, true);
                   }
               }));
        }

        /// <summary>
        /// Unlike the other helpers, the worker's result here is the raw DownloadTimeResult rather
        /// than a dialog result.
        /// </summary>
        internal static DownloadTimeResult ReportDownloadResultToServer(ReportDownloadTimes isDownloadToOtpInfo)
        {
            var internet = new InternetConnecting(true);
            DownloadTimeResult downloadTimeResult = null;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    var result = WebService.IsDownloadToOtpInfo(isDownloadToOtpInfo, false);
                    args.Result = result;
                }
                catch (Exception)
                {
                    args.Result = new DownloadTimeResult()
                    {
                        Success = false,
                        ErrorCode = MessageFactory.GetMessage("E0001")
                    };
                }
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                internet.Close();
                downloadTimeResult = (DownloadTimeResult)args.Result;
            };
            worker.RunWorkerAsync();
            internet.ShowDialog();
            return downloadTimeResult;
        }


        #endregion

        /// <summary>
        /// Fetches the last recall count for an ID directly on the calling thread.
        /// </summary>
        IRequestWriteTimesDialogResult IWritingTimeAction.GetLastRecallWritingTimes(string donwloadTimeId)
        {
            return new RequestWriteTimesDialogResult(WebService.GetLastRecallWritingTimes(donwloadTimeId,false));
        }

        /// <summary>
        /// The outcome is reported even when erasing failed; only afterwards does a failed erase
        /// return the fixed text. On success the stored recall result has SetWriteTimes negated, so
        /// remainTimes 3 is stored as -3.
        /// </summary>
        public IRequestWriteTimesDialogResult Report2_2(bool eraseResult, string downloadTimeId,int remainTimes)
        {
            var result = WebService.IsDownloadToOtpInfo(new ReportDownloadTimes()
            {
                DownloadResult = eraseResult,
                DownloadTimeId = downloadTimeId
            }, false);

            if (!eraseResult)
            {
                return new RequestWriteTimesDialogResult("Erase fail.");
            }

            RecallWritingTimeResult = new RequestWriteTimesDialogResult(result){
                DownloadTimeId = downloadTimeId,
                SetWriteTimes = remainTimes * -1
            };

            return RecallWritingTimeResult;
        }

        /// <summary>
        /// Shows the recalled view for the result stored by Report2_2, passing this instance as the
        /// owner argument.
        /// </summary>
        public void ShowRecallWritingTimes(bool isLicense)
        {
            var viewModel = new OTPWritingTimesViewModel(WritingTimeDisplayType.RecalledResult, isLicense, RecallWritingTimeResult);
            DialogService.ShowDialog<OTPWritingTimesView>(this, viewModel, true);
        }
    }
}
