/*
 * Holds the settings of one project as public mutable fields, plus run-time values such as the
 * build thread, the running flag and the status text. The constructor creates empty collections
 * and turns on ELF, binary, map and list output, debug info, the list check and the program
 * checksum, with the code checksum left off. FPGA output starts on only when FPGA debug mode is
 * enabled and a BlockLocker check also succeeds.
 */
using System.Collections.Generic;
using System.Threading;
using Quaneno.Core;
using Quaneno.Security;

namespace Quaneno.Assembly.UI.Model
{
    /// <summary>
    /// プロジェクトファイルを表現するｸﾗｽ
    /// </summary>
    class ProjectModel
    {
        public ProjectModel()
        {
            IcBody = MaskRomId.UNKNOWN;
            // The collections are readonly fields: callers can fill or clear them but never
            // replace them, so references handed out stay valid.
            SourceList = new List<string>();
            IncDir = new List<string>();
            DisableWarning = new List<int>();
            ExternDefinition = new Dictionary<string, int>();
            LicenseFile = new List<string>();

            ElfFile = true;
            BinFile = true;
            MapFile = true;
            ListFile = true;
            DebugInfo = true;
            CheckList = true;
            ProgramChecksum = true;
            CodeChecksum = false;

            FpgaFile = false;
            // The && short-circuits, so the lock check runs only when FPGA debug mode is on, and
            // it runs with no message handler.
            if (DebugMode.Instance.IsEnableFpga() && new BlockLocker().Check(null))
            {
                FpgaFile = true;
            }
        }

        /// <summary>警告を表示しない</summary>
        public readonly List<int> DisableWarning;
        /// <summary>include dir</summary>
        public readonly List<string> IncDir;
        /// <summary>ソースファイル</summary>
        public readonly List<string> SourceList;
        /// <summary>定義済みﾏｸﾛ名(1:code,2:data)</summary>
        public readonly Dictionary<string, int> ExternDefinition;
        /// <summary>ライセンス</summary>
        public readonly List<string> LicenseFile;

        /// <summary>バイナリファイルを出力するか</summary>
        public bool BinFile;
        /// <summary>ビルド用スレッド</summary>
        public Thread BuildThread;
        /// <summary>バイパスさせるか</summary>
        public bool Bypass;
        public string CbFileName;
        /// <summary>Cの定義済みﾏｸﾛを格納するか</summary>
        public bool CbPredefine;
        /// <summary>
        /// Set to true by the constructor, like the output flags around it.
        /// </summary>
        public bool CheckList;
        public string Client;
        /// <summary>コードチェックサムを計算を行うか</summary>
        public bool CodeChecksum;
        /// <summary>デバックファイルを生成するか</summary>
        public bool DebugInfo;
        /// <summary>デバックフォーマット</summary>
        public int DebugInfoFormat = 1;
        /// <summary>ELFファイルを出力するか</summary>
        public bool ElfFile;
        /// <summary>実行中ﾌﾗｸﾞ</summary>
        public bool Executing;
        /// <summary>ﾌｧｲﾙ名を強制的に変えるか</summary>
        public bool ForceFileName;
        /// <summary>FPGAﾌｧｲﾙを出力するか</summary>
        public bool FpgaFile;
        /// <summary>Model:ICﾎﾞﾃﾞｨ情報</summary>
        public MaskRomId IcBody;
        public string LinkScriptFile;
        /// <summary>リストファイルを出力するか</summary>
        public bool ListFile;
        /// <summary>マップファイルを出力するか</summary>
        public bool MapFile;
        public bool NoCfgBlk;
        /// <summary>ｺﾏﾝﾄﾞを呼び出した時の引数</summary>
        public string OrigCommandArg;
        /// <summary>出力ﾌｧｲﾙ格納DIR</summary>
        public string OutputDir;
        /// <summary>Model:出力ﾌｧｲﾙ名</summary>
        public string OutputFilename;
        public bool PackageTestMode;
        /// <summary>プログラムチェックサムを計算を行うか</summary>
        public bool ProgramChecksum;
        public bool IxbeZo_OptimizeMPG;
        public string StatusText;
        /// <summary>ツール名</summary>
        public string ToolName;
        /// <summary>リザーブメモリのロック有効無効</summary>
        public bool UnlockRsvMem;
        /// <summary>GUI language.</summary>
        public string GuiLanguage;
    }
}
