/*
 * Holds the updater's user-facing text in English, Simplified Chinese or Traditional Chinese,
 * along with a matching font name and size. Set records the language code and fills a shared list
 * of id/text pairs by calling one loader, and GetString then searches that list. Set must run
 * before GetString, because the list starts empty and every lookup would then return an empty
 * string. Each loader clears the list first, so switching language replaces the table instead of
 * appending to it.
 */
using System;
using System.Collections.Generic;

namespace AutoUpdate
{
    static class Localization
    {
        /// <summary>
        /// Language code last passed to Set. It is null until then, which sends both font getters
        /// to their English branch.
        /// </summary>
        static string language;

        /// <summary>
        /// Only the exact codes zh-CN and zh-TW select a Chinese table. Any other value, including
        /// null or another Chinese region code, loads English.
        /// </summary>
        public static void Set(string lang)
        {
            language = lang;
            if (language == "zh-CN") LoadzhCN();
            else if (language == "zh-TW") LoadzhTW();
            else LoadEnUS();
        }

        /// <summary>
        /// Branches on the same codes as Set, so the font face matches the loaded text. Every
        /// unrecognised code gets the Latin default.
        /// </summary>
        public static string GetSystemFontName()
        {
            if (language == "zh-CN")
            {
                return "宋体";
            }
            else if (language == "zh-TW")
            {
                return "新細明體"; 
            }
            else
            {
                return "Arial";
            }
        }

        /// <summary>
        /// Uses the same branching as GetSystemFontName: 10 for either Chinese code, 9 for
        /// everything else.
        /// </summary>
        public static float GetSystemFontSize()
        {
            if (language == "zh-CN")
            {
                return 10;
            }
            else if (language == "zh-TW")
            {
                return 10;
            }
            else
            {
                return 9; 
            }
        }


        /// <summary>
        /// Id/text pairs for the current language, shared by all loaders and GetString. Because it
        /// is a list rather than a dictionary, a duplicate id is accepted and the earliest entry
        /// wins on lookup.
        /// </summary>
        private static List<Tuple<string,string>> msgList = new List<Tuple<string,string>>();

