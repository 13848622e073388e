/*
 * Sends a byte image to a device over a serial port as a series of IAP commands, which
 * IAPCommandService builds and parses, while reporting progress and watching for cancellation.
 * Download loads the localized messages, checks the config and data, and pads the data to a
 * multiple of 4 bytes. It then opens the port and retries a mode handshake up to 7 times. Next it
 * sends one information command, with up to 3 tries, and then sends the data in 512-byte packages,
 * each with up to 3 tries. Once the try block is entered, failures come back as an Error result
 * rather than an exception. Cancel acts on the token source that the latest Download call stored.
 */
using Quaneno.Bin.UpdateableResource.Download.Config;
using Quaneno.Bin.UpdateableResource.Download.Data;
using Quaneno.Bin.UpdateableResource.Download.Information;
using Quaneno.Bin.UpdateableResource.Download.Result;
using Quaneno.Bin.UpdateableResource.Download.Service;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Service;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Quaneno.Bin.UpdateableResource.Download
{
    /// <summary>
    /// Serial communication transmission(send) function.
    /// </summary>
    internal class DownloadIAPSerialPort : IDownload
    {
        public event ProgressValueChangedEventHandler ProgressValueChanged;
        public event PresentStageChangedEventHandler PresentStageChanged;
        /// <summary>
        /// Assigned by each Download call. Cancel reads it through a null-conditional, so calling
        /// Cancel before any Download does nothing.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; set; }
        /// <summary>
        /// Usable only after Download has assigned CancellationTokenSource.
        /// </summary>
        internal CancellationToken Token => CancellationTokenSource.Token;
        /// <summary>
        /// Localized message table keyed by ids such as IAPDownloadM0001, reloaded at the start of
        /// every Download.
        /// </summary>
        private Dictionary<string, string> MessageResource { get; set; }

        /// <summary>
        /// Download UDR (file included in the <see cref="IAPDownloadInfo"/>) data over the serial port.
        /// </summary>
        /// <param name="downloadConfig"></param>
        /// <param name="downloadInfo"></param>
        /// <param name="tokenSource">Cancel download.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public IDownloadResult Download(IDownloadConfig downloadConfig, IDownloadInfo downloadInfo, CancellationTokenSource tokenSource = null)
        {
            // The calling thread's culture name chooses the message language.
            LanguageType lanType = LocalizationService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);
            var locationSrv = new LocalizationService();
            MessageResource = locationSrv.GetLocalizationDictionary(lanType, "IAPDownloadMessage");
            // This failure is thrown instead of returned, because without the table there is no
            // localized text for a result message.
            if (MessageResource == null)
            {
                throw new System.Exception("Message Resource is null!");
            }

            // Default error result.
            DownloadDefaultResult result = new DownloadDefaultResult
            {
                ResultType = ResultType.Error,
            };

            // Load IAP serial port config.
            if (downloadConfig is not IAPSerialPortConfig serialConfig)
            {
                result.ResultType = ResultType.Error;
                result.Message = MessageResource["IAPDownloadM0001"]?.ToString();
                return result;
            }

            // The as-cast yields null for any other info type, and the null-conditional then
            // leaves data null, so a wrong type and empty data both end with the M0002 result.
            var iapInfo = downloadInfo as IAPDownloadInfo;
            var data = iapInfo?.Data;
            if (data == null || data.Count <= 0)
            {
                result.Message = MessageResource["IAPDownloadM0002"].ToString();
                result.ResultType = ResultType.Error;
                return result;
            }
            // A source passed in by the caller lets it cancel from outside. Otherwise a new one is
            // created so that Cancel still works. The token is only checked between steps, so
            // cancelling does not interrupt a blocking write or read.
            CancellationTokenSource = tokenSource ?? new CancellationTokenSource();
            var token = Token;
            IAPCommandService commandService = new IAPCommandService();
            try
            {
                SerialPortSetting setting = serialConfig.SerialPortSetting;
                // ToList makes a new list, so the padding below does not touch iapInfo.Data.
                var updateDate = data.ToList();
                MemoryType memoryType = iapInfo.MemoryType;
                // Mode, section and start address are fixed values passed unchanged to the
                // information command.
                UpdateSectionMode sendMode = UpdateSectionMode.All;
                SectionType updateSentcion = SectionType.UnKnow;
                int staetAddr = 0;

                // Alignment 4byte.
                int updateDataAlignment = updateDate.Count % 4;
                // Pads with zero bytes up to the next multiple of 4. For example, 10 bytes gives
                // 10 % 4 = 2, so 2 zeros are added for a total of 12.
                if (updateDataAlignment != 0)
                {
                    updateDate.AddRange(new byte[4 - updateDataAlignment]);
                }

                // Progress runs from 0 to 1: 0.02 here, then 0.03, 0.05 and 0.1 at the later
                // steps, with the remaining 0.9 spread over the data packages.
                SendProgressChanged(0.02);

                // Set port & group2 parameter.
                var serialPortName = setting.PortName;
                var baudRate = setting.BaudRate;
                var parity = setting.Parity;
                var dataBits = setting.DataBits;
                var stopBits = setting.StopBits;
                // Checked before the port is opened, so a cancel at this point never touches the
                // device.
                if (token.IsCancellationRequested)
                {
                    result.Message = MessageResource["IAPDownloadM0003"].ToString();
                    result.ResultType = ResultType.Error;
                    return result;
                }
                // The using block disposes the port on every return inside it, including the early
                // error returns.
                using (SerialPort serialPort = new SerialPort(serialPortName, baudRate, parity, dataBits, stopBits))
                {
                    // A write or read that goes past 1000 ms throws a TimeoutException, which the
                    // first catch below turns into an Error result.
                    serialPort.WriteTimeout = 1000;
                    serialPort.ReadTimeout = 1000;
                    serialPort.Open();
                    bool isCommandSuccess = false;
                    int commandLoop = 7;
                    // Handshake: if the status query fails, wait 20 ms and retry. If the device
                    // already reports mode 0, stop. Otherwise send the IAP download command, read
                    // and discard a status reply, and try again. There is no cancellation check
                    // inside this loop.
                    for (int i = 0; i < commandLoop; i++)
                    {
                        // Mode 0 is the IAP download mode (the demo mode is 1).
                        var commandStatusResult = commandService.GetModeStatus(serialPort, 0);
                        if (commandStatusResult.IsCommandFail)
                        {
                            Thread.Sleep(20);
                            continue;
                        }
                        isCommandSuccess = commandStatusResult.ResultType == ResultType.Success;
                        if (isCommandSuccess)
                        {
                            break;
                        }
                        // Send init command.
                        var commandData = commandService.IapDownloadCommandData();
                        serialPort.Write(commandData.ToArray(), 0, commandData.Count);
                        Thread.Sleep(20);
                        commandService.ReadDemoCommandStatus(serialPort, 0);
                        Thread.Sleep(20);
                    }
                    if (!isCommandSuccess)
                    {
                        result.Message = MessageResource["IAPDownloadM0004"].ToString();
                        result.ResultType = ResultType.Error;
                        return result;
                    }

                    // IAP update start
                    int packageSize = 512;
                    // The length sent is the padded byte count.
                    var downloadCommand = commandService.InformationCommandData(sendMode, memoryType, updateSentcion, staetAddr, updateDate.Count, packageSize);
                    ReadICStatusResult iapCommandResult = null;

                    SendProgressChanged(0.03);
                    // Download start command iap.
                    int loop = 3;
                    // Up to 3 attempts to write the information command and read its status with
                    // argument 1. The loop stops at the first Success.
                    for (int i = 0; i < loop; i++)
                    {
                        if (token.IsCancellationRequested)
                        {
                            result.Message = MessageResource["IAPDownloadM0003"].ToString();
                            result.ResultType = ResultType.Error;
                            return result;
                        }
                        serialPort.Write(downloadCommand.ToArray(), 0, downloadCommand.Count);
                        iapCommandResult = commandService.ReadIapCommandStatus(serialPort, 1);
                        if (iapCommandResult.ResultType == ResultType.Success)
                        {
                            break;
                        }
                        Thread.Sleep(20);
                    }
                    ;
                    SendProgressChanged(0.05);
                    // iapCommandResult keeps the last attempt's reply. The device's own message is
                    // used when present, otherwise the localized M0005.
                    if (iapCommandResult == null || iapCommandResult.ResultType != ResultType.Success)
                    {
                        result.Message = (string.IsNullOrEmpty(iapCommandResult?.Message) ? MessageResource["IAPDownloadM0005"].ToString() : iapCommandResult?.Message);
                        // A device message of exactly "Information." is replaced by the localized
                        // M0006 text.
                        result.Message = result.Message == "Information." ? MessageResource["IAPDownloadM0006"].ToString() : result.Message;
                        result.ResultType = ResultType.Error;
                        return result;
                    }

                    // Splits the padded data into chunks of packageSize for the per-package loop
                    // below.
                    var updateDataList = commandService.SpiltUpdateData(updateDate, packageSize);
                    if (token.IsCancellationRequested)
                    {
                        result.Message = MessageResource["IAPDownloadM0003"].ToString();
                        result.ResultType = ResultType.Error;
                        return result;
                    }
                    SendProgressChanged(0.1);
                    // Download start command update data.
                    var count = updateDataList.Count;
                    // For each package: check for cancel, build the update command, then make up
                    // to 3 write-and-read attempts with argument 2. Any package that is not
                    // acknowledged ends the download.
                    for (int i = 0; i < count; i++)
                    {
                        if (token.IsCancellationRequested)
                        {
                            result.Message = MessageResource["IAPDownloadM0003"].ToString();
                            result.ResultType = ResultType.Error;
                            return result;
                        }
                        var updateBytes = updateDataList[i];
                        var updateCommand = commandService.UpdateDataCommnadData(updateBytes);
                        // A null command from the service ends the download with M0007 before
                        // anything is written.
                        if (updateCommand == null)
                        {
                            result.Message = MessageResource["IAPDownloadM0007"].ToString();
                            result.ResultType = ResultType.Error;
                            return result;
                        }
                        ReadICStatusResult updateCommandResult = null;
                        for (int j = 0; j < loop; j++)
                        {
                            serialPort.Write(updateCommand.ToArray(), 0, updateCommand.Count);
                            updateCommandResult = commandService.ReadIapCommandStatus(serialPort, 2);
                            if (updateCommandResult.ResultType == ResultType.Success)
                            {
                                break;
                            }
                            Thread.Sleep(20);
                        }
                        // Download status end.
                        if (updateCommandResult == null || updateCommandResult.ResultType != ResultType.Success)
                        {
                            result.Message = string.IsNullOrEmpty(updateCommandResult?.Message) ? MessageResource["IAPDownloadM0008"].ToString() : updateCommandResult?.Message;
                            result.ResultType = ResultType.Error;
                            return result;
                        }
                        // The float cast avoids integer division. For example, with count = 4,
                        // after i = 1 the value is 2 / 4 * 0.9 = 0.45, so progress is 0.55. The
                        // last package reaches 1.0.
                        var updateDataAndCount = (float)(i + 1) / count * 0.9;
                        SendProgressChanged(0.1 + updateDataAndCount);
                    }
                }
                // Reached only after every package has been acknowledged. The port has already
                // been disposed at this point.
                result.ResultType = ResultType.Success;
                return result;
            }
            catch (System.TimeoutException ex)
            {
                result.Message = ex.Message;
                result.ResultType = ResultType.Error;
                return result;
            }
            catch (System.Exception ex)
            {
                result.Message = ex.Message;
                result.ResultType = ResultType.Error;
                return result;
            }
        }

        /// <summary>
        /// Cancel UDR transmit.
        /// </summary>
        public void Cancel()
        {
            // Cancels whichever source the last Download stored, including one supplied by the
            // caller.
            CancellationTokenSource?.Cancel();
        }

        private void PresentStageNameChanged(object sender, string value)
        {
            PresentStageChanged?.Invoke(sender, value);
        }
        private void ProgressChanged(object sender, double value)
        {
            ProgressValueChanged?.Invoke(sender, value);
        }
        /// <summary>
        /// progress report.
        /// </summary>
        /// <param name="value">progress value</param>
        private void SendProgressChanged(double value, string stageName = "")
        {
            ProgressChanged(this, value);
            PresentStageNameChanged(this, stageName);
        }

    }
}
