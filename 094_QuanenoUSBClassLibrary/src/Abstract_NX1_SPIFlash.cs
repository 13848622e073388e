/*
 * Abstract base for the NX1 SPI flash download handlers: subclasses implement Download and
 * BinCompare, and this class holds the target device and builds result objects for them. The
 * constants are byte offsets of header fields inside the boot region. Failure and cancel results
 * reset the ev chip before they are returned, so a subclass can return one straight away.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Util;

using System;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    abstract class Abstract_NX1_SPIFlash : IDownload_SPIFlash
    {
        #region 定数

        protected const int XIP_PADDING = 0x1000;

        /// <summary>
        /// Every header offset below sits inside this boot region; the data start field at 0x3fc
        /// spans four bytes and ends exactly at 0x400.
        /// </summary>
        protected const int SPI_FLASH_BOOT_SIZE = 0x400;

        protected const int SPI_FLASH_ID_ADDRESS = 0x3e4;
        /// <summary>
        /// Start and length fields for each block are four bytes apart, with the length field at
        /// the lower address.
        /// </summary>
        protected const int SPI_FLASH_XIP_START_ADDRESS = 0x3f4;
        protected const int SPI_FLASH_XIP_LENGTH_ADDRESS = 0x3f0;
        protected const int SPI_FLASH_XIP_FEATURE_ADDRESS = 0x3dc;
        /// <summary>
        /// The XIP checksum field begins at the same offset as SPI_FLASH_BOOT_CODE_END_ADDRESS, so
        /// the checksum fields lie just after the boot code.
        /// </summary>
        protected const int SPI_FLASH_XIP_PROGRAM_CHECKSUM_ADDRESS = 0x3cd;
        protected const int SPI_FLASH_DATA_START_ADDRESS = 0x3fc;
        protected const int SPI_FLASH_DATA_LENGTH_ADDRESS = 0x3f8;
        protected const int SPI_FLASH_DATA_FEATURE_ADDRESS = 0x3df;
        protected const int SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS = 0x3d0;
        protected const int SPI_FLASH_PROGRAM_START_ADDRESS = 0x3ec;
        protected const int SPI_FLASH_PROGRAM_LENGTH_ADDRESS = 0x3e8;
        /// <summary>
        /// 最大ROMサイズ(Max値：短縮有のときのみ使用)
        /// </summary>
        protected const int SPI_FLASH_MAX_ROM_SIZE_ADDRESS = 0x3e2;
        protected const int SPI_FLASH_PROJECT_PASSWORD_ADDRESS = 0x3d3;

        /// <summary>
        /// オプションフラグアドレス
        /// </summary>
        protected const int SPI_FLASH_OPTION_FLAG_ADDRESS = 0x3db;

        /// <summary>
        /// 代替コピー抑止フラグマスク
        /// </summary>
        protected const byte SPI_FLASH_ANTI_COPY_FLAG_MASK = 0b_00000001;

        /// <summary>
        /// 機能別有効フラグマスク(0000 0001)
        /// </summary>
        protected const byte SPI_FLASH_FUNCTION_MASK = 0b_00000001;

        /// <summary>
        /// オプション(拡張)フラグマスク(0001 1111)
        /// </summary>
        protected const byte SPI_FLASH_OPTION_FLAG_MASK = 0b_00011111;

        /// <summary>
        /// フラグ情報を除外したブートコード領域
        /// </summary>
        protected const int SPI_FLASH_BOOT_CODE_END_ADDRESS = 0x3cd;

        /// <summary>
        /// SPI FLASH Programの開始パディングが
        /// XIP_PADDING → VIRTUAL_XIP_PADDING に変更されたRevision
        /// Boot.exe 2.4
        /// </summary>
        protected const ChipRevision SPI_FLASH_PROGRAM_START_ADDRESS_PADDING_REVISION = ChipRevision.NX500L_A2;

        #endregion 定数

        /// <summary>
        /// Builds the downloaded or uploaded image on the device and returns the outcome; read data
        /// comes back through uploadSpiFlash.
        /// </summary>
        public abstract IDeviceResult Download(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, int commandId, ISPIFlash downloadSpiFlash, VoltageType voltageType,
            out ISPIFlash uploadSpiFlash, IProgressHandler handle, CancellationToken cancellationToken);


        /// <summary>
        /// 転送中のバッファを比較する
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="ev"></param>
        /// <param name="bin"></param>
        public abstract MessageCode BinCompare(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, int commandId);

        /// <summary>
        /// デバイス
        /// </summary>
        public IUpdateSPIFlash Device { get; }

        /// <summary>
        /// ここに書かないとNX2だとNX1の値を参照しちゃう
        /// </summary>
        internal int NX1_PROGRAM_MAX_SIZE { get; } = OtpManager.GetBody(OtpId.NX1A_FLASH_1M_A).RomSizeInByte;

        internal Abstract_NX1_SPIFlash(IUpdateSPIFlash device)
        {
            this.Device = device;
        }

        #region ユーティリティ

        /// <summary>
        /// 差し替え処理
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        internal IDeviceResult CreateDeviceResult(MessageCode code, object[] args = null, bool success = false)
        {
            // success defaults to false, so any call that does not pass true sends a special reset
            // before the result is built.
            if (!success)
            {
                // NG時はevチップにSpecial Resetを送る
                Device.Command.SpecialResetEvChip();
            }

            return new DeviceResult(code, Device.DeviceName, success, args);
        }

        /// <summary>
        /// 差し替え処理
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal IDeviceResult CreateDeviceResult(BinBufferResult result, string evHardwareName)
        {
            // This overload resets whatever the result is, so it is meant for reporting bin buffer
            // problems.
            Device.Command.SpecialResetEvChip();

            return BinFileFactory.CreateDeviceResult(result, Device.DeviceName, evHardwareName);
        }

        #endregion ユーティリティ

        #region 共通メソッド

        /// <summary>
        /// キャンセルされているか
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected IDeviceResult Cancel(CancellationToken cancellationToken)
        {
            // Returns null when there is no cancel request, so callers go on only while the
            // returned value is null and otherwise return it.
            if (cancellationToken.IsCancellationRequested)
            {
                Device.Command.ResetEvChip();
                Device.Command.SpecialResetEvChip();

                // The plain reset comes first, then the special reset; CreateDeviceResult, with
                // success left false, sends one more special reset.
                return CreateDeviceResult(MessageCode.CANCEL);
            }

            return null;
        }

        #endregion 共通メソッド

        /// <summary>
        /// ブートアドレスを含む、XIP_Dataブロック情報
        /// </summary>
        internal class SPIFlashBlockInfo
        {
            internal uint Start { get; set; }
            internal uint Length { get; set; }
            /// <summary>
            /// A block counts as present only when both values are nonzero; Start 0x400 with Length
            /// 0 gives false.
            /// </summary>
            internal bool HasBlock
            {
                get { return Start != 0 && Length != 0; }
            }
            /// <summary>
            /// Set by callers and not checked against anything in this class.
            /// </summary>
            internal uint Checksum { get; set; }
            internal uint ProgramChecksum { get; set; }
        }

        /// <summary>
        /// ブロックタイプ
        /// </summary>
        [Flags]
        internal enum SPIFlashBlockType
        {
            /// <summary>
            /// Each member is a separate bit, so values can be combined; Program | Data gives 0x5.
            /// </summary>
            Program = 0x00000004,
            XIP = 0x00000002,
            Data = 0x00000001
        }
    }
}
