/*
 * Runs the external NxpWriter tool from the install's IcePath on a file, and turns its console
 * output into success and progress values. Download starts the process and blocks until it exits.
 * Meanwhile OutputDataReceived parses each output line as it arrives: keywords pick the phase,
 * percentage lines set progress, and any line containing "fail" marks the run failed. The process
 * exit code is not checked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Quaneno.USBClassLibrary
{
    internal class SPIWriterWrapper : IDisposable
    {
        public const string EXE_SPI_WRITER = "NxpWriter";
        readonly AndesInstallLocation loc;
        /// <summary>
        /// Base progress for each of the four phases, each phase taking a quarter of the total.
        /// </summary>
        readonly Dictionary<DownloadStatus, int> _dict = new() { { DownloadStatus.Erase, 0 }, { DownloadStatus.Blanking, 25 }, { DownloadStatus.Program, 50 }, { DownloadStatus.Verify, 75 } };

        public SPIWriterWrapper(AndesInstallLocation andes) => loc = andes;
        ~SPIWriterWrapper() => Dispose();
        public bool IsSuccess { get; private set; }
        public DownloadStatus Status { get; private set; }
        public int StatusValue { get; private set; }
        public int TotalVale { get; private set; }

        public bool Download(string path)
        {
            // Reset before each run. IsSuccess starts true, and only output text can clear it.
            TotalVale = 0;
            IsSuccess = true;
            var process = new Process() {
                EnableRaisingEvents = true,
                StartInfo = {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = false,
                    WorkingDirectory = loc.IcePath,
                    Arguments = $"/flow:pts \"{path}\"",
                    FileName = Path.Combine(loc.IcePath, $"{EXE_SPI_WRITER}.exe")
                }
            };
            process.OutputDataReceived += OutputDataReceived;
            process.Start();
            process.BeginOutputReadLine();
            // The parameterless WaitForExit also waits for redirected asynchronous output to
            // finish, so every line is handled before IsSuccess is returned.
            process.WaitForExit();
            return IsSuccess;
        }

        private void OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data)) {
                // These are case-sensitive substring tests, and a line that matches several
                // keywords applies each of them in order.
                if (e.Data.Contains("fail")) {
                    IsSuccess = false;
                }
                if (e.Data.Contains("Erase")) {
                    Status = DownloadStatus.Erase;
                    StatusValue = 0;
                }
                if (e.Data.Contains("Blank")) {
                    Status = DownloadStatus.Blanking;
                    StatusValue = 0;
                }
                if (e.Data.Contains("Program")) {
                    Status = DownloadStatus.Program;
                    StatusValue = 0;
                }
                if (e.Data.Contains("Verify")) {
                    Status = DownloadStatus.Verify;
                    StatusValue = 0;
                }
                if (e.Data.Contains("%")) {
                    // The whole line, minus percent signs, must parse as an integer, and values
                    // above 100 are capped. For example, 60% during Program gives TotalVale 50 +
                    // 60/4 = 65.
                    var status = int.Parse(e.Data.Replace("%", "").Trim());
                    status = status >= 100 ? 100 : status;
                    StatusValue = status;
                    TotalVale = _dict[Status] + status / 4;
                }
            }
        }

        private void ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data)) {
            }
        }

        public void Dispose()
        {
            
        }
    }
}
