/*
 * Extends the NY9T reader for the NY9TS02A chip. It runs all NY9T processing first, then adds a
 * DifferenceCount computed from WordEvData and a fixed UsedRom, and uses its own view and option
 * register. Failures during option analysis are reduced to two kinds.
 */
using System;
using System.IO;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NYTransferToolsの特別なデータからNY9TS02Aに固有の情報を取得するObject
    /// </summary>
    internal class NY9TS02ABinFileReader : NY9TBinFileReader
    {
        /// <summary>
        /// One FormatException instance is created per reader and thrown for every failure that
        /// carries no BinFileErrorCode.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException(
            "not a Quaneno NY9TS02A bin file format.");
        #region オーバーライドメソッド
        // オーバーライドメソッド

        protected override void AnalysisAllOption()
        {
            // A FaultException is rethrown as a new one with the same Code, and any other
            // exception becomes the shared FormatException.
            try
            {
                base.AnalysisAllOption();
            }
            catch (FaultException<BinFileErrorCode> ex)
            {
                //既にコードが作られているものはそのまま投げる
                throw new FaultException<BinFileErrorCode>(ex.Code);
            }
            catch
            {
                //　メッセージ内容不要のため，共通の無効ファイル例外を投げる
                throw ErrorMessageException;
            }
        }
        #endregion

        #region メソッドの実装
        // Protectedメソッドの実装

        #region プロパティの取得
        /// <summary>
        /// chip特有の処理に必要な補完
        /// 今回は9TS02Aのプロパティを取得
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // The base runs first, so NY9T rejections and option edits happen before the NY9TS02A
            // additions.
            base.SpecialOptionSetting();
            // Keeps bits 0–4, inverts bit 5 and drops the rest, then doubles the result: 0x05
            // gives 0x25, and doubled 74, while 0x25 gives 0x05, and doubled 10; the largest
            // result is 0x3F times 2, 126, which fits in a byte.
            var overLevel =
                (byte) ((((WordEvData[510] & 0x1F) | (~WordEvData[510] & 0x20)) & 0xFF) * 0x02);

            //=================================
            //NS14002の差分処理追加は下記を追加
            BaseViewBinFile.Option.Add(OptionItem.DifferenceCount, new Option<byte>(overLevel, overLevel,
                BinFileInfo.ChipSeries,
                OptionItem.DifferenceCount));
            // UsedRom is always 2 for this chip.
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, 2L, 2L);
            //=================================
        }

        #endregion

        /// <summary>
        /// コンストラクタの初期化
        /// </summary>
        /// <param name="stream">binファイル情報を保有するストリーム</param>
        /// <param name="releaseStream">ストリーム解放するか</param>
        public NY9TS02ABinFileReader(string fileName) : base(fileName)
        {
        }

        public NY9TS02ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// BinFileのプロパティを取得
        /// </summary>
        protected override IBinFile GetBinFile => new NY9TS02AViewBinFile(this);

        /// <summary>
        /// チップごとのオプションレジスタを取得
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY9TS02A_OptionRegister();
        #endregion
    }
}
