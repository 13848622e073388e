/*
 * Programs the project's binary file into the connected device in-system, under a device lock. Run
 * posts UI work through the supplied action callback. It turns the configure object's
 * ProgressChange events into stage messages and progress, and sends each failure (lock refused,
 * unsuccessful device result or any exception) to Connection.ShowMessage as a warning. The finally
 * block releases the lock, adds an end message, clears the connection's token source and sets
 * total progress to 100.
 */
#region

using Quaneno.Core;
using Quaneno.CALVAVO.Core;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;
using System.Threading;

#endregion

namespace Quaneno.CALVAVO.Device
{
	internal class DownloadAction_NY8 : IDownloadAction
	{
		#region 属性

		protected Connection Connection { get; }

		protected CALVAVODeviceProject Project { get; }

		/// <summary>
		/// Types are looked up with Contains, so adding a type here is enough for Run to lock under
		/// that type.
		/// </summary>
		protected List<DeviceType> DEVICE_LOCK_COLLECTION = new List<DeviceType>()
		{
			DeviceType.NY8D286,
		};

		#endregion 属性

		#region 构造函数

		internal DownloadAction_NY8(Connection connection, CALVAVODeviceProject project)
		{
			Connection = connection;
			Project = project;
		}

		#endregion 构造函数

		#region 实现接口

		public void Run(int baudRate, CancellationToken cancellationToken, Action<System.Action> action, System.Action updateUiAction)
		{
			bool messageFlag = false;
			// Only device types listed in DEVICE_LOCK_COLLECTION get a real lock; every other type
			// is locked as DeviceType.UNKNOWN.
			using (NYDevice_Lock nyDeviceLock = new NYDevice_Lock(DEVICE_LOCK_COLLECTION.Contains(Connection.SolsaTiaice.Value.Device.Type) ? Connection.SolsaTiaice.Value.Device.Type : DeviceType.UNKNOWN, "CALVAVO"))
				try
				{
					// The handler is built over TotalProgress with bounds 0 and 99; the final 100
					// is set directly on TotalProgress in the finally block.
					RangeProgressHandler handler = new RangeProgressHandler(Project.TotalProgress, 0, 99);
					handler.ProgressChange(0);
					// The token source is linked to the caller's token and stored on Connection,
					// so cancelling either one reaches programming; the finally block reads it
					// before setting it to null.
					Connection.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
					action(() =>
					{
						updateUiAction();
						Project.Messages.Clear();
						Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0034));
					});
					// If the lock fails, its result is shown as a warning and Run returns, but the
					// finally block still runs, so the lock is released and the end message and
					// 100% progress are still posted.
					NYDeviceLockResult lResult = nyDeviceLock.TryLock(OCCUPIED.API_CALL);
					if (!lResult.Success)
					{
						this.Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Warning, lResult), ref messageFlag);
						return;
					}
					DownloadStatus status = DownloadStatus.Prepare;
					// Only these three stages add a message; other statuses, including the
					// starting Prepare, add nothing.
					Dictionary<DownloadStatus, ErrorCode> DOWNLOAD_STATUS_COLLECTION = new Dictionary<DownloadStatus, ErrorCode>()
					{
						[DownloadStatus.OpenProgramFile] = ErrorCode.I0042,
						[DownloadStatus.InitialDevice] = ErrorCode.I0043,
						[DownloadStatus.CompareProgram] = ErrorCode.I0044,
					};
					// Offline is the inverse of the project's Program setting, and the token lets
					// cancellation reach the programming run.
					InSystemProgramingConfigure configure = new InSystemProgramingConfigure(Connection.CancellationTokenSource.Token)
					{
						Offline = !Project.MultiTimeProgramble.Program.Value,
						Protect = Project.MultiTimeProgramble.Protect.Value,
					};
					configure.ProgressChange += (sender, e) =>
					{
						action(() =>
						{
							// A stage message is added only when the status differs from the last
							// one: ten events with OpenProgramFile add I0042 once, while progress
							// is forwarded for every event.
							if (e.UserState is ProgressEventArgs progressEventArgs && progressEventArgs.Status != status)
							{
								status = progressEventArgs.Status;
								if (DOWNLOAD_STATUS_COLLECTION.ContainsKey(status))
									Project.Messages.Add(new MessageInformation(MessageSeverity.Information, DOWNLOAD_STATUS_COLLECTION[status]));
							}
							handler.ProgressChange(e.ProgressPercentage);
						});
					};
					IDeviceResult result = Connection.SolsaTiaice.Value.Device.ExecuteInSystemPrograming(Project.DownloadFile.BinFile, configure);
					if (!result.Success)
						Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Warning, result), ref messageFlag);
				}
				catch
				{
					// Any exception thrown inside try is reported as warning W0008 instead of
					// propagating.
					Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Warning, ErrorCode.W0008), ref messageFlag);
				}
				finally
				{
					nyDeviceLock.Release();
					action(() =>
					{
						// Cancellation takes precedence, so W0006 is added even if a warning was
						// already shown; I0036 is added only while messageFlag, passed by ref to
						// each ShowMessage call, is still false.
						if (Connection.CancellationTokenSource?.Token.IsCancellationRequested ?? false)
							Project.Messages.Add(new MessageInformation(MessageSeverity.Warning, ErrorCode.W0006));
						else if (!messageFlag)
							Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0036));
						Connection.CancellationTokenSource = null;
						updateUiAction();
					});
					Project.TotalProgress.ProgressChange(100);
				}
		}

		#endregion 实现接口
	}
}
