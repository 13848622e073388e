/*
 * Abstract wrapper around an IBinFile plus its path: the BinFile region forwards each IBinFile
 * member to the wrapped object, while the processed-property region adds display text and
 * capability flags with virtual defaults for subclasses to override. Several members look inside a
 * SPI flash pack by reading the SpiFlash raw data as a nested bin file through BinFileManager,
 * parsing it again on each access. Others consult OtpManager and ChipInformationService to resolve
 * chip bodies, recommended boards and body groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Web;
using Quaneno.Bin.Utils;

using Quaneno.Util;

namespace Quaneno.QWriter.Core;

public abstract class absBinFile : IBinFile
{
    public abstract String RecommendedFDB { get; }

    public abstract String RecommendedOTP { get; }

    public abstract String BaseRecommendedOTP { get; }

    public abstract Boolean HasRecommendedIC { get; }

    public abstract OtpId UnknownDefaultOtpId { get; }

    public abstract Boolean SupportTrimSetting { get; }

    public IBinFile BinFile { get; }

    public String FilePath { get; }

    protected absBinFile ( IBinFile binFile , String filePath )
    {
        BinFile = binFile;
        FilePath = filePath;
    }

    #region BinFile

    /// <summary>
    /// Each member in this region forwards straight to the wrapped BinFile, so results reflect that
    /// object at call time.
    /// </summary>
    public String FileId => BinFile.FileId;

    public String Checksum => BinFile.Checksum;

    public Boolean IsSupportOtp => BinFile.IsSupportOtp;

    public String Client => BinFile.Client;

    public Boolean IsLimitWriteTime => BinFile.IsLimitWriteTime;

    public Boolean IsLicense => BinFile.IsLicense;

    public LicenseInformation LicenseInformation => BinFile.LicenseInformation;

    public Boolean IsDebugFile => BinFile.IsDebugFile;

    public String ApplicationName => BinFile.ApplicationName;

    public ProductVersion ApplicationVersion => BinFile.ApplicationVersion;

    public Int64 FileSize => BinFile.FileSize;

    public String FileName => BinFile.FileName;

    public Boolean IsSupportRollingCode => BinFile.IsSupportRollingCode;

    public Chip Chip => BinFile.Chip;

    public LimitInformation LimitInformation => BinFile.LimitInformation;

    public Option<T> GetOption<T> ( OptionItem optionItem ) { return BinFile.GetOption<T> ( optionItem ); }

    public Option<T> GetOption<T> ( OptionItem optionItem , OtpId id ) { return BinFile.GetOption<T> ( optionItem , id ); }


    public Boolean TryGetOption<T> ( OptionItem optionItem , out Option<T> value ) { return BinFile.TryGetOption ( optionItem , out value ); }


    public Boolean TryGetOption<T> ( OptionItem optionItem , OtpId id , out Option<T> value ) { return BinFile.TryGetOption ( optionItem , id , out value ); }


    public IEnumerable<T> GetPins<T> ( ) { return BinFile.GetPins<T> ( ); }

    public IEnumerable<T> GetSections<T> ( ) { return BinFile.GetSections<T> ( ); }


    public Dictionary<SentencesModeType , Dictionary<StepTableType , List<T>>> GetSentences<T> ( ) { return BinFile.GetSentences<T> ( ); }


    public BinBufferResult GetRawData ( RawDataType rawDataType ) { return BinFile.GetRawData ( rawDataType ); }

    /// <summary>
    /// Virtual so subclasses can change how OTP buffers are built; the other forwarders in this
    /// region cannot be overridden.
    /// </summary>
    public virtual BinBufferResult GetOtpBuffer ( OtpId id , ChipRevision revision , IConfigData config ) { return BinFile.GetOtpBuffer ( id , revision , config ); }

    public virtual BinBufferResult GetOtpBuffer ( OtpId id , IConfigData config ) { return BinFile.GetOtpBuffer ( id , config ); }


    public BinBufferResult GetEvBuffer ( EvId id , IConfigData config ) { return BinFile.GetEvBuffer ( id , config ); }


    public BinBufferResult GetEvBuffer ( EvId id , ChipRevision revision , IConfigData config ) { return BinFile.GetEvBuffer ( id , revision , config ); }

    #endregion

    #region Processed Property

    /// <summary>
    /// Defaults in this region describe a plain bin with no SPI pack, MCP, multi-OTP or revision
    /// selection; subclasses override what their chip family supports.
    /// </summary>
    public virtual String ChmUseBody => BaseRecommendedOTP;

    protected virtual Boolean SupportSpiFlashPackBin => false;

    public virtual String PrintConfigure => String.Empty;

    public virtual Boolean IsMcp => false;

    /// <summary>
    /// A new empty array on each read, so RecommandIcText's mask-chip search matches nothing unless
    /// a subclass overrides this.
    /// </summary>
    public virtual OtpId[] SupportOtpList => new OtpId[ 0 ];

    public virtual Boolean IsSelectMultiOtp => false;

    public virtual Boolean SelectBodyShowOnceTime => false;

    public virtual Boolean SupportOtpRevisionSelect => false;

    public virtual Dictionary<Otp , String> SupportOtpRevisionList => new Dictionary<Otp , String> ( );

    public virtual Boolean SupportProtectOtp => true;

    public virtual Boolean SupportRollindCodeSetting => BinFile.IsSupportRollingCode;

    public virtual Boolean SupportCustomRollingCode => false;

    public virtual Boolean SupportConfigSetting => false;

    public virtual Boolean SupportEnforceProgram => false;

    public virtual Boolean SupportIrSelectedCode => false;

    public virtual Boolean SupportTrimVdd => true;

    public virtual Boolean SupportRcsFile => false;

    public virtual Boolean SupportBinOptionComare => false;

    public virtual Boolean SupportPwmAntiNoise => false;

    public virtual Boolean IsFlashType => false;

    public virtual Boolean SupportVerifyOnlySetting => false;

    public virtual Boolean SupportFTRamTestSetting => false;

    public virtual Boolean MtpProgramWithoutErase => false;

    public virtual Boolean SupportCpProtect => false;

    public virtual Boolean IsNy8_16bitSeries => false;

    public virtual Boolean SupportFdbShowRemainWritingTimes => false;

    public virtual Tuple<Boolean , String> FreeSampleMessage => new Tuple<Boolean , String> ( false , String.Empty );

    /// <summary>
    /// Builds a new list on every read, so callers may change it without affecting later reads.
    /// </summary>
    public virtual List<VoltageType> TrimVddList
    {
        get
        {
            return new List<VoltageType>
            {
                VoltageType.V_4_8, VoltageType.V_6_9
            };
        }
    }

    /// <summary>
    /// Example: a non-MCP SPI-pack file gives "IC: &lt;Checksum&gt;,  SPI Flash:
    /// &lt;SPIChecksum&gt;"; every other case, including files without OTP support, is the plain
    /// Checksum.
    /// </summary>
    public virtual String CodeChecksumText
    {
        get
        {
            if( IsSupportOtp )
            {
                if( IsSpiFlashPackFile && !IsMcp )
                    return "IC: " + Checksum + ",  SPI Flash: " + SPIChecksum;
                else
                    return Checksum;
            }
            else
                return Checksum;
        }
    }

    public virtual String IcBodyText
    {
        get
        {
            String body;
            // Mask chips are named by MaskPN, others by OtpPN; the description then passes through
            // Helper for display.
            if( Chip.IsMaskChip )
                body = Chip.MaskPN.GetDescription ( );
            else
                body = Chip.OtpPN.GetDescription ( );

            return Helper.GetBodyDisplayName ( body );
        }
    }

    public virtual String RecommendIcText
    {
        get
        {
            if( IsSupportOtp )
            {
                String recommend;
                // MCP SPI-pack files show only the recommended OTP; non-MCP ones append
                // RecommendedSpiFlashText. Files without OTP support show N/A and skip Helper.
                if( IsSpiFlashPackFile )
                {
                    if( IsMcp )
                        recommend = RecommendedOTP;
                    else
                        recommend = "IC: " + RecommendedOTP + ",  " + RecommendedSpiFlashText;
                }
                else
                {
                    recommend = RecommendedOTP;
                }

                return Helper.ChangeDisplayBodyName ( recommend );
            }
            else
                return "N/A";


        }
    }

    /// <summary>
    /// Both names come from the chip family through ChipInformationService with the flag set to
    /// true.
    /// </summary>
    public String BaseRecommendedFDB => ChipInformationService.EV_FDB_HardwareName ( BinFile.Chip.ChipFamily , true );

    public String RecommendedEvBoard => ChipInformationService.EV_Board_HardwareName ( BinFile.Chip.ChipFamily , true );

    /// <summary>
    /// Needs both a subclass enabling SupportSpiFlashPackBin and a SPI pack inside the bin.
    /// </summary>
    public Boolean IsSpiFlashPackFile => SupportSpiFlashPackBin && BinFile is not null && BinFileUtility.HasSPIFlashPackBinFile ( BinFile );

    /// <summary>
    /// Looks the body up from OtpPN on every read.
    /// </summary>
    public Boolean IsMtp => OtpManager.GetBody ( BinFile.Chip.OtpPN ).IsMTP;

    /// <summary>
    /// Reads the CodeChecksum option's value, which is separate from the forwarded Checksum.
    /// </summary>
    public String FileChecksum => GetOption<String> ( OptionItem.CodeChecksum ).Value;

    public Boolean IsEepromPackFile => BinFile is not null && BinFileUtility.HasEEPROMPackBinFile ( BinFile );

    public Boolean DisplayPackScreen => BinFile is not null && BinFileUtility.SupportEEPROMIcBody ( BinFile  );

    /// <summary>
    /// Parses the SpiFlash raw data as a nested bin file and returns that file's checksum; a
    /// non-pack file, a failed buffer or a failed parse gives N/A. The buffer is copied and re-read
    /// on every access.
    /// </summary>
    public String SPIChecksum
    {
        get
        {
            if( IsSpiFlashPackFile )
            {
                var binBufferResult = GetRawData ( RawDataType.SpiFlash );
                if( binBufferResult.Ok )
                {
                    var binFileResult = BinFileManager.Read ( new MemoryStream ( binBufferResult.Buffer.ToArray ( ) ) , true );
                    if( binFileResult.IsReadOk )
                        return binFileResult.BinFile.Checksum;
                }
            }

            return "N/A";
        }
    }

    public String RecommendedSpiFlashText
    {
        get
        {
            // Prefers the recommended OTP of the nested SPI bin; when RecommendedOtp yields the -1
            // value it derives a capacity label from the buffer length instead.
            var binBufferResult = GetRawData ( RawDataType.SpiFlash );
            if( binBufferResult.Ok )
            {
                var binFileResult = BinFileManager.Read ( new MemoryStream ( binBufferResult.Buffer.ToArray ( ) ) , true );
                if( binFileResult.IsReadOk )
                {
                    var spiOtpId = BinFileManager.RecommendedOtp ( binFileResult.BinFile );
                    if( spiOtpId != unchecked ( (OtpId) (-1) ) )
                        return "SPI Flash: " + spiOtpId.GetDescription ( );

                    // Units are bits because the chosen byte bound is multiplied by 8 below.
                    var unitText = new[] {"b", "Kb", "Mb", "Gb", "Tb"};
                    var length = binBufferResult.Buffer.Length;

                    var limitBytes = StringUtils.ParseInteger ( "128m" , 1024 );
                    var list = new List<String>
                    {
                        "512k", "1m", "2m", "4m", "8m", "16m"
                    };

                    // Buffers above the 128m limit, or not below any listed bound, fall through to
                    // N/A.
                    if( length <= limitBytes )
                        foreach ( var size in list )
                        {
                            // The first bound strictly larger than the buffer wins. Example: if
                            // that bound parses to 2097152 bytes, sizeNew is 16777216, divided
                            // twice by 1024 to 16 with unitIndex 2, giving "SPI Flash: 16Mb".
                            var result = StringUtils.ParseInteger ( size , 1024 );
                            if( length < result )
                            {
                                var unitIndex = 0;
                                var sizeNew = result * 8.0;

                                // unitIndex stops at the last entry so the array index stays in
                                // range.
                                while ( sizeNew >= 1024 && unitIndex < unitText.Length - 1 )
                                {
                                    unitIndex++;
                                    sizeNew /= 1024;
                                }

                                return String.Format ( "SPI Flash: {0:0.##}{1}" , sizeNew , unitText [ unitIndex ] );
                            }
                        }
                }
            }

            return "SPI Flash: N/A";
        }
    }

    /// <summary>
    /// Same parse as RecommendedSpiFlashText; a nested bin without a recommendation maps to 0xF005,
    /// while a missing buffer or failed parse returns the -1 value.
    /// </summary>
    public OtpId RecommendedSpiFlash
    {
        get
        {
            var binBufferResult = GetRawData ( RawDataType.SpiFlash );
            if( binBufferResult.Ok )
            {
                var binFileResult = BinFileManager.Read ( new MemoryStream ( binBufferResult.Buffer.ToArray ( ) ) , true );
                if( binFileResult.IsReadOk )
                {
                    var origin = BinFileManager.RecommendedOtp ( binFileResult.BinFile );

                    if( origin == unchecked ( (OtpId) (-1) ) )
                        return unchecked ( (OtpId) 0xF005 );

                    return origin;
                }
            }

            return unchecked ( (OtpId) (-1) );
        }
    }

    /// <summary>
    /// No setter or initializer, so it is false unless a subclass overrides it.
    /// </summary>
    public virtual Boolean DownloadWritingTimesLimit { get; }

    /// <summary>
    /// Only Cpx chips qualify; for them a missing CpPackRawDataSpiBin option counts as true,
    /// otherwise the option's value decides.
    /// </summary>
    public Boolean RawDataSpiFile
    {
        get
        {
            if( Chip.ChipFamily != ChipFamily.Cpx )
                return false;

            return !TryGetOption<Boolean> ( OptionItem.CpPackRawDataSpiBin , out var value ) || value.Value;
        }
    }

    public virtual Boolean UseOtpConfigFile ( Otp otp ) { return true; }

    /// <summary>
    /// The default reports no warning, with an Ok preview result that carries the given EV.
    /// </summary>
    public virtual Tuple<Boolean , FdbPreviewResult> FdbWarningMessage ( Ev ev , DateTime remindDate ) { return new Tuple<Boolean , FdbPreviewResult> ( false , new FdbPreviewResult ( PreviewResultType.Ok , String.Empty , ev , "" ) ); }


    public virtual Tuple<String , Boolean> ShowOtpWarningMessage ( Otp targetOtp ) { return new Tuple<String , Boolean> ( String.Empty , false ); }


    /// <summary>
    /// Maps known buffer errors to message-table text; BinNotMatchChip inserts the OTP description
    /// and passes through Helper, and any other code uses the result's own message description.
    /// </summary>
    public virtual String BufferErrorMessage ( BinBufferResult bufferResult , Otp otp )
    {
        switch ( bufferResult.ErrorCode )
        {
            case BinBufferErrorCode.BinNotMatchChip: return Helper.ChangeDisplayBodyName ( String.Format ( MessageTable.BIN_NOT_MATCH_CHIP , otp.Id.GetDescription ( ) ) );

            case BinBufferErrorCode.RomExceed: return MessageTable.ROM_EXCEED;

            case BinBufferErrorCode.NoBinFile: return MessageTable.NO_BIN_FILE;

            default: return bufferResult.Message.Description;
        }
    }

    /// <summary>
    /// The default asks no LVR question, pairing false with the -1 voltage value.
    /// </summary>
    public virtual Tuple<Boolean , VoltageType> ShowLvrQuestion ( Otp otp ) { return new Tuple<Boolean , VoltageType> ( false , unchecked ( (VoltageType) (-1) ) ); }


    /// <summary>
    /// Non-mask chips return BaseRecommendedOTP directly. For mask chips it takes the recommended
    /// body, keeps same-family bodies with the same ROM size that are also in SupportOtpList, and
    /// joins their descriptions with " / "; no match falls back to BaseRecommendedOTP.
    /// </summary>
    protected virtual String RecommandIcText ( )
    {
        if( !BinFile.Chip.IsMaskChip )
            return BaseRecommendedOTP;

        var body = OtpManager.GetBody ( BinFileManager.RecommendedOtp ( BinFile ) );

        var supportList = OtpManager.GetBodies ( body.Family ).ToList ( );
        var list = new List<String> ( );
        foreach ( var subOtp in supportList )
            if( subOtp.RomSizeInByte == body.RomSizeInByte )
                if( SupportOtpList.Contains ( subOtp.Id ) )
                    list.Add ( subOtp.Id.GetDescription ( ) );

        if( list.Count != 0 )
            return String.Join ( " / " , list );

        return BaseRecommendedOTP;
    }

    public virtual String GetRomSizeText ( ) { return String.Empty; }

    #endregion

    #region Internal

    /// <summary>
    /// Collects the ids of bodies in this chip's family that support chip ID and whose group, per
    /// debugMode, contains binChipId, in the order GetBodies returns them; the list is empty when
    /// none match.
    /// </summary>
    internal List<OtpId> GetGroup ( OtpId binChipId , Boolean debugMode )
    {
        var binOtpGroupBody = new List<OtpId> ( );

        var supportList = OtpManager.GetBodies ( Chip.ChipFamily ).ToList ( );
        foreach ( var subOtp in supportList )
            if( subOtp.ChipIDSupport && OtpManager.GetGroupEx ( subOtp.Id , debugMode ).Contains ( binChipId ) )
                binOtpGroupBody.Add ( subOtp.Id );

        return binOtpGroupBody;
    }

    #endregion
}
