/*
 * Finds the default gateway that the operating system would use to reach a given IPv4 address.
 * GetGatewayForDestination asks the IP Helper API for the best interface index, matches it against
 * the managed interface list, and returns that interface's first gateway. GetOutsideGatewayIP
 * wraps it for a fixed destination and turns a missing gateway or any failure into an empty
 * string.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.Security
{
	class NetworkWin32API
	{
		#region --- Find Gateway IP --- 
		[DllImport("Iphlpapi.dll", ExactSpelling = true)]
		public static extern int SendARP (
			Int32 dest, 
			Int32 host, 
			byte[] mac, 
			ref Int32 length);


		[DllImport("iphlpapi.dll", CharSet = CharSet.Auto)]
		static extern Int32 GetBestInterface(UInt32 destAddr, out UInt32 bestIfIndex);

		public static IPAddress GetGatewayForDestination(IPAddress destinationAddress)
		{
			// BitConverter keeps the four address bytes in network order in memory, which is the
			// layout GetBestInterface takes; a non-zero result becomes a Win32Exception.
			var address = BitConverter.ToUInt32(destinationAddress.GetAddressBytes(), 0);
			uint interfaceIndex;
			var result = GetBestInterface(address, out interfaceIndex);
			if (result != 0)
			{
				throw new Win32Exception(result);
			}

			var firstValidGatewayInfo = NetworkInterface.GetAllNetworkInterfaces()
							.Select(ni => new { ni, props = ni.GetIPProperties() })
							.Where(x => x.props != null && x.props.GatewayAddresses?.FirstOrDefault()?.Address != null)
							.Where(x => x.ni.Supports(NetworkInterfaceComponent.IPv4)
									 || x.ni.Supports(NetworkInterfaceComponent.IPv6))
							.FirstOrDefault(x =>
							{
								// If the IPv4 index does not match, the IPv6 index is still tried
								// before the interface is rejected.
								if (x.ni.Supports(NetworkInterfaceComponent.IPv4))
								{
									var v4Props = x.props.GetIPv4Properties();
									if (v4Props == null) return false;
									if (v4Props.Index == interfaceIndex) return true;
								}
								if (x.ni.Supports(NetworkInterfaceComponent.IPv6))
								{
									var v6Props = x.props.GetIPv6Properties();
									return v6Props != null && v6Props.Index == interfaceIndex;
								}
								return false;
							});
			// Null when no interface with a gateway has the best index.
			return firstValidGatewayInfo?.props.GatewayAddresses?.FirstOrDefault()?.Address;
		}

		public static string GetOutsideGatewayIP()
		{
			try
			{
				var address = new IPAddress(new byte[] { 123, 4, 5, 6 });
				var gateway = GetGatewayForDestination(address);
				if (gateway != null)
				{
					return gateway.ToString();
				}

				return "";
			}
			catch (Exception ex)
			{
				Trace.TraceError("NetworkWin32API " + ex.Message);
				return "";
			}
		}
		#endregion
	}
}
