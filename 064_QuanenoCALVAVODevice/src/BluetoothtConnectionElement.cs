#region

using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.IO.Ports;
using System.Net.Sockets;

#endregion

namespace Quaneno.CALVAVO.Device
{
	/// <summary>
	/// 表示蓝牙的 ComBox 元素提供器类。
	/// </summary>
	internal class BluetoothtConnectionElement : IConnectionElement
	{
		#region 属性

		/// <summary>
		/// 获取或设置用户端。
		/// </summary>
		protected BluetoothClient BluetoothClient { get; private set; }

		/// <summary>
		/// 获取或设置蓝牙装置信息。
		/// </summary>
		protected BluetoothDeviceInfo BluetoothDeviceInformation { get; }

		/// <summary>
		/// 获取或设置网络资料串流。
		/// </summary>
		protected NetworkStream Stream { get; private set; }

		/// <summary>
		/// 获取或设置在传输尝试未逾时前的寫入作業完成所必須經過毫秒的數目。
		/// </summary>
		public int WriteTimeout
		{
			// Returns 0 and ignores any new value until Open has created the stream. Set this
			// after opening.
			get => Stream?.WriteTimeout ?? 0;
			set
			{
				if (!(Stream is null))
				{
					Stream.WriteTimeout = value;
				}
			}
		}

		/// <summary>
		/// 当在派生类中被重写时，获取值，该值指示连接连接元素的开闭状态。
		/// </summary>
		public bool IsOpen => BluetoothClient?.Connected ?? false;

		/// <summary>
		/// 当在派生类中被重写时，获取待读取數據的字節數目。
		/// </summary>
		public int BytesToRead => (Stream?.DataAvailable ?? false) ? 1024 : 0;

		/// <summary>
		/// 当在派生类中被重写时，获取毫秒级资料传输逾时时间。
		/// </summary>
		public int DataTimeOutMillisecond => 20000;

		#endregion

		#region 构造函数

		/// <summary>
		/// 初始化 BluetoothtConnectionElement 类的新实例。
		/// </summary>
		/// <param name="bluetoothDeviceInformation">蓝牙装置信息。</param>
		public BluetoothtConnectionElement(BluetoothDeviceInfo bluetoothDeviceInformation)
		{
			BluetoothDeviceInformation = bluetoothDeviceInformation;
		}

		#endregion 构造函数

		#region 实现接口

		/// <summary>
		/// 当在派生类中被重写时，關閉串口。
		/// </summary>
		/// <param name="timeout">关闭前要等待的时间，以毫秒为单位。</param>
		public void Close(int timeout)
		{
			// The stream is closed before the client, so that buffered writes can finish within
			// the timeout while the socket is still open.
			Stream?.Close(timeout);
			BluetoothClient?.Close();
		}

		/// <summary>
		/// 当在派生类中被重写时，釋放串口占用的資源。
		/// </summary>
		public void Dispose()
		{
			Stream?.Dispose();
			BluetoothClient?.Dispose();
			// The fields are nulled so that a later Open builds a new client, because Open reuses
			// the client only when it is null.
			Stream = null;
			BluetoothClient = null;
		}

		/// <summary>
		/// 当在派生类中被重写时，尝试打开连接埠。
		/// </summary>
		public void Open()
		{
			if (BluetoothClient is null)
			{
				BluetoothClient = new BluetoothClient();
			}
			if (!(BluetoothDeviceInformation is null))
			{
				// Connects using the serial port profile. Refresh updates the cached device info.
				BluetoothClient?.Connect(BluetoothDeviceInformation.DeviceAddress, BluetoothService.SerialPort);
				BluetoothDeviceInformation.Refresh();
			}
			Stream = BluetoothClient?.GetStream();
		}

		/// <summary>
		/// 当在派生类中被重写时，從連接埠緩衝區讀取零個或多個字符以及被讀取字符的長度，並將那些字符寫入資料緩衝區裡指定提供的偏移量。
		/// </summary>
		/// <param name="buffer">此方法傳回時，包含指定字符陣列的陣列：該陣列的中第 offset 和 (offset + count - 1) 索引之間的值會呼叫來取代由讀取的字符。</param>
		/// <param name="offset">方法開始將讀取字符寫入 buffer 指定的位置索引。</param>
		/// <param name="count">讀取字符的最大參數。</param>
		/// <returns>讀取字符的長度。</returns>
		public int Read(byte[] buffer, int offset, int count) => Stream?.Read(buffer, offset, count) ?? 0;

		/// <summary>
		/// 当在派生类中被重写时，使用緩衝區的資料將指定數量的位元組寫入連接埠，然後從指定的數組到指定的位偏移量。
		/// </summary>
		/// <param name="buffer">從中獲得要從它寫入緩衝區的字符陣列。</param>
		/// <param name="offset"> buffer 緩衝區偏移量從位位置處開始寫入位元組。</param>
		/// <param name="count">寫入的位元組數。</param>
		public void Write(byte[] buffer, int offset, int count) => Stream?.Write(buffer, offset, count);

		#endregion 实现接口

		/// <summary>
		/// 当在派生类中被重写时，重新连线蓝牙装置。
		/// </summary>
		public void Reconnect()
		{
			Stream?.Close();
			BluetoothClient?.Close();
			// Dispose nulls both the stream and the client, so the Open call that follows makes a
			// new connection.
			Dispose();
			Open();
		}
	}
}
