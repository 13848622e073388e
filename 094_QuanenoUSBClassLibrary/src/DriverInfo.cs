/*
 * Keeps a driver version string alongside an integer parsed from it.
 */
using System;
using System.Management;

using System.Windows;


namespace Quaneno.USBClassLibrary
{
	public class DriverInfo
	{
		private string version=string.Empty;

		public string sDriverVersion
		{
			set
			{
				if (version!=value)
				{
					version = value;
					// Dots are dropped and the digits read as hexadecimal, so "1.02" becomes
					// 0x102, which is 258.
					DriverVersion=Convert.ToInt32(value.Replace(".",string.Empty),16);
				}
			}
			get
			{
				return version;
			}
		}

		public int DriverVersion	{get;private set;}

		public DriverInfo(){}
	}
}