        /// <summary>
        /// Scans linearly and compares ids with string.CompareTo, a culture-sensitive comparison
        /// that is case-sensitive here. It returns the text of the first match. An unknown id, or a
        /// call before any loader has run, returns an empty string, so callers that format the
        /// result get empty text rather than an exception.
        /// </summary>
        public static string GetString(string id)
        {
            foreach (Tuple<string, string> msg in msgList)
            {
                if (msg.Item1.CompareTo(id) == 0)
                {
                    return msg.Item2.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// English table. The hasNew, upToDate and failUnzip entries carry a {0} placeholder filled
        /// by string.Format, as UpdateMain does for failUnzip with a file path. A translation must
        /// keep exactly that placeholder, because an extra index such as {1} would make Format
        /// throw.
        /// </summary>
        public static void LoadEnUS()
        {
            msgList.Clear();
            msgList.Add(new Tuple<string, string>("download", "Download"));
            msgList.Add(new Tuple<string, string>("update", "Update"));
            msgList.Add(new Tuple<string, string>("cancelling", "Cancelling"));
            msgList.Add(new Tuple<string, string>("connect", "Connect to internet."));
            msgList.Add(new Tuple<string, string>("cancel", "Cancel"));
            msgList.Add(new Tuple<string, string>("checknew", "Check for new software..."));
            msgList.Add(new Tuple<string, string>("checkfor", "Check for updates every: "));
            msgList.Add(new Tuple<string, string>("startup", "Start-up"));
            msgList.Add(new Tuple<string, string>("weekly", "Weekly"));
            msgList.Add(new Tuple<string, string>("monthly", "Monthly"));
            msgList.Add(new Tuple<string, string>("never", "Never"));
            msgList.Add(new Tuple<string, string>("lastUpdate", "Last update:"));
            msgList.Add(new Tuple<string, string>("checkNow", "Check Now"));
            msgList.Add(new Tuple<string, string>("currentVer", "Current Version:"));
            msgList.Add(new Tuple<string, string>("checkForUpdates", "Check For Updates"));
            msgList.Add(new Tuple<string, string>("failConnect", "Fail to connect to server. Please check your network."));
            // The \n sequences split the message box text into three lines, with the file path on
            // the middle one.
            msgList.Add(new Tuple<string, string>("failUnzip", "Unable to unzip file. Please manually install the file: \n{0}. \nDo you want to open the download folder?"));
            msgList.Add(new Tuple<string, string>("yes", "Yes"));
            msgList.Add(new Tuple<string, string>("no", "No"));
            msgList.Add(new Tuple<string, string>("askUpdate", "Do you want to download and install the new version?"));
            msgList.Add(new Tuple<string, string>("hasNew", "A new version {0} is now available."));
            msgList.Add(new Tuple<string, string>("noUpdate", "No updates are available."));
            msgList.Add(new Tuple<string, string>("upToDate", "This version {0} is up-to-date."));

            GetString("upToDate");
        }
        /// <summary>
        /// Traditional Chinese table with the same ids as the English one, so callers of GetString
        /// need no language checks. Here startup is added before checkfor, which is harmless
        /// because lookup goes by id, not position.
        /// </summary>
        public static void LoadzhTW()
        {
            msgList.Clear();
            msgList.Add(new Tuple<string, string>("download", "下載"));
            msgList.Add(new Tuple<string, string>("update", "更新"));
            msgList.Add(new Tuple<string, string>("cancelling", "取消中"));
            msgList.Add(new Tuple<string, string>("connect", "連接網路。"));
            msgList.Add(new Tuple<string, string>("cancel", "取消"));
            msgList.Add(new Tuple<string, string>("checknew", "尋找新版軟體..."));
            msgList.Add(new Tuple<string, string>("startup", "啟動時"));
            msgList.Add(new Tuple<string, string>("checkfor", "檢查是否有更新: "));
            msgList.Add(new Tuple<string, string>("weekly", "每週"));
            msgList.Add(new Tuple<string, string>("monthly", "每月"));
            msgList.Add(new Tuple<string, string>("never", "永不"));
            msgList.Add(new Tuple<string, string>("lastUpdate", "最近一次更新:"));
            msgList.Add(new Tuple<string, string>("checkNow", "立即檢查"));
            msgList.Add(new Tuple<string, string>("currentVer", "目前版本:"));
            msgList.Add(new Tuple<string, string>("checkForUpdates", "檢查更新"));
            msgList.Add(new Tuple<string, string>("failConnect", "無法連接伺服器！請檢查網路。"));
            msgList.Add(new Tuple<string, string>("failUnzip", "無法解壓縮！請手動安裝: \n{0}. \n要開啟下載目錄嗎？"));
            msgList.Add(new Tuple<string, string>("yes", "是"));
            msgList.Add(new Tuple<string, string>("no", "否"));
            msgList.Add(new Tuple<string, string>("askUpdate", "您要下載並安裝新版本嗎?"));
            msgList.Add(new Tuple<string, string>("hasNew", "新版本 {0} 可供下載。"));
            msgList.Add(new Tuple<string, string>("noUpdate", "沒有新的軟體可下載。"));
            msgList.Add(new Tuple<string, string>("upToDate", "目前版本 {0} 已經是最新版本。"));
        }
        /// <summary>
        /// Simplified Chinese table, keeping the same ids and {0} placeholders as the other two
        /// tables.
        /// </summary>
        public static void LoadzhCN()
        {
            msgList.Clear();
            msgList.Add(new Tuple<string, string>("download", "下载"));
            msgList.Add(new Tuple<string, string>("update", "更新"));
            msgList.Add(new Tuple<string, string>("cancelling", "取消中"));
            msgList.Add(new Tuple<string, string>("connect", "连接到网络。"));
            msgList.Add(new Tuple<string, string>("cancel", "取消"));
            msgList.Add(new Tuple<string, string>("checknew", "检查新软件..."));
            msgList.Add(new Tuple<string, string>("startup", "启动时"));
            msgList.Add(new Tuple<string, string>("checkfor", "检查是否有更新: "));
            msgList.Add(new Tuple<string, string>("weekly", "每周"));
            msgList.Add(new Tuple<string, string>("monthly", "每月"));
            msgList.Add(new Tuple<string, string>("never", "永不"));
            msgList.Add(new Tuple<string, string>("lastUpdate", "最近一次更新:"));
            msgList.Add(new Tuple<string, string>("checkNow", "立即检查"));
            msgList.Add(new Tuple<string, string>("currentVer", "目前版本:"));
            msgList.Add(new Tuple<string, string>("checkForUpdates", "检查更新"));
            msgList.Add(new Tuple<string, string>("failConnect", "无法连接服务器！请检查网络。"));
            msgList.Add(new Tuple<string, string>("failUnzip", "无法解压缩！请手动安装: \n{0}. \n要开启下载目录吗？"));
            msgList.Add(new Tuple<string, string>("yes", "是"));
            msgList.Add(new Tuple<string, string>("no", "否"));
            msgList.Add(new Tuple<string, string>("askUpdate", "您要下载并安装新版本吗?"));
            msgList.Add(new Tuple<string, string>("hasNew", "新版本 {0} 可供下载。"));
            msgList.Add(new Tuple<string, string>("noUpdate", "没有新的软件可下载。"));
            msgList.Add(new Tuple<string, string>("upToDate", "目前版本 {0} 已经是最新版本。"));
        }
    }
}
