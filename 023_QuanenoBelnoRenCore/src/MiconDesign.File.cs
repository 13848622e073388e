/*
 * Loads a raw MiconDesign binary image and decodes it into a list of 16-bit words. It builds an
 * Instructions model from those words and drives the conversion of that model to a chosen target
 * body. The constructor first resets Config and the error state. ReadConfig then records file
 * details, the whole file is copied into MemoryStream, and Instructions decodes it, so any later
 * property or Convert call depends on that order. ErrorCode is shared by many members: getters set
 * it to DoesNotMatch when no supported body is configured, and they return empty or sentinel
 * values instead of throwing. Convert keeps converted instructions between calls and reuses them
 * when the target body is unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.BelnoRen.Core.MiconDesign;

namespace Quaneno.BelnoRen.Core
{
  /// <summary>マイコンデザインファイルを表します。</summary>
  class MiconDesignFile : IBinFile
  {
    #region "プロパティ"

    /// <summary>ファイルのバイナリデータを表すメモリを取得します。</summary>
    internal MemoryStream MemoryStream { get; }

    /// <summary>反転後のデータを表すコレクションを取得または設定します。</summary>
    protected List<ushort> DecodeDatas { get; private set; } = new List<ushort>();

    #endregion

    #region "コンストラクタ"

    /// <summary>Micon Designファイルの新しいインスタンスを初期化します。</summary>
    /// <param name="fileName">ファイル名。</param>
    internal MiconDesignFile(string fileName)
    {
      // 各種フィールド等の初期化
      this.Initialization();

      // 構成情報を 処理
      if (!this.ReadConfig(fileName))
      {
        // With the ReadConfig shown, this branch is never taken, because ReadConfig always returns
        // true.
        return;
      }

      // ファイルを読み込む
      using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
      {
        // The buffer is the full file length, so the whole image is held in memory.
        byte[] buffer = new byte[fileStream.Length];

        fileStream.Read(buffer, 0, buffer.Length);
        // MemoryStream wraps the buffer and becomes the single input for Instructions.
        this.MemoryStream = new System.IO.MemoryStream(buffer);
      }

      // 命令を抽出する
      this.Instructions(fileName);
    }

    /// <summary>各種フィールド等の初期化を行います。</summary>
    private void Initialization()
    {
      // ErrorCode starts as None so that later steps can overwrite it with the first problem they
      // meet.
      this.ErrorCode = BinBufferErrorCode.None;

      // 構成情報以外の読み込み
      this.Config = new Dictionary<Enum, object>();
      // A key is pre-created for every ConfigTypes value with a null value. This lets the indexer
      // reads in other members test for null instead of throwing KeyNotFoundException.
      var enumFields = Enum.GetValues(typeof(ConfigTypes)).Cast<ConfigTypes>();
      foreach (var type in enumFields)
      {
        this.Config.Add(type, null);
      }
    }
    #endregion

    #region "プロパティ"

    /// <summary>ファイルに構成情報があるかを取得または設定します。</summary>
    public sealed override bool HasConfig { get; protected set; }

    /// <summary>IC ボディによって返されるエラーメッセージ返します。</summary>
    public override string IcBody
    {
      get
      {
        // ToFirstString is called on the stored body enum. An empty result means no body has been
        // recognised.
        if (!string.IsNullOrEmpty(IConstant.ToFirstString((Enum)this.Config[ConfigTypes.IcBody])))
        {
          return IConstant.ToFirstString((Enum)this.Config[ConfigTypes.IcBody]);
        }

        // A missing body is reported through ErrorCode and an empty string, not through an
        // exception.
        this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
        return string.Empty;
      }

      set
      {
        // Only enabled IcBodyTypes whose first string equals the given name are considered. The
        // loop breaks after the first match, and if nothing matches, the configuration stays
        // unchanged.
        foreach (var item in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(type => (IConstant.ToFirstString(type) == value) && IConstant.ToChipEnable(type)))
        {
          // A family mismatch is only recorded in ErrorCode. The body is still assigned and the
          // instructions are still rebuilt.
          if (this.Family != IConstant.ToFamilyType(item))
          {
            this.ErrorCode = BinBufferErrorCode.FamilyDospectMismatch;
          }
          this.Config[ConfigTypes.IcBody] = item;
          // The window is at least 512 words. For MDT10P509, InstructionSize is 1024, so up to
          // 1024 words are used. If the new body is not in Collection, InstructionSize returns 0
          // and the window falls back to 512.
          int instructionSize = this.InstructionSize < 512 ? 512 : this.InstructionSize;
          // The range is clamped to the decoded count, so GetRange never runs past the end.
          // DecodeDatas already has 0x3FFF replaced by 0x1000 at this point.
          var cloneDecodeDatas = DecodeDatas.GetRange(0, (DecodeDatas.Count >= instructionSize) ? instructionSize : DecodeDatas.Count);
          // The model is rebuilt, which discards any earlier conversion held in
          // OriginalInstructions.
          this.OriginalInstructions = new Instructions(cloneDecodeDatas, this.Family, new IrType[0], null, false, 0xFFFF);
          break;
        }
      }
    }

    /// <summary>推奨される IC ボディを取得します。</summary>
    public override MaskRomId RecommendedIc
    {
      get
      {
        // Returns -1 cast to MaskRomId as the "no recommendation" sentinel when no body is
        // configured.
        if (this.Config[ConfigTypes.IcBody] == null)
        {
          this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
          return (MaskRomId)(-1);
        }

        // Only MDT10P509 has a recommended target, which is the NY8A051 body from OptionFactory.
        if ((IcBodyTypes)this.Config[ConfigTypes.IcBody] is IcBodyTypes.MDT10P509)
        {
          return OptionFactory.NY8A051_RECOMMENDED_BODY;
        }
        this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
        return (MaskRomId)(-1);
      }
    }

    /// <summary>ファミリーを取得します。</summary>
    public override FamilyType Family { get { return FamilyType.MiconDesign; } }

    /// <summary>IC ボディが選択されるかを取得します。</summary>
    public override bool SelectBody { get { return true; } }

    /// <summary>Clientを取得します。</summary>
    public override string Client { get { return string.Empty; } }

    /// <summary>同一性比較検証どうか取得します。</summary>
    public override IComparer<string> BodyComparer { get { return null; } }

    /// <summary>命令サイズを取得します。</summary>
    internal override ushort InstructionSize
    {
      get
      {
        // Collection is a fresh dictionary on each access, so this check and the lookup below
        // build it twice.
        if ((this.Config[ConfigTypes.IcBody] != null) && this.Collection.ContainsKey((IcBodyTypes)this.Config[ConfigTypes.IcBody]))
        {
          return this.Collection[(IcBodyTypes)this.Config[ConfigTypes.IcBody]].InstructionSize;
        }

        // Returns 0 for an unknown body. The IcBody setter turns this 0 into its 512-word minimum.
        this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
        return 0;
      }
    }
    #endregion

    #region "メソッド"

    /// <summary>構成情報のセットを行います。</summary>
    /// <param name="maskRom">MaskRomの情報。</param>
    public override void SetConfig(IMaskRom maskRom)
    {
    }

    /// <summary>命令を抽出する処理を行います。</summary>
    /// <param name="fileName">ファイル名。</param>
    protected override void Instructions(string fileName)
    {
      try
      {
        // DecodeDatas is replaced, not appended to, so the IcBody setter reads only this file's
        // words.
        this.DecodeDatas = new List<ushort>();
        // Disposing the BinaryReader also closes MemoryStream, so the stream cannot be read again
        // after this method.
        using (var reader = new System.IO.BinaryReader(this.MemoryStream))
        {
          // The file is accepted only if its byte length is exactly twice the word count of some
          // body in Collection. With only MDT10P509 at 1024 words, only a 2048-byte file passes.
          // An empty file fails here before it reaches the 0x3FFF test.
          if (this.Collection.All(item => (item.Value.InstructionSize * 2) != reader.BaseStream.Length))
          {
            this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
            return;
          }

          while (reader.BaseStream.Position < reader.BaseStream.Length)
          {
            // ReadUInt16 reads little-endian, so bytes 0x34 0x12 give the word 0x1234.
            this.DecodeDatas.Add(reader.ReadUInt16());
          }
        }

        // すべての命令が0x3FFFを超えているか
        if (DecodeDatas.All(item => item > 0x3FFF))
        {
          // An image in which every word is above 0x3FFF cannot hold 14-bit instructions, so it is
          // rejected.
          this.ErrorCode = BinBufferErrorCode.DoesNotMatch;
          return;
        }

        // 実際の 命令 を抽出する
        for (int i = 0; i < this.DecodeDatas.Count; i++)
        {
          // IC DESIGNERのファイルの0x3FFFは0x1000として扱う
          if (this.DecodeDatas[i] == 0x3FFF)
          {
            this.DecodeDatas[i] = 0x1000;
          }
        }

        // The same flags and the 0xFFFF argument are passed here as in the IcBody setter, so both
        // build the model the same way.
        this.OriginalInstructions = new Instructions(this.DecodeDatas, this.Family, new IrType[0], null, false, 0xFFFF);

        if (this.OriginalInstructions != null)
        {
          // When decoding succeeds, MDT10P509 becomes the configured body, which enables IcBody,
          // RecommendedIc and InstructionSize.
          this.Config[ConfigTypes.IcBody] = IcBodyTypes.MDT10P509;
        }
      }
      catch
      {
        // Any exception while reading or building, such as ReadUInt16 on an odd trailing byte, is
        // reported as FileFormatError.
        this.ErrorCode = BinBufferErrorCode.FileFormatError;
      }
    }

    /// <summary>構成情報を 処理する処理を行います。</summary>
    /// <param name="fileName">ファイル名。</param>
    protected override bool ReadConfig(string fileName)
    {
      this.FolderFileName = fileName;
      this.FileName = Path.GetFileName(fileName);
      // FileSize is taken from the file system before the file is read, so it does not depend on
      // Instructions succeeding.
      this.FileSize = (uint)(new FileInfo(fileName).Length);

      // IcBodysプロパティを作成
      this.IcBodys = new List<string>();
      // IcBodys lists the display strings of every enabled body type except UNKNOWN, for choosing
      // a body.
      foreach (var type in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(type => (type != IcBodyTypes.UNKNOWN) && IConstant.ToChipEnable(type)))
      {
        this.IcBodys.Add(Constant.GetValueString(type));
      }
      return true;
    }

    /// <summary>変換を行います。</summary>
    /// <param name="config">設定情報。</param>
    /// <returns>変換の成否とメッセージのリストを返す。</returns>
    internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
    {
      // The register limit of the source body follows config.UnlimitedRegisterOfSourceBody before
      // any conversion work.
      this.OriginalInstructions.ChangeMaxRegister(config.UnlimitedRegisterOfSourceBody);

      // A nonzero count means that an earlier call has already produced converted instructions.
      int quanenoInstructionsCount = this.OriginalInstructions.QuanenoInstructionCount;
      this.OriginalInstructions.DeleteLastJump = config.DeleteLastJump;
      // GetIcBodyFactory returns null when the configured body is not a key in Collection.
      var factory = this.GetIcBodyFactory((IcBodyTypes)this.Config[ConfigTypes.IcBody]);
      // A cached conversion for a different target body is discarded, so that it is redone below.
      if ((quanenoInstructionsCount != 0) && (this.ConvertBody != config.TargetIcBody))
      {
        quanenoInstructionsCount = 0;
        this.OriginalInstructions.ClearQuanenoInstruction(true);
      }

      // This path runs on the first call, after a target change, or when the earlier result was
      // empty. Otherwise the cached result is kept and only ConvertBody is updated.
      if (quanenoInstructionsCount == 0)
      {
        // 変換する
        this.OriginalInstructions.ClearQuanenoInstruction(true);
        // The target body is set on the model before the factory converts, so the factory's rules
        // can read it.
        this.OriginalInstructions.TargetIcBody = config.TargetIcBody;
        if (!factory.Convert(this.OriginalInstructions, config))
        {
          // On failure, the partial output is cleared with false and an empty message list is
          // returned with the failure flag.
          this.OriginalInstructions.ClearQuanenoInstruction(false);
          return Tuple.Create(false, new List<MessageInformation>());
        }
      }

      // ConvertBody is recorded only on success, so the next call can tell whether the cache
      // matches its target.
      this.ConvertBody = config.TargetIcBody;
      return Tuple.Create(true, new List<MessageInformation>());
    }

    /// <summary>選択されたIC Bodyに応じ変換前に警告することはあるならメッセージに生成し返します。</summary>
    /// <param name="targetIcBody">対象 の IC ボディ。</param>
    /// <returns>警告があるならメッセージを含んでいるリストを返す。</returns>
    public override List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody)
    {
      return new List<MessageInformation>();
    }

    /// <summary>PartNameの格納しているファクトリオを取得します。</summary>
    /// <param name="type">特定のBODY型を判断する値。</param>
    /// <returns>IcBodyの派生クラス。</returns>
    private IcBody GetIcBodyFactory(IcBodyTypes type)
    {
      // Returns null for a body type that has no BodySetting.
      if (!this.Collection.ContainsKey(type))
      {
        return null;
      }

      return this.Collection[type].Body;
    }

    /// <summary>ICファミリ毎にデバイス型名称からIcBodyを管理するコレクションを取得します。</summary>
    internal Dictionary<IcBodyTypes, BodySetting> Collection
    {
      get
      {
        // The only supported body is MDT10P509 in the MiconDesign family, with a 1024-word
        // program. This value sets the accepted file size (2048 bytes) and the instruction window.
        return new Dictionary<IcBodyTypes, BodySetting>
        {
          { IcBodyTypes.MDT10P509, new BodySetting(new MDT10P509(), FamilyType.MiconDesign, 1024) },
        };
      }
    }
    #endregion

    /// <summary>IC ボディの設定を表します。</summary>
    internal class BodySetting
    {
      /// <summary>IC ボディの派生クラスを取得します。</summary>
      internal IcBody Body { get; }

      /// <summary>命令サイズを取得します。</summary>
      internal ushort InstructionSize { get; }

      /// <summary>ファミリーを取得します。</summary>
      internal FamilyType Family { get; }

      /// <summary>BodySettingの新しいインスタンスを初期化します。</summary>
      internal BodySetting(IcBody body, FamilyType family, ushort instructionSize)
      {
        // The three values are set once here and only read afterwards.
        this.Body = body;
        this.Family = family;
        this.InstructionSize = instructionSize;
      }
    }
  }
}
