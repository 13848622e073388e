/*
 * Front end for in-application-programming downloads and commands over a serial port. IAPDownload
 * dispatches on the config type and accepts only IAPSerialPortConfig. IAPSerialPortDownload checks
 * the port setting and hands off to DownloadIAPSerialPort, relaying its progress events.
 * IAPSerialPortDemoCommand opens the port itself, switches the device into demo mode and then
 * sends the command, retrying each stage up to seven times. SerialPortTest and GetDemoCommandData
 * delegate to IAPCommandService. Download and command failures come back as DownloadDefaultResult
 * objects carrying a localized or exception message.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Quaneno.Bin.UpdateableResource.Download;
using Quaneno.Bin.UpdateableResource.Download.Config;
using Quaneno.Bin.UpdateableResource.Download.Data;
using Quaneno.Bin.UpdateableResource.Download.Information;
using Quaneno.Bin.UpdateableResource.Download.Result;
using Quaneno.Bin.UpdateableResource.Download.Service;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Bin.UpdateableResource.Utils;

namespace Quaneno.Bin.UpdateableResource.Service
{
	public class DownloadService
	{
		/// <summary>
		/// Raised for each progress change of the serial-port burner during IAPSerialPortDownload.
		/// </summary>
		public event ProgressValueChangedEventHandler IAPSerialPortDownloadProgressValueChanged;

		public IDownloadResult IAPDownload(IDownloadConfig downloadConfig, IDownloadInfo downloadInfo,
			CancellationTokenSource tokenSource = null)
		{
			// Any other config type yields the localized IAPDownloadM0001 error.
			if (downloadConfig is IAPSerialPortConfig) return IAPSerialPortDownload(downloadConfig, downloadInfo, tokenSource);
			var dictionary = GetMessageDictionary();
			return new DownloadDefaultResult()
			{
				ResultType = ResultType.Error,
				Message = dictionary["IAPDownloadM0001"]?.ToString()
			};
		}

		public IDownloadResult IAPSerialPortDownload(IDownloadConfig downloadConfig, IDownloadInfo downloadInfo,
			CancellationTokenSource tokenSource = null)
		{
			var config = downloadConfig as IAPSerialPortConfig;
			// A serial config without a port setting fails the same way as a wrong config type.
			if (config == null || config.SerialPortSetting == null)
			{
				var dictionary = GetMessageDictionary();
				return new DownloadDefaultResult()
				{
					ResultType = ResultType.Error,
					Message = dictionary["IAPDownloadM0001"]?.ToString()
				};
			}

			var burner = new DownloadIAPSerialPort();
			// A new burner is made per call, so this relay handler lives only for this download.
			burner.ProgressValueChanged += (s, v) => IAPSerialPortDownloadProgressValueChanged?.Invoke(s, v);
			return burner.Download(downloadConfig, downloadInfo, tokenSource);
		}

		public IDownloadResult IAPSerialPortDemoCommand(byte[] data, int cmdType, SerialPortSetting setting)
		{
			try
			{
				var iapCommandService = new IAPCommandService();
				var dictionary = GetMessageDictionary();
				var portName = setting.PortName;
				var baudRate = setting.BaudRate;
				var parity = setting.Parity;
				var dataBits = setting.DataBits;
				var stopBits = setting.StopBits;
				// The using declaration closes the port when the method leaves by any path,
				// including the early error return and exceptions.
				using var port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
				port.Open();

				//切換到demo線情模式
				bool modeDemoSelect = false;
				// Both loops below share this limit of seven attempts.
				var counter = 7;
				// Each try queries the mode. A failed query waits 20 ms and retries. A Success
				// status means demo mode is already set and ends the loop. Otherwise the switch
				// command is sent and its reply is read, and the next try queries again. For
				// example, a device already in demo mode passes on the first try. One that never
				// switches exhausts all seven tries and gets the M0015 error.
				for (var i = 0; i < counter; i++)
				{
					var status = iapCommandService.GetModeStatus(port, 1);
					if (status.IsCommandFail)
					{
						Thread.Sleep(20);
						continue;
					}

					modeDemoSelect = status.ResultType == ResultType.Success;
					if (modeDemoSelect) break;
					var changeModeDemo = iapCommandService.DemoModeCommandData();
					port.Write(changeModeDemo.ToArray(), 0, changeModeDemo.Count);
					Thread.Sleep(20);
					// Reads the device's reply to the switch command so it is consumed before the
					// next status query.
					iapCommandService.ReadChangeDemoModeCommandStatus(port);
					Thread.Sleep(20);
				}

				if (!modeDemoSelect) return new DownloadDefaultResult()
				{
					ResultType = ResultType.Error,
					Message = dictionary["IAPDownloadM0015"]?.ToString()
				};

				//執行demmo 指令
				ReadICStatusResult readCommandResult = null;
				// Sends the same command up to seven times, pausing 20 ms between tries;
				// readCommandResult keeps the last attempt's status.
				for (var i = 0; i < counter; i++)
				{
					port.Write(data, 0, data.Length);
					readCommandResult = iapCommandService.ReadDemoCommandStatus(port, cmdType);
					if (readCommandResult.ResultType == ResultType.Success) break;
					if (counter > 1) Thread.Sleep(20);
				}

				// Success shows the localized M0016 text; a failure passes through the device
				// status message from the last attempt.
				var message = readCommandResult.ResultType == ResultType.Success ? dictionary["IAPDownloadM0016"].ToString() : readCommandResult.Message;
				return new DownloadDefaultResult()
				{
					ResultType = readCommandResult.ResultType,
					Message = message
				};
			}
			catch (Exception ex)
			{
				// Exceptions, such as the port failing to open, are returned as an Error result.
				return new DownloadDefaultResult()
				{
					ResultType = ResultType.Error,
					Message = ex.Message
				};
			}
		}

		public IDownloadResult SerialPortTest(SerialPortSetting setting)
		{
			var message = string.Empty;
			var service = new IAPCommandService();
			// The callback captures the service's message, and the boolean outcome maps to Success
			// or Error.
			var result = service.SerialPortTest(m => message = m, setting);
			return new DownloadDefaultResult()
			{
				ResultType = result ? ResultType.Success : ResultType.Error,
				Message = message
			};
		}

		public byte[] GetDemoCommandData(int cmd)
		{
			var service = new IAPCommandService();
			return service.GetDemoCommandData(cmd);
		}

		private Dictionary<string, string> GetMessageDictionary()
		{
			var language = LocalizationService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);
			var dictionary = new LocalizationService().GetLocalizationDictionary(language, LocalizationService.IAPDownloadMessageLanguageFileHead);
			return dictionary;

		}
	}
}
