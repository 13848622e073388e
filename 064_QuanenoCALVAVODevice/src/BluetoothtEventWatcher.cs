/*
 * Polls for Bluetooth events on a timer. After Start, a threading timer ticks every second and
 * starts the background worker if it is idle, and the worker raises EventArrived on its own
 * thread. Stop parks the timer until Start is called again.
 */
#region

using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System;
using System.ComponentModel;
using System.Threading;

#endregion

namespace Quaneno.CALVAVO.Device
{
	internal class BluetoothtEventWatcher
	{
		#region 属性

		/// <summary>
		/// 获取或设置用户端。
		/// </summary>
		protected BluetoothClient BluetoothClient { get; private set; }

		/// <summary>
		/// 获取或设置蓝牙侦测的背景工作者。
		/// </summary>
		protected BackgroundWorker BluetoothBackgroundWorker { get; private set; } = new BackgroundWorker();

		/// <summary>
		/// 获取或设置蓝牙侦测的计时器。
		/// </summary>
		protected Timer BluetoothDetectTimer { get; private set; }

		#endregion

		#region 事件

		/// <summary>
		/// 蓝牙侦测动作完成事件。
		/// </summary>
		internal event EventHandler EventArrived;

		#endregion

		#region 构造函数

		/// <summary>
		/// 初始化 BluetoothtEventWatcher 类的新实例。
		/// </summary>
		/// <param name="bluetoothClient">要初始化的蓝牙用户端。</param>
		internal BluetoothtEventWatcher(BluetoothClient bluetoothClient)
		{
			BluetoothClient = bluetoothClient;
			BluetoothBackgroundWorker.DoWork += (sender, args) =>
			{
				EventArrived?.Invoke(this, new EventArgs());
			};
			// The timer is created dormant: a due time of int.MaxValue ms (about 24.8 days) with
			// period -1 keeps it from firing until Start changes it.
			BluetoothDetectTimer = new Timer(state =>
			{
				// A tick that arrives while a previous run is still busy is skipped rather than
				// queued.
				if (!BluetoothBackgroundWorker.IsBusy)
					BluetoothBackgroundWorker.RunWorkerAsync();
			}, null, int.MaxValue, -1);
		}

		#endregion 构造函数

		#region 方法

		/// <summary>
		/// 开始侦测蓝牙装置。
		/// </summary>
		internal void Start()
		{
			// The first tick fires immediately, then one every 1000 ms.
			BluetoothDetectTimer.Change(0, 1000);
		}

		/// <summary>
		/// 停止侦测蓝牙装置。
		/// </summary>
		internal void Stop()
		{
			// Uses the same parked setting as the constructor, so ticks stop without disposing the
			// timer and Start can resume them.
			BluetoothDetectTimer.Change(int.MaxValue, -1);
		}

		/// <summary>
		/// 执行与释放或重设非受控资源关联的应用程式定义工作。
		/// </summary>
		internal void Dispose()
		{
			BluetoothBackgroundWorker.Dispose();
			BluetoothDetectTimer.Dispose();
		}

		#endregion
	}
}
