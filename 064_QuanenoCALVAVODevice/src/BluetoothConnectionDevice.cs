#region

using InTheHand.Net.Sockets;
using Quaneno.CALVAVO.Core;
using System;

#endregion

namespace Quaneno.CALVAVO.Device
{
	/// <summary>
	/// 表示蓝牙的连接元素提供器类。
	/// </summary>
	public class BluetoothConnectionDevice : NotifyData, IConnectionDevice
	{
		#region 属性

		/// <summary>
		/// 获取或设置蓝牙装置信息。
		/// </summary>
		protected BluetoothDeviceInfo BluetoothDeviceInformation
		{
			get => bluetoothDeviceInformation;
			set
			{
				bluetoothDeviceInformation = value;
				// Text is derived from this value, so setting it raises a change notice for Text
				// rather than for this property.
				OnPropertyChanged(nameof(Text));
			}
		}
		private BluetoothDeviceInfo bluetoothDeviceInformation = null;

		#endregion

		#region 构造函数

		/// <summary>
		/// 初始化 BluetoothConnectionDevice 类的新实例。
		/// </summary>
		/// <param name="bluetoothDeviceInformation">要初始化的蓝牙装置信息。</param>
		internal BluetoothConnectionDevice(BluetoothDeviceInfo bluetoothDeviceInformation)
		{
			BluetoothDeviceInformation = bluetoothDeviceInformation;
		}

		#endregion 构造函数

		#region 实现接口

		/// <summary>
		/// 当在派生类中被重写时，获取或设置要显示物件的文字。
		/// </summary>
		public string Text => BluetoothDeviceInformation?.DeviceName ?? string.Empty;

		/// <summary>
		/// 表示目前的物件是否和同类型的另一个物件相等。 
		/// </summary> 
		/// <param name="other">要与此物件做比较的物件。</param> 
		/// <returns>如果目前的物件等于 other 参数则为 true，否则为 false。</returns>
		public bool Equals(IConnectionDevice other) => BluetoothDeviceInformation?.Equals((other as BluetoothConnectionDevice)?.BluetoothDeviceInformation) ?? false;

		/// <summary>
		/// 将目前的物件与同类型的另一个物件做比较，以确定排列顺序。
		/// </summary>
		/// <param name="other">要比较的物件。</param>
		/// <returns>一个表示目前物件排序顺序的值。</returns>
		public int CompareTo(IConnectionDevice other) => BluetoothDeviceInformation?.DeviceName?.CompareTo((other as BluetoothConnectionDevice)?.BluetoothDeviceInformation?.DeviceName) ?? -1;

		/// <summary>
		/// 获取 IConnectionElement 的新实例。
		/// </summary>
		/// <param name="connection">目前的 Connection。</param>
		/// <param name="baudRate">要初始化的传输速率。</param>
		/// <returns>IConnectionElement 的新实例。</returns>
		public IConnectionElement GenerateConnectionElement(Connection connection, int baudRate) => new BluetoothtConnectionElement(BluetoothDeviceInformation);

		#endregion 实现接口
	}
}
