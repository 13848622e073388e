/*
 * Decides whether the machine is on one of several office networks by pinging a known server for
 * each office and matching that server's hardware address against a fixed list. The public check
 * walks the office types and calls a per-office method. Each of those methods funnels into
 * CheckVlan, which pings the server and then resolves the replying address to a MAC. It does this
 * either through the Win32 SendARP call or by parsing nbtstat output. Failures on the way, from an
 * unreachable host to a caught exception, end as false and are not raised. Timeout sets both the
 * ping wait and the nbtstat wait.
 */
using Quaneno.Mp3Like.Core.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Mp3Like.Service
{
    internal class IntranetService
    {
        #region 變數

        /// <summary>
        /// These are the ping targets for each office. One office is reached by IP directly, and
        /// the others by host name.
        /// </summary>
        private const string SERVER_NAME_TW = "server-tw.example";
        private const string SERVER_NAME_BACK_TW = "backup-tw.example";
        private const string SERVER_IP_SZ = "192.168.1.1";
        private const string SERVER_NAME_SH = "server-sh.example";

        /// <summary>
        /// MACs are written as uppercase hex pairs joined by hyphens, the same form CheckMacAddress
        /// builds, because the match is exact string equality.
        /// </summary>
        private readonly string[] SERVER_MAC_TW = new string[]{ "00-E1-6D-D0-1D-67",//公司
                                                                "00-E1-6D-D0-1D-54",
                                                                "00-E1-6D-D0-1D-77"
                                                              };
        private readonly string[] SERVER_MAC_BACK_TW = new string[] { "02-A0-98-44-EA-42" };

        private readonly string[] SERVER_MAC_SZ = new string[] { "E8-CC-18-5F-56-DB", "A8-15-4D-E9-46-2C" };

        private readonly string[] SERVER_MAC_SH = new string[] { "74-46-A0-B7-86-A2" };

        /// <summary>
        /// The value is in milliseconds, and the default is one second.
        /// </summary>
        internal int Timeout { get; set; } = 1000;
        #endregion 變數

        #region 公開方法
        /// <summary>
        /// 確認是否在公司VLAN區域
        /// </summary>
        /// <returns></returns>
        public bool IsQuanenoVlan()
        {
            // Offices are checked in enum order and the loop stops at the first match. Unknow is
            // skipped.
            List<QuanenoOfficeType> officeTypes = Enum.GetValues(typeof(QuanenoOfficeType)).OfType<QuanenoOfficeType>().ToList();
            // Each office check overwrites isVlan, and the break below stops at the first true.
            // The result is therefore true if any office matches and false if none does or the
            // enum yields nothing.
            bool isVlan = false;
            foreach (var type in officeTypes)
            {
                switch (type)
                {
                    case QuanenoOfficeType.Taiwan: 
                        isVlan = IsTWoffice();
                        break;
                    case QuanenoOfficeType.Shenzhen: 
                        isVlan = IsSZoffice();
                        break;
                    case QuanenoOfficeType.Shanghai: 
                        isVlan = IsSHoffice(); 
                        break;
                    case QuanenoOfficeType.Unknow:
                        continue;
                }

                if (isVlan) break;
            }
            return isVlan;
        }

        #endregion 公開方法

        #region 私有方法

        #region TW

        /// <summary>
        /// 檢查是否是在台灣的外部VLAN
        /// </summary>
        private bool IsTWoffice()
        {
            string[] macAddress = this.SERVER_MAC_TW;
            int timeout = Timeout;
            //XP
            if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1)
            {
                PingReply pingReply = this.PingServer(SERVER_NAME_TW, timeout);
                // isPing is true when the ping failed, including a null reply, and in that case
                // the check ends as false.
                bool isPing = pingReply == null || pingReply.Status != IPStatus.Success;
                if (isPing) return false;

                return this.CheckVlan(SERVER_NAME_BACK_TW, SERVER_MAC_BACK_TW, true);
            }
            else
            {
                // On any other Windows version, only the main server is checked, through SendARP.
                return this.CheckVlan(SERVER_NAME_TW, macAddress);
            }
        }

        #endregion TW

        #region SZ

        /// <summary>
        /// 檢查是否是在深圳的外部VLAN
        /// </summary>
        private bool IsSZoffice()
        {
            return this.CheckVlan(SERVER_IP_SZ, this.SERVER_MAC_SZ);
        }

        #endregion SZ

        #region SH

        /// <summary>
        /// 檢查是否是在上海的外部VLAN
        /// </summary>
        private bool IsSHoffice()
        {
            return this.CheckVlan(SERVER_NAME_SH, this.SERVER_MAC_SH);
        }

        #endregion SH

        /// <summary>
        /// 檢查VLAN
        /// </summary>
        /// <param name="serverName">伺服器名稱</param>
        /// <param name="macAddress">MAC位置陣列</param>
        /// <param name="isUseNetBiosCheck">可否使用NetBios檢查</param>
        /// <returns></returns>
        private bool CheckVlan(string serverName, string[] macAddress = null, bool isUseNetBiosCheck = false)
        {
            int timeout = Timeout;
            PingReply pingReply = this.PingServer(serverName, timeout);
            // An unreachable server, or a ping that threw, means the machine is not on this
            // network.
            if (pingReply == null || pingReply.Status != IPStatus.Success) return false;
            
            // Without a MAC list, a reachable server still does not count as a match.
            if (macAddress == null) return false;
            
            // The flag chooses between the SendARP lookup and the nbtstat lookup; both compare the
            // result against the same list.
            if (!isUseNetBiosCheck)
                return this.CheckMacAddress(pingReply, macAddress);
            else
                return this.NetBiosCheckMacAddress(pingReply,macAddress,timeout);
        }

        /// <summary>
        /// ping伺服器
        /// </summary>
        /// <param name="serverName">伺服器名稱</param>
        /// <param name="timeout">等待時間(ms)</param>
        /// <returns></returns>
        private PingReply PingServer(string serverName, int timeout)
        {
            try
            {
                Ping pingSender = new Ping();
                // Send resolves a host name before pinging, so a name that cannot be resolved
                // throws here and becomes null below.
                return pingSender.Send(serverName, timeout);
            }
            catch (Exception error)
            {
                string message = error.Message;
                return null;
            }

        }

        /// <summary>
        /// 使用NetBios檢查Ping到的位置是否在支援的MAC
        /// </summary>
        private bool NetBiosCheckMacAddress(PingReply pingReply, string[] macAddress, int timeout)
        {
            bool isCorrectMac = false;
            try
            {
                // nbtstat is asked about the address that replied to the ping, not about the host
                // name.
                string serverIp = pingReply.Address.ToString();
                string serverMac = this.GetMacFromNetBios(serverIp, timeout);
                // If nbtstat yields no MAC, the result stays false.
                if (!string.IsNullOrEmpty(serverMac))
                {
                    isCorrectMac = this.CheckServerMacAddress(serverMac, macAddress);
                }
            }
            catch (Exception error)
            {
                string message = error.Message;
            }


            return isCorrectMac;
        }


        /// <summary>
        /// 檢查Ping到的位置是否在支援的MAC
        /// </summary>
        private bool CheckMacAddress(PingReply pingReply, string[] macAddress)
        {
            bool isCorrectMac = false;
            try
            {
                // GetAddressBytes gives the bytes of the replying IP address, which are packed
                // below into the 32-bit value SendARP takes.
                byte[] macAddr = pingReply.Address.GetAddressBytes();
                uint destAddr = 0;
                for (int i = 0; i < macAddr.Length; i++)
                {
                    // Byte i is shifted left by 8*i bits, so the first byte lands in the low byte.
                    // For example, bytes 1,2,3,4 give 0x04030201, which in little-endian memory is
                    // the address in network order.
                    destAddr |= ((uint)(macAddr[i]) << (8 * i));
                }
                // The buffer has 8 bytes, more than the 6 requested. len goes in as the buffer
                // size asked for and comes back as the length SendARP wrote.
                byte[] anotherMacAddress = new byte[8];
                int len = 6;

                int returnvalue = SendARP((int)destAddr, 0, anotherMacAddress, ref len);

                // SendARP returns 0 on success; any other code leaves the result false.
                if (returnvalue == 0)
                {
                    string[] stringArray = new string[len];
                    for (int i = 0; i < len; i++)
                    {
                        // Each byte becomes two uppercase hex digits, for example 0x0A becomes 0A,
                        // and the pairs are joined with hyphens to match the list format.
                        stringArray[i] = string.Format("{0:X2}", anotherMacAddress[i]);
                    }
                    string serverMac = String.Join("-", stringArray);
                    isCorrectMac = this.CheckServerMacAddress(serverMac, macAddress);
                }
            }
            catch (Exception error)
            {
                string message = error.Message;
            }


            return isCorrectMac;
        }

        /// <summary>
        /// 使用SendArp取得Mac位置(WIN7有問題，會在UAC鎖住使用者)
        /// </summary>
        [DllImport("Iphlpapi.dll", EntryPoint = "SendARP", ExactSpelling = true)]
        private static extern int SendARP(int dest, int host, byte[] mac, ref int length);

        /// <summary>
        /// 檢查Server的MAC位置是否有出現在支援的陣列中
        /// </summary>
        /// <param name="serverMac">伺服器MAC位置</param>
        /// <param name="supportMacs">支援的MAC陣列</param>
        /// <returns></returns>
        private bool CheckServerMacAddress(string serverMac, string[] supportMacs)
        {
            bool isCorrectMac = false;
            foreach (string mac in supportMacs)
            {
                // The comparison is exact, case-sensitive string equality. The first match ends
                // the loop, and an empty list gives false.
                if (mac == serverMac)
                {
                    isCorrectMac = true;
                    break;
                }
            }

            return isCorrectMac;
        }

        /// <summary>
        /// 取得特定伺服器的Mac位置(XP可使用)
        /// </summary>
        /// <param name="serverIp">伺服器IP</param>
        /// <param name="timeout">等待時間(毫秒)</param>
        /// <returns></returns>
        private string GetMacFromNetBios(string serverIp, int timeout)
        {
            try
            {
                // The pattern accepts six two-digit hex groups joined by hyphens, in either letter
                // case; only the first such group in the output is returned.
                Regex regex = new Regex(@"(?<ADDR>[\da-f]{2}(\-[\da-f]{2}){5})", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                ProcessStartInfo psInfo = new ProcessStartInfo("nbtstat", "-A " + serverIp);
                psInfo.RedirectStandardOutput = true;
                psInfo.CreateNoWindow = true;
                psInfo.UseShellExecute = false;
                // nbtstat is queried by address with -A. Output is redirected so it can be read
                // here, and no console window is shown.
                Process nps = Process.Start(psInfo);
                // The wait lasts at most timeout milliseconds, but ReadToEnd below still reads
                // until the process closes its output.
                if (nps != null)
                    nps.WaitForExit(timeout);
                string nbtStat = nps?.StandardOutput.ReadToEnd();
                if (nps != null)
                    nps.Close();
                // If no process started or there is no output, the method returns null; a failed
                // match also returns null.
                if (nbtStat == null)
                    return null;
                Match m = regex.Match(nbtStat);
                return m.Success ? m.Groups["ADDR"].Value : null;
            }
            catch (Exception error)
            {
                string message = error.Message;
                return null;
            }
        }

        #endregion 私有方法
    }
}
