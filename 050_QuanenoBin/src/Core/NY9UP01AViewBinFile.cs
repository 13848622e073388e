/*
 * Three view bin file classes for related chips share one pattern: each serves a single OTP id and
 * a single EV id. Each fills its EV word buffer from the raw EV data on the first request. OTP
 * requests run a modifier from GetOtpModify and return its buffer. The NY9UP01A and NY9UP02A
 * classes check ROM size only after the modifier runs. EV requests return a new WordBuffer built
 * from the stored one, with no modify step. NY9UP02A also holds QRemote settings and IR protocol
 * sections. NY9UP08A reuses NY9UP01A but checks the size both before and after modification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;


namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY9UP08A and NY9US01A derive from this class, and its Convert is virtual so they can
    /// override it.
    /// </summary>
    internal class NY9UP01AViewBinFile : OTPMicronsViewBinFile
    {
        #region Constructor		
	    public NY9UP01AViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            // The chip id is looked up through OtpManager for the chip named in the file info, and
            // the chip series is passed as well.
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }
        #endregion

        #region Overrides of OtpBinFile

        public override bool IsSupportOtp
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupportRollingCode
        {
            get
            {
                // With no OTP buffer, rolling code is reported unsupported instead of reading from
                // null.
                if (OtpBuffer==null)
                {
                    return false;
                }

                // Bytes 28 to 31 form one 32-bit value in BitConverter's platform byte order. Only
                // an exact match with 0x3ff03ff counts as support.
                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x3ff03ff;
            }
        }
        #endregion

        #region Implementation of IEvBinFile

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Any EV id other than NY9UBP01A_EV02_0001 is rejected as a chip, EV board or FDB
            // mismatch.
            if(id!=EvId.NY9UBP01A_EV02_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            // The EV buffer is built from the raw EV data on the first request, and later calls
            // reuse it.
            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }
            
            // The result wraps a new WordBuffer built from the stored one, and no modifier runs on
            // EV data here.
            return new BinBufferResult(new WordBuffer(EvBuffer));
        }

        /// <summary>
        /// 有需要的子類別，請複寫此方法
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only NY9UBP01A_VO01_0001 is served. The error for any other id carries its
            // description, or an empty string when there is none.
            if (id != OtpId.NY9UBP01A_VO01_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>
                {
                    {"OTP_ID", id.GetDescription()??""},
                });
            }

            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }

            // Execute runs first so that the size check below and the returned data both use the
            // buffer after modification.
            var buffer = GetOtpModify(id, revision, config);
            buffer.Execute();

            // A modified buffer longer than the revision's ROM size fails with
            // BUFFER_OVER_ROMSIZE, and one of exactly that size passes.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < buffer.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
            return new BinBufferResult(buffer.OtpBuffer);
        }
        #endregion

        #region Overrides of OtpBinFile
        /// <summary>
        /// Sets the ev buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            // The OTP buffer is wrapped with 16 as its second argument. Any tail short of a
            // multiple of 16 is filled below.
            OtpBuffer = new NY9UBOtpBuffer(buffer, 16, 0, null);
           
            if (buffer.Length % 16 != 0)
            {
                // For example, length 37 leaves 5 over, so offset is 11 and indices 37 to 47 are
                // written. Parity is taken from the absolute index: even gets 0xFF and odd gets
                // 0x03.
                var offset = 16 - buffer.Length % 16;
                for (var i = buffer.Length; i < buffer.Length + offset; i++)
                {
                    OtpBuffer[i] = (byte)(i % 2 == 0 ? 0xFF : 0x03);
                }
            }
        }


        public override long GetOtpBufferSize
        {
            get
            {
                var lastBinBufferResult = GetRawData(RawDataType.Ev);
                if (lastBinBufferResult.Ok)
                {
                    // The raw EV length is rounded up to a multiple of 16, so 37 gives 48 and 32
                    // stays 32. A failed raw read gives 0.
                    return lastBinBufferResult.Buffer.Length + ((lastBinBufferResult.Buffer.Length % 16) == 0 ? 0 : 16 - (lastBinBufferResult.Buffer.Length % 16)); 
                }
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Any exception from the abstract-type conversion is swallowed and reported as false.
        /// </summary>
        internal virtual bool Convert(QuanenoRiffNY9UBConfigBlockInfo configBlockInfo)
        {
            try
            {
                return Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo);
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// OTP and EV handling here follows NY9UP01A for the P02A ids. The class adds QRemote settings
    /// and a list of IR protocol sections that GetSections filters by type.
    /// </summary>
    internal class NY9UP02AViewBinFile : OTPMicronsViewBinFile
    {
        #region Constructor		
	    public NY9UP02AViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }
        #endregion

        #region Properties
        /// <summary>
        /// This starts as an empty settings object and is replaced as a whole by Convert.
        /// </summary>
        public QRemoteBinFileInfo QRemoteBinFileInfo { get; private set; } = new QRemoteBinFileInfo();

        public List<IRProtocolSection> IRProtocolSections { get; } = new List<IRProtocolSection>();

        /// <summary>
        /// Returns a new list of the sections that are of type T, so later changes to
        /// IRProtocolSections do not alter an earlier result.
        /// </summary>
        public override IEnumerable<T> GetSections<T>()
        {
            return IRProtocolSections.OfType<T>().ToList();
        }

        #endregion

        #region Overrides of OtpBinFile

        public override bool IsSupportOtp
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupportRollingCode
        {
            get
            {
                if (OtpBuffer==null)
                {
                    return false;
                }

                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x3ff03ff;
            }
        }
        #endregion

        #region Implementation of INY9US02AViewBinFile
        /// <summary>
        /// Converts the specified q remote bin file info.
        /// </summary>
        /// <param name="qRemoteBinFileInfo">The q remote bin file info.</param>
        /// <returns><c>true</c> if the conversion succeeded, <c>false</c> otherwise.</returns>
        internal bool Convert(QuanenoRiffQRemoteBinFileInfo qRemoteBinFileInfo)
        {
            try
            {
                // The QRemote tool id is added only once, so repeated conversions leave no
                // duplicates.
                if (!ApplicationIds.Contains(ToolId.QRemote))
                {
                    ApplicationIds.Add(ToolId.QRemote);
                }

                // Only the reference is taken from the converted info. A null argument throws here
                // and the method returns false.
                QRemoteBinFileInfo = qRemoteBinFileInfo.QRemoteBinFileInfo;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Only NY9UBP02A_EV02_0001 is accepted.
            if (id != EvId.NY9UBP02A_EV02_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }

            // A new WordBuffer built from the stored EV buffer is returned unmodified.
            return new BinBufferResult(new WordBuffer(EvBuffer));
        }




        /// <summary>
        /// 有需要的子類別，請複寫此方法
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only NY9UBP02A_VO01_0001 is served, and other ids get OTP_NOT_SUPPORT with their
            // description.
            if (id != OtpId.NY9UBP02A_VO01_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>
                {
                    {"OTP_ID", id.GetDescription()??""},
                });
            }

            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }

            var buffer = GetOtpModify(id, revision, config);
            buffer.Execute();

            // The ROM size is checked on the buffer after Execute, as in NY9UP01A.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < buffer.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
            return new BinBufferResult(buffer.OtpBuffer);

        }
        #endregion

        #region Overrides of OtpBinFile
        /// <summary>
        /// Sets the ev buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NY9UBOtpBuffer(buffer, 16, 0, null);
            // A tail short of a multiple of 16 is padded from the old length upward: even indices
            // get 0xFF and odd ones get 0x03.
            if (buffer.Length % 16 != 0)
            {
                var offset = 16 - buffer.Length % 16;
                for (var i = buffer.Length; i < buffer.Length + offset; i++)
                {
                    OtpBuffer[i] = (byte)(i % 2 == 0 ? 0xFF : 0x03);
                }
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var lastBinBufferResult = GetRawData(RawDataType.Ev);
                if (lastBinBufferResult.Ok)
                {
                    // The raw EV length is rounded up to a multiple of 16, and 0 is returned when
                    // the raw read fails.
                    return lastBinBufferResult.Buffer.Length + ((lastBinBufferResult.Buffer.Length % 16) == 0 ? 0 : 16 - (lastBinBufferResult.Buffer.Length % 16));
                }

                return 0;
            }
        }
        #endregion
    }

    /// <summary>
    /// This class inherits NY9UP01A's EV handling, padding and rolling-code test, but serves only
    /// the P08A OTP id.
    /// </summary>
    internal class NY9UP08AViewBinFile : NY9UP01AViewBinFile
    {
        public NY9UP08AViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Any id other than NY9UBP08A_VO01_0001 fails with OTP_NOT_SUPPORT.
            if (id != OtpId.NY9UBP08A_VO01_0001)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>
                {
                    {"OTP_ID", id.GetDescription()??""},
                });
            }

            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }
            // The size is checked on the unmodified buffer here and again after Execute.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }

            // The second check catches growth from the modifier, which the first check on the
            // stored buffer cannot see.
            var buffer = GetOtpModify(id, revision, config);
            buffer.Execute();
            if (OtpManager.GetBody(id, revision).RomSizeInByte < buffer.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
            return new BinBufferResult(buffer.OtpBuffer);
        }

        /// <summary>
        /// This wraps base Convert, which already turns exceptions into false, in a second try.
        /// </summary>
        internal override bool Convert(QuanenoRiffNY9UBConfigBlockInfo configBlockInfo)
        {
            try
            {
                return base.Convert(configBlockInfo);
            }
            catch
            {
                return false;
            }
        }
    }
}
