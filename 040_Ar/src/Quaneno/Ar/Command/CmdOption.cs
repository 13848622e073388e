/*
 * Describes one command-line option: its short and long names, its help text, the kind of argument
 * it expects, and the command run when it appears. Each ArgType value carries a Description
 * attribute holding the placeholder text for that argument kind.
 */
using System.ComponentModel;
using Quaneno.CommandLine;
using Quaneno.Util;

namespace Quaneno.Ar.Command {
    
    enum ArgType {
        [Description("")]
        NoArg,                      // -- 無引數
        [Description("FILE")]
        File,                       // -- 檔案名稱
        [Description("PATH")]
        Path,                       // -- 路徑
        [Description("SYM=VALUE")]
        Definition,                 // -- 巨集或系統替代變數
        [Description("CLIENT")]
        Client,                     // -- 客戶端(宿主)工具
        [Description("HOST")]
        HostTool,                   // -- 服務端(發展)工具
        [Description("ICBODY")]
        Icbody,                     // -- 客戶端(宿主)格式檔案
        [Description("NUMBER")]
        Num                         // -- 數字
    }

    class CmdOption : ICmdOption {
        /// <summary>
        /// Left unset, this is NoArg, the enum's zero value.
        /// </summary>
        public ArgType ArgType;
        public string LongName { get; set; }

        public char ShortName { get; set; }

        public string Description { get; set; }

        public string ArgTypeDescription
        {
            get { return ArgType.GetDescription(); }
        }

        public IClCommand Cmd { get; set; }

        public bool HasShortName
        {
            // A short name of '-' means the option has none, and the constructor starts every
            // option that way.
            get { return ShortName != '-'; }
        }

        public CmdOption() { ShortName = '-'; }
    }

}
