/*
 * Reads NY9UA bin files on top of MicronsWordBinFileReader. It converts only the config block and
 * the NYASM options into an NY9UAViewBinFile, reaching the view through GetObject on BinFile and
 * skipping the conversion when that returns null. The QSPEECH and QCODE hooks do nothing.
 * SpecialOptionSetting stores the NYASM options and adds a fixed V30 Voltage, and Frequency is a
 * fixed 7812.5. The option and pin registers come from the NY9UA map types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NYTransferToolsの特別な値が設定さたファイルから情報を取得するObject
    /// </summary>
    internal class NY9UABinFileReader : MicronsWordBinFileReader
    {
        #region メソッドの実装
        // Protectedメソッドの実装
        #region 仮想メソッドの実装
        /// <summary>
        /// 周波数を取得します
        /// </summary>
        protected override double Frequency
        {
            //microns時代では予めチップごとに設定されていたが、
            //microns統合後は新配置設定を参照して周波数を算出する必要があるが、
            //現状、NY9Uでは標記に表示する情報としてしか使用されていないため、
            //仮の値に修正
            //AD-Dataのパワーオン周波数として参照されることはない
            get => 7812.5;
        }

        /// <summary>
        /// NYASMのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            ((MicronsViewBinFile)GetObject<NY9UAViewBinFile>(BinFile))?.Convert(new QuanenoRiffNY9UABinFileInfo(BinaryReader, infoChunk));
        }
        #endregion

        /// <summary>
        ///     Configブロックのデータを変換、セットを行います。
        /// </summary>
        /// <param name="binaryReader"> binファイルのBinaryReader </param>
        /// <param name="infoChunk"> 他の情報がセットされているInfoChunk </param>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The config-block info is built from the reader property, the info chunk and the mask
            // ROM body Id for the chip, then handed to the NY9UA view.
            GetObject<NY9UAViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY9UAConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        //BinFileには格納されていないが、*.casファイルを利用したチェック工程が存在するため形だけ対応
        /// <summary>
        ///    QSPEECHのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">binファイルのBinaryReader</param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        /// <summary>
        ///   QCODEのオプションを変換、セットを行います。
        /// </summary>
        /// <param name="reader">  binファイルのBinaryReader </param>
        /// <param name="infoChunk">他の情報がセットされているInfoChunk</param>
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            //使われていないRiff命令
        }

        #region プロパティの取得
        /// <summary>
        /// BinFileのプロパティを取得
        /// </summary>
        protected override IBinFile GetBinFile => new NY9UAViewBinFile(this);
        #endregion
        #endregion

        #region コンストラクタの実装
        // コンストラクタの実装
        /// <summary>
        /// NY9UABinFileReaderの初期化を行う
        /// </summary>
        /// <param name="stream">binファイル情報を保有するストリーム</param>
        /// <param name="releaseStream">ストリーム解放するか</param>
        internal NY9UABinFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// releaseStream is passed unchanged to the base constructor; the file-name overload takes
        /// the base's file-name path instead.
        /// </summary>
        internal NY9UABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }
        #endregion

        #region その他のメソッド
        // その他のメソッド
        /// <summary>
        /// チップ別の処理に使用するメソッドの補完 
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            //NYASMオプション格納
            NYASMOptionSetting();

            //NY9UA特有の処理追加
            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30, 0);
        }

        /// <summary>
        /// プロパティを取得
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY9UA_OptionRegister();

        /// <summary>
        /// pinのプロパティを取得
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister =>
            new Map.Map_NY9UA_PinsOptionRegister();

        #endregion
    }
}
