/*
 * Reads older-format NY9UA files through MicronsPastBinFileReader, producing the same NY9UA view
 * and option registers as the current reader.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NYTransferの配置設定からBINファイルのビュー情報を抽出して、
    /// ビューにてデータを変換するための機能を提供するObject
    /// </summary>
    sealed class NY9UAPastBinFileReader : MicronsPastBinFileReader
    {
        protected override double Frequency => 7812.5;
        /// <summary>
        /// Opens the file with File.OpenRead and passes that stream to the stream constructor.
        /// </summary>
        internal NY9UAPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {
        }

        internal NY9UAPastBinFileReader(Stream inStream) : base(inStream, null)
        {
        }

        protected override void SpecialOptionSetting()
        {
            // NYASMOptionSetting is called with false; QCODE settings are ignored.
            NYASMOptionSetting(false);
            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30, 0);
            // The frequency is also stored with a second value ten times larger and truncated:
            // 7812.5 gives 78125.
            BaseViewBinFile.Option.Add(OptionItem.Frequency, Frequency, (long)(Frequency * 10));
        }
        protected override void QCodeOptionSetting()
        {
               //使われていないRiff命令
        }

        protected override IBinFile GetIBinFile => new NY9UAViewBinFile(this);
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY9UA_OptionRegister(); protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY9UA_PinsOptionRegister();
    }
}
