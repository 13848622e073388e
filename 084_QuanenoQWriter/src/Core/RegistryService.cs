/*
 * Keeps the program's per-user settings under the current-user registry key held in RegistryKey. A
 * static constructor loads the persisted switches into static fields once, before the class is
 * first used. Each property setter then updates its field and rewrites the full set through
 * PersistSettings. A recent-file list of at most ten paths is stored as values named mcu0, mcu1
 * and so on, and is reread from the registry before every change. Other helpers read and write
 * single values, such as a one-shot file name, the last directory and the language, or per-message
 * reminder dates in a MessageRemind subkey.
 */
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Quaneno.Windows;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// 主要功能: 主要是用來存取登錄檔的資料.
    /// 備註說明: none
    /// 時間: 2013/01/02 上午 09:10:00.
    /// </summary>
    public static class RegistryService
    {
        #region Variables

        // [String]登錄檔的註冊值.
        public const string RegistryKey = @"Software\Quaneno\Q-Writer";

        // [String]訊息提醒註冊值.
        public const string MessageRemindSubKey = "MessageRemind";

        // [String]訊息提醒註冊值的路徑名稱.
        private static readonly string MessageRemindSubKeyRegistryPath = Path.Combine(RegistryKey, MessageRemindSubKey);

        // [String]設定語言的標籤名稱.
        private const string LanguageLabel = "Language";

        // [String]記錄最近使用的檔案標籤(1~9)名稱.
        private const string McuLabel = "mcu";

        // [String]記錄其他功能用到的檔名標籤名稱.
        private const string FilenameLabel = "filename";

        // [String]燒錄OK後是否發出蜂鳴聲.
        private const string BeepwhendoneLabel = "beepwhendone";

        // [String]燒錄Fail後是否發出蜂鳴聲.
        private const string BeepwhenfailLabel = "beepwhenfail";

        // [String]是否提醒下載OTP檔案.
        private const string DownloadmindLabel = "otpdownloadmind";

        // [String]是否提醒燒錄OTP檔案.
        private const string WriteremindLabel = "otpwriteremind";

        // [String]是否開啟FDB螢幕字幕.
        private const string FdbscreenLabel = "fdbscreen";

        // [String]FDB輸出電壓設定.
        private const string FdbvoltageLabel = "fdbvoltage";

        // [String]記錄某天的提醒時間判斷.
        private const string ReminddateLabel = "reminddate";

        // [String]IC版本編號.
        private const string CpversionLabel = "cpversion";

        // [String]記錄目前找開檔案的路徑.
        private const string DirectoryLabel = "directory";

        // [String]NY8 Writer蜂鳴聲開關.
        private const string NY8WriterBuzzerLabel = "ny8writerbuzzer";

        // [String]內建Writer螢幕開關.
        private const string WriterDisplayLabel = "writerdisplay";

        /// <summary>
        /// Shared list that UpdateRecentFiles clears and refills. RecentFiles hands out this same
        /// instance, so a list a caller holds changes on the next refresh.
        /// </summary>
        private static readonly List<string> RecentFileList = new List<string>();
        /// <summary>
        /// These initial values are the defaults LoadSettings keeps when a registry value is
        /// missing. Language is en-US, the NY8 buzzer and writer display are on, the other switches
        /// are off, and the FDB voltage is the enum's zero value.
        /// </summary>
        private static string _language = "en-US";
        private static bool _beepWhenDone = false;
        private static bool _beepWhenFail = false;
        private static bool _otpDownloadRemind = false;
        private static bool _otpWriteRemind = false;
        private static bool _isFdbScreen = false;
        private static FdbVoltageEnum _fdbVoltage;
        /// <summary>
        /// LoadSettings always sets this, using DateTime.MinValue when the value is missing or
        /// unreadable.
        /// </summary>
        private static DateTime _remindDate;
        private static string _cpVersion = string.Empty;
        private static bool _ny8WriterBuzzer = true;
        private static bool _writerDisplay = true;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// [CS]最初執行, 執行讀取相關開關設定檔.<br/>
        /// [EN]Initially executed, perform reading related switch setting file.<br/>
        /// [CN]最初执行, 执行读取相关开关设定档.<br/>
        /// [JP]最初の実行、開く関連スイッチ設定ファイルを読み込み実行します。<br/>
        /// </summary>
        static RegistryService()
        {
            // Runs once, before the first use of any static member; static field initializers,
            // including the MessageRemind path, run before it. An exception thrown here surfaces
            // as a TypeInitializationException on every later use of the class.
            LoadSettings();
        }

        #endregion Constructor

        #region OneTimeProperty

        /// <summary>
        /// [CS]讀取最近開過的檔案, 並自動更新.<br/>
        /// [EN]Read recent opened file, and auto-update.<br/>
        /// [CN]读取最近开过的档案, 并自动更新.<br/>
        /// [JP]最近開かれたファイルを読んで、自動的に更新します。<br/>
        /// </summary>
        public static List<string> RecentFiles
        {
            get
            {
                // Every read goes back to the registry, so any change to the mcu values since the
                // last call is picked up.
                UpdateRecentFiles();

                return RecentFileList;
            }
        }

        /// <summary>
        /// [CS]更新最近開過的檔案(登錄檔最多紀錄10個).<br/>
        /// [EN]Update recent opened file (Registry most record 10 number).<br/>
        /// [CN]更新最近開過的檔案(登錄檔最多記錄10個).<br/>
        /// [JP]最近ファイルのアップデート(レジストリが最も10の数を記録する).<br/>
        /// </summary>
        private static void UpdateRecentFiles()
        {
            if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
            {
                Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
            }

            // All values under the key are read at once, and only names starting with mcu take
            // part.
            Dictionary<string, object> register = Registry.GetValues(RegistryLocation.CurrentUser, RegistryKey);
            RecentFileList.Clear();
            List<int> indexes = new List<int>();
            foreach (var key in register)
            {
                if (key.Key.StartsWith(McuLabel))
                {
                    try
                    {
                        // The text after mcu must parse as an integer. A name such as mcuX throws,
                        // and the empty catch skips it.
                        int index = int.Parse(key.Key.Replace(McuLabel, ""));
                        indexes.Add(index);
                    }
                    catch (Exception)
                    { }
                }
            }

            // Sorting the numeric suffixes orders the list by number, not by name. Values mcu2,
            // mcu0 and mcu10 become indexes 0, 2 and 10, and their paths are listed in that order.
            indexes.Sort();
            foreach (int index in indexes)
            {
                string value = (string)register[McuLabel + index.ToString()];
                // Empty values are skipped and at most ten paths are kept. With twelve usable
                // indexes, the ten smallest suffixes survive.
                if ((RecentFileList.Count < 10) && (value != ""))
                {
                    RecentFileList.Add(value);
                }
            }
        }

        /// <summary>
        /// [CS]新增最近檔案記錄.<br/>
        /// [EN]Add recent file record.<br/>
        /// [CN]新增最近档案记录.<br/>
        /// [JP]最近のファイルの記録を追加.<br/>
        /// </summary>
        /// <param name="value">[CS]檔名(包含路徑).<br/>[EN]File name (including path).<br/>[CN]档名(包含路径).<br/>[JP]ファイル名(パスを含む).</param>
        public static void AddRecentFile(string value)
        {
            // Null or empty paths are ignored without touching the registry.
            if (string.IsNullOrEmpty(value)) { return; }

            // Refreshing first makes the change apply to what is stored now rather than to an
            // older copy.
            UpdateRecentFiles();

            // An existing copy is removed before the size check, so re-adding a path costs no
            // slot. With ten entries that include the path, it is removed, nine remain, and
            // nothing else is dropped.
            if (RecentFileList.Contains(value))
            {
                RecentFileList.Remove(value);
            }
            // With ten entries, the oldest one at index 9 is dropped to make room, so the list
            // stays at ten or fewer.
            if (RecentFileList.Count == 10)
            {
                RecentFileList.RemoveAt(9);
            }

            // A copy can only remain here when the registry held the same path twice. That copy is
            // then moved to the front instead of inserting another one.
            if (RecentFileList.Contains(value))
            {
                int index = RecentFileList.IndexOf(value);
                RecentFileList.RemoveAt(index);
                RecentFileList.Insert(0, value);
            }
            else
            {
                RecentFileList.Insert(0, value);
            }

            if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
            {
                Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
            }

            // Slots mcu0 to mcu9 are cleared and rewritten in list order, so after this call mcu0
            // holds the path just added. For example, adding c to a, b stores mcu0=c, mcu1=a,
            // mcu2=b.
            for (int i = 0; i < 10; i++)
            {
                Registry.DeleteValue(RegistryLocation.CurrentUser, RegistryKey, string.Format("{0}{1}", McuLabel, i));
            }
            for (int i = 0; i < RecentFileList.Count; i++)
            {
                Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, string.Format("{0}{1}", McuLabel, i), RecentFileList[i]);
            }
        }

        /// <summary>
        /// [CS]移除最近檔案記錄.<br/>
        /// [EN]Remove recent file record.<br/>
        /// [CN]移除最近档案记录.<br/>
        /// [JP]最近のログの記録を削除します。<br/>
        /// </summary>
        /// <param name="value">[CS]檔名(包含路徑).<br/>[EN]File name (including path).<br/>[CN]档名(包含路径).<br/>[JP]ファイル名(パスを含む).</param>
        public static void RemoveRecentFile(string value)
        {
            if (string.IsNullOrEmpty(value)) { return; }

            UpdateRecentFiles();

            // List.Remove drops only the first match. The rewrite below then renumbers the rest
            // from mcu0 without gaps, so removing a from c, a, b stores mcu0=c, mcu1=b.
            RecentFileList.Remove(value);

            if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
            {
                Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
            }

            for (int i = 0; i < 10; i++)
            {
                Registry.DeleteValue(RegistryLocation.CurrentUser, RegistryKey, string.Format("{0}{1}", McuLabel, i));
            }
            for (int i = 0; i < RecentFileList.Count; i++)
            {
                Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, string.Format("{0}{1}", McuLabel, i), RecentFileList[i]);
            }
        }

        /// <summary>
        /// Stores one file name under the filename value for a later GetNewFileName call. Empty
        /// names are ignored and registry errors are swallowed.
        /// </summary>
        public static void SetNewFileName(string filename)
        {
            if (string.IsNullOrEmpty(filename)) { return; }

            try
            {
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, FilenameLabel, filename);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// [CS]回傳設定的新檔名.<br/>
        /// [EN]Return set new filename.
        /// [CN]回传设定的新档名.<br/>
        /// [JP]設定した新しいファイル名を返します。
        /// </summary>
        public static string GetNewFileName()
        {
            try
            {
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                // The value is deleted right after reading, so each stored name is handed over
                // only once. A value that is not a string yields null through the as cast, and any
                // exception gives an empty string.
                string filename = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, FilenameLabel) as string;
                Registry.DeleteValue(RegistryLocation.CurrentUser, RegistryKey, FilenameLabel);
                return filename;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion OneTimeProperty

        #region PersistProperty

        /// <summary>
        /// [CS]系統語言屬性.
        /// </summary>
        public static string Language
        {
            get { return _language; }
            // Every setter in this region stores the field and then rewrites all settings through
            // PersistSettings, not only the one that changed.
            set
            {
                _language = value;
                PersistSettings();
            }
        }

        public static bool BeepWhenDone
        {
            get { return _beepWhenDone; }
            set
            {
                _beepWhenDone = value;
                PersistSettings();
            }
        }

        public static bool BeepWhenFail
        {
            get { return _beepWhenFail; }
            set
            {
                _beepWhenFail = value;
                PersistSettings();
            }
        }

        public static bool OtpDownloadRemind
        {
            get { return _otpDownloadRemind; }
            set
            {
                _otpDownloadRemind = value;
                PersistSettings();
            }
        }

        public static bool OtpWriteRemind
        {
            get { return _otpWriteRemind; }
            set
            {
                _otpWriteRemind = value;
                PersistSettings();
            }
        }

        public static bool IsFdbScreen
        {
            get { return _isFdbScreen; }
            set
            {
                _isFdbScreen = value;
                PersistSettings();
            }
        }

        public static FdbVoltageEnum FdbVoltage
        {
            get { return _fdbVoltage; }
            set
            {
                _fdbVoltage = value;
                PersistSettings();
            }
        }

        public static DateTime RemindDate
        {
            get { return _remindDate; }
            set {
                _remindDate = value;
                PersistSettings();
            }
        }

        public static string CpVersion
        {
            get { return _cpVersion; }
            // CpVersion is kept in memory only. LoadSettings never reads it, and PersistSettings
            // removes the cpversion registry value instead of writing it.
            set {
                _cpVersion = value;
                PersistSettings();
            }
        }

        public static bool NY8WriterBuzzer
        {
            get { return _ny8WriterBuzzer; }
            set
            {
                _ny8WriterBuzzer = value;
                PersistSettings();
            }
        }

        public static bool WriterDisplay
        {
            get { return _writerDisplay; }
            set
            {
                _writerDisplay = value;
                PersistSettings();
            }
        }

        #endregion PersistProperty

        #region PersistScheme

        private static void LoadSettings()
        {
            // The key is created on first run so the reads below find it. Each setting then keeps
            // its default unless a value is present.
            if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
            {
                Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
            }

            object val;
            // Language
            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, LanguageLabel);
            // An empty stored language also keeps the en-US default.
            if ((val != null) && (!string.IsNullOrEmpty(val.ToString())))
            {
                _language = val.ToString();
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, BeepwhendoneLabel);
            if (val != null)
            {
                // A switch is on only when the stored value is the string "1". A "0", any other
                // text, or a non-string value such as the number 1 reads as off, because
                // string.Equals(object) requires a string.
                _beepWhenDone = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, BeepwhenfailLabel);
            if (val != null)
            {
                _beepWhenFail = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, DownloadmindLabel);
            if (val != null)
            {
                _otpDownloadRemind = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, WriteremindLabel);
            if (val != null)
            {
                _otpWriteRemind = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, FdbscreenLabel);
            if (val != null)
            {
                _isFdbScreen = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, FdbvoltageLabel);
            if (val != null)
            {
                // The stored text is parsed as an FdbVoltageEnum member name, ignoring case. Text
                // that names no member makes Enum.Parse throw, and with no handler here that
                // exception leaves the static constructor.
                _fdbVoltage = (FdbVoltageEnum)Enum.Parse(typeof(FdbVoltageEnum), val.ToString(), true);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, ReminddateLabel);
            if (val != null)
            {
                try
                {
                    // Parsing uses the current culture. Unreadable text, like a missing value,
                    // falls back to DateTime.MinValue.
                    _remindDate = DateTime.Parse(val.ToString());
                }
                catch (Exception)
                {
                    _remindDate = DateTime.MinValue;
                }
            }
            else
            {
                _remindDate = DateTime.MinValue;
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, NY8WriterBuzzerLabel);
            if (val != null)
            {
                _ny8WriterBuzzer = "1".Equals(val);
            }

            val = Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, WriterDisplayLabel);
            if (val != null)
            {
                _writerDisplay = "1".Equals(val);
            }
        }

        /// <summary>
        /// Writes every setting on each call. Switches are stored as "1" or "0" to match
        /// LoadSettings, and the remind date is stored as month/day/four-digit year.
        /// </summary>
        private static void PersistSettings()
        {
            // Language
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, LanguageLabel, _language);
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, BeepwhendoneLabel, _beepWhenDone ? "1" : "0");
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, BeepwhenfailLabel, _beepWhenFail ? "1" : "0");
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, DownloadmindLabel, _otpDownloadRemind ? "1" : "0");
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, WriteremindLabel, _otpWriteRemind ? "1" : "0");
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, FdbscreenLabel, _isFdbScreen ? "1" : "0");
            // LoadSettings parses this text back as an enum member name, so the description must
            // be a member name for the value to reload.
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, FdbvoltageLabel, _fdbVoltage.GetDescription());
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, ReminddateLabel, _remindDate.ToString("MM/dd/yyyy"));
            Registry.DeleteValue(RegistryLocation.CurrentUser, RegistryKey, CpversionLabel);
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, NY8WriterBuzzerLabel, _ny8WriterBuzzer ? "1" : "0");
            Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, WriterDisplayLabel, _writerDisplay ? "1" : "0");
        }

        #endregion PersistScheme

        /// <summary>
        /// [CS]取得被記錄的最後一個開啟檔案的路徑.<br/>
        /// [EN]Retrieve the last opened file.<br/>
        /// [CN]取得被记录的最后一个开启档案的路径.<br/>
        /// [JP]記録された最後のオープンファイルのパスを取得.<br/>
        /// </summary>
        public static string GetLastDirectory()
        {
            try
            {
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                // Returns the stored directory. A non-string value gives null through the as cast,
                // and any exception gives an empty string.
                return Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, DirectoryLabel) as string;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// [CS]設定最後一次關閉程式時的 File 所在路徑.<br/>[EN]Set the previous File path while closed.<br/>[CN]设定最后一个开启档案的路径.<br/>[JP]クローズドサーキットされた前のファイルのパスを設定します。<br/>
        /// </summary>
        /// <param name="directory">[CS]路徑內容.<br/>[EN]Path content.<br/>[CN]路径内容.<br/>[JP]パスの内容.</param>
        public static void SetLastDirectory(string directory)
        {
            // Null or empty paths are ignored, and registry errors are swallowed, so a failed save
            // is silent.
            if ((directory == null) || string.Empty.Equals(directory)) { return; }

            try
            {
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                Registry.SetValue(RegistryLocation.CurrentUser, RegistryKey, DirectoryLabel, directory);
            }
            catch (Exception)
            { }
        }

        public static string GetLanguage()
        {
            try
            {
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                // Reads the registry directly instead of the cached Language property, so it skips
                // the empty-value fallback applied by LoadSettings. Only an exception yields
                // en-US.
                return Registry.GetValue(RegistryLocation.CurrentUser, RegistryKey, LanguageLabel) as string;
            }
            catch (Exception)
            {
                return "en-US";
            }
        }

        /// <summary>
        /// [CS]設定訊息提醒日期.<br/>
        /// [EN]Setting message remind date.<br/>
        /// [CN]设定讯息提醒日期.<br/>
        /// [JP]メッセージのリマインド日を設定.<br/>
        /// </summary>
        /// <param name="code">[CS]訊息類型.<br/>[EN]Message type.<br/>[CN]讯息类型.<br/>[JP]メッセージタイプ.</param>
        public static void SetMessageRemindDate(MessageCode code)
        {
            try
            {
                // Records today's date for one message code, creating the MessageRemind subkey
                // first if it is absent.
                if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, RegistryKey))
                {
                    Registry.CreateKey(RegistryLocation.CurrentUser, RegistryKey);
                }

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryKey, true);
                // Microsoft.Win32 is used directly to open the key writable. A null key, returned
                // when it cannot be opened, ends the call quietly.
                if (key == null) { return; }

                if (!key.GetSubKeyNames().Contains(MessageRemindSubKey))
                {
                    key.CreateSubKey(MessageRemindSubKey);
                }
                // The subkey is reopened by its full path so the value is written there rather
                // than on the parent key.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MessageRemindSubKeyRegistryPath, true);
                if (key == null) { return; }
                string subName = code.ToString();
                // The value name is the MessageCode member name. The date is written with the
                // invariant culture as month/day/four-digit year, so the stored text does not
                // depend on the user's locale.
                string value = DateTime.Now.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo);
                key.SetValue(subName, value);
                key.Close();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// [CS]取得訊息提醒日期.<br/>
        /// [EN]Get message remind date.<br/>
        /// [CN]取得讯息提醒日期.<br/>
        /// [JP]メッセージリマインダーの日付を取得します。<br/>
        /// </summary>
        /// <param name="code">[CS]訊息類型.<br/>[EN]Message type.<br/>[CN]讯息类型.<br/>[JP]メッセージタイプ.</param>
        public static Tuple<bool, DateTime> GetMessageRemindDate(MessageCode code)
        {
            try
            {
                // Item1 tells whether a date was stored for the code; Item2's meaning when Item1
                // is false depends on the case below.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(MessageRemindSubKeyRegistryPath, true);
                // With no MessageRemind subkey, the result is not found, with DateTime.MinValue as
                // the date.
                if (key == null) { return new Tuple<bool, DateTime>(false, DateTime.MinValue); }

                string subName = code.ToString();
                // With the subkey present but no value for this code, the result is not found,
                // with the current time as the date. Callers must therefore test Item1 before
                // using Item2.
                if (!key.GetValueNames().Contains(subName)) { return new Tuple<bool, DateTime>(false, DateTime.Now); }

                // Parsing uses the current culture. A value that fails to parse lands in the catch
                // and returns not found with DateTime.MinValue.
                DateTime date = DateTime.Parse(key.GetValue(subName).ToString());
                return new Tuple<bool, DateTime>(true, date);
            }
            catch (Exception)
            {
                return new Tuple<bool, DateTime>(false, DateTime.MinValue);
            }
        }
    }
}
