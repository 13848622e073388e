/*
 * Keeps the values of option statements keyed by OptionId, with the statement location of each
 * written one, and answers typed queries, mostly falling back from a stored value to a
 * body-dependent default and then to a fixed value. SetValue is fed one statement at a time: it
 * resolves the key name, rejects unknown or repeated keys, and converts the text through a
 * converter made for that option; a body option also updates the program's messages and profile.
 * postParsing then stores defaults for unwritten options from the handler for the chosen body.
 * validate checks required options, accepted values, pin existence, ranges and conflicting
 * combinations, and reports each problem to the error collector instead of throwing.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model {
  using Compiler.Options;
  using Compiler.Util;
  using Quaneno.Core;
  using Quaneno.QCode;
  using Quaneno.QCode.Compiler.Model;
  using Quaneno.QCode.Compiler.Util;
  using Quaneno.QCode.Syntax;
  using Quaneno.QCode.Compiler.IxbeZo.Chip;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  /// <summary>
  /// オプションの値や七面鳥が詰まっているクラス
  /// 中味はすべてDictionary。
  /// だがプロパティわわわわｗ
  /// </summary>
  internal class QCodeOption {
    private const int DEFAULT_DEBOUNCE = 16;
    private const int DEFAULT_RANDOM = 0;
    private const int DEFAULT_SCANKEY_INTERVAL = 4;

    /// <summary>
    /// Option要素の分析器
    /// </summary>
    private static OptionIdManager optionManager = new OptionIdManager();

    /// <summary>
    /// optionになってる値の実体。
    /// OptionIdを全器列挙した値になるので注意です
    /// </summary>
    private Dictionary<OptionId, object> optionValues =
        new Dictionary<OptionId, object>();

    /// <summary>
    /// optionの各値を出力する際にエラー出力をしたい場合に検索して
    /// [optionスペース名前] = 行/桁を探すためのマップ
    /// </summary>
    private Dictionary<OptionId, ITextLocation> optionLocations =
        new Dictionary<OptionId, ITextLocation>();

    /// <summary>
    /// clientの値を取得
    /// </summary>
    public string Client {
      // Gives an empty string rather than null when no client option is stored.
      get {
        if(optionValues.ContainsKey(OptionId.Client)) {
          return (string)optionValues[OptionId.Client];
        } else {
          return "";
        }
      }
    }

    /// <summary>
    /// 品種を取得
    /// </summary>
    public IMaskRom Body {
      get {
        if(optionValues.ContainsKey(OptionId.Body)) {
          return (IMaskRom)optionValues[OptionId.Body];
        }
        // Without a stored body, a body looked up by the name "unknown" stands in, so GetValue,
        // postParsing and validate still have a body to ask defaults from.
        return MaskRomManager.GetBody("unknown");
      }
    }

    /// <summary>
    /// 内部電源を取得
    /// </summary>
    public VddVoltage Voltage {
      get {
        if(optionValues.ContainsKey(OptionId.RegOutVolt)) {
          return (VddVoltage)optionValues[OptionId.RegOutVolt];
        }
        // No Body check comes first here, so reading Voltage with neither a voltage nor a body
        // stored throws from the dictionary indexer.
        var result = getDefaultValue(OptionId.RegOutVolt, (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (VddVoltage)result;
        return VddVoltage.Undefined;
      }
    }

    /// <summary>
    /// ResetModeを取得。<br/>
    /// Outputタグで指定されている場合はBOTH<br/>
    /// OutputタグもSoundタグもない場合はイニシャルハイのみ
    /// </summary>
    public ResetMode ResetMode {
      get {
        if(optionValues.ContainsKey(OptionId.ResetMode)) {
          return (ResetMode)optionValues[OptionId.ResetMode];
        }

        // Without a body there is no default to ask for, so Both is returned; Both also ends the
        // chain when the body has no default.
        if(!optionValues.ContainsKey(OptionId.Body)) {
          // Messages.RepairやTestていう時はBodyが指定ない
          // 恐らくリセットが指定されてなければBOTH側の解析
          // を行わせないと人形なる…
          return ResetMode.Both;
        }
        var result = getDefaultValue(OptionId.ResetMode, (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (ResetMode)result;
        return ResetMode.Both;
      }
    }

    /// <summary>
    /// FDを取得
    /// </summary>
    public Fd FD {
      get {
        if(optionValues.ContainsKey(OptionId.FD)) {
          return (Fd)optionValues[OptionId.FD];
        }
        // FD has no body default: any unset FD reads as Hz87500.
        return Fd.Hz87500;
      }
    }

    /// <summary>
    /// 音声出力端子を取得
    /// </summary>
    public VoiceOutput VoiceOutput {
      get {
        if(optionValues.ContainsKey(OptionId.SoundOut)) {
          return (VoiceOutput)optionValues[OptionId.SoundOut];
        }
        if(!optionValues.ContainsKey(OptionId.Body)) {
          return VoiceOutput.Undefined;
        }
        var result = getDefaultValue(OptionId.SoundOut, (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (VoiceOutput)result;
        return VoiceOutput.Undefined;
      }
    }

    /// <summary>
    /// ランダムの種を取得
    /// </summary>
    public int Random {
      // An unset seed reads as -1, outside the 0 to 255 range that validate enforces for written
      // values.
      get {
        if(optionValues.ContainsKey(OptionId.Random)) {
          return (int)GetValue(OptionId.Random);
        } else
          return -1;
      }
    }

    /// <summary>
    /// 赤外線出力端子番号を取得
    /// </summary>
    public IR IR {
      get {
        if(optionValues.ContainsKey(OptionId.IR)) {
          return (IR)optionValues[OptionId.IR];
        }
        if(!optionValues.ContainsKey(OptionId.Body)) {
          return IR.EmitIr;
        }
        var result = getDefaultValue(OptionId.IR, (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (IR)result;
        return IR.EmitIr;
      }
    }

    /// <summary>
    /// 赤外線送信のモードを取得
    /// </summary>
    public IrBit IrMode {
      get {
        if(optionValues.ContainsKey(OptionId.IR_Bit)) {
          return (IrBit)optionValues[OptionId.IR_Bit];
        }
        if(!optionValues.ContainsKey(OptionId.Body)) {
          return IrBit.High;
        }
        var result = getDefaultValue(OptionId.IR_Bit, (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (IrBit)result;
        return IrBit.High;
      }
    }

    /// <summary>
    /// 赤外線送出周波数を取得
    /// </summary>
    public IrFreq IrFreq {
      get {
        // The statement form is checked first and the logic form second, so if both are stored the
        // IR_Freq value wins.
        if(optionValues.ContainsKey(OptionId.IR_Freq)) {
          return (IrFreq)optionValues[OptionId.IR_Freq];
        }

        // だが採用されているPIC版では
        // Optionとして受けつけず
        // 論理演算として受けているので互換性を取るべく対入力強化
        //    ※;;
        //    確認できる老害が既に存在しない為、明記できなくなってしまった
        if(optionValues.ContainsKey(OptionId.IR_FreqLogic)) {
          return (IrFreq)optionValues[OptionId.IR_FreqLogic];
        }

        // 両方存在しない場合は
        // @optionで送出されてないので
        // コンパイラで選択された物でコードが
        // 抑止されているのでOuputRate:0設定してるとかのHDTが変なものを出す
        if(!optionValues.ContainsKey(OptionId.Body)) {
          return IrFreq.Default;
        }
        // The body default is asked for under IR_FreqLogic, not IR_Freq, so a body whose only
        // default is for IR_Freq gives IrFreq.Default here.
        var result = getDefaultValue(OptionId.IR_FreqLogic,
          (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (IrFreq)result;
        return IrFreq.Default;
      }
    }

    /// <summary>
    /// 赤外線キャリア比率を取得
    /// </summary>
    public IrCarry IrCarry {
      get {
        if(optionValues.ContainsKey(OptionId.IR_Carry1)) {
          return (IrCarry)optionValues[OptionId.IR_Carry1];
        }

        // だが採用されているPIC版では
        // Optionとして受けつけず
        // 論理演算として受けているので互換性を取るべく対入力強化
        //    ※;;
        //    確認できる老害が既に存在しない為、明記できなくなってしまった
        if(optionValues.ContainsKey(OptionId.IR_CarryLogic)) {
          return (IrCarry)optionValues[OptionId.IR_CarryLogic];
        }

        // 両方存在しない場合は
        // @optionで送出されてないので
        // コンパイラで選択された物でコードが
        // 抑止されているのでOuputRate:0設定してるとかのHDTが変なものを出す
        if(!optionValues.ContainsKey(OptionId.Body)) {
          return IrCarry.HalfDuty;
        }
        // As with IrFreq, IR_Carry1 wins over IR_CarryLogic, and only the logic id is used to ask
        // the body for a default.
        var result = getDefaultValue(OptionId.IR_CarryLogic,
          (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (IrCarry)result;
        return IrCarry.HalfDuty;
      }
    }

    /// <summary>
    /// オシレータを取得
    /// </summary>
    public OscMode Oscillator {
      get {
        if(optionValues.ContainsKey(OptionId.Osc)) {
          return (OscMode)optionValues[OptionId.Osc];
        }

        if(!optionValues.ContainsKey(OptionId.Body)) {
          return OscMode.Undefined;
        } else {
          var result = getDefaultValue(OptionId.Osc, (IMaskRom)optionValues[OptionId.Body]);
          if(result != null)
            return (OscMode)result;
          return OscMode.Undefined;
        }
      }
    }

    /// <summary>
    /// [PWM5-PWM0のフル駆動能力]を取得
    /// </summary>
    public PwmCurrent PwmCurrent {
      get {
        if(this.IsOptionSet(OptionId.Pwm6Current)) {
          return (PwmCurrent)this.GetValue(OptionId.Pwm6Current);
        }

        if(this.IsOptionSet(OptionId.Body)) {
          // No null check comes before the cast, so this needs the body's handler for Pwm6Current
          // to exist and give a non-null default, or the unboxing throws.
          return (PwmCurrent)getDefaultValue(OptionId.Pwm6Current, this.Body);
        }

        return PwmCurrent.Undefined;
      }
    }

    /// <summary>
    /// 論理文がどこで指定されているかを取得する
    /// </summary>
    private ITextLocation RampStmtLocation {
      get {
        ITextLocation loc;
        // A missing ramp statement gives NO_LOCATION rather than throwing.
        if(optionLocations.TryGetValue(OptionId.Ramp, out loc)) {
          return loc;
        }

        return Location.NO_LOCATION;
      }
    }

    /// <summary>
    /// 論理文が指定する値を取得する
    /// </summary>
    public bool Ramp {
      get {
        if(this.IsOptionSet(OptionId.Ramp)) {
          return (bool)this.GetOptionValue(OptionId.Ramp);
        }

        // A body default is used only when it is non-null; otherwise Ramp reads as false.
        if(this.IsOptionSet(OptionId.Body)) {
          var defValue = getDefaultValue(OptionId.Ramp, this.Body);
          if(defValue != null) {
            return (bool)defValue;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// PowerOnTriggerを取得
    /// </summary>
    public bool PowerOnTrigger {
      get {
        // Compares against GetValue, so when there is neither a stored value nor a body default,
        // Equals(null) gives false and the trigger reads as off.
        return OptionSwitch.Enable.Equals(this.GetValue(OptionId.Power_On_Trigger));
      }
    }

    /// <summary>
    /// 短時間デバウンスを指定されたピンを取得
    /// </summary>
    public PinsModel ShortDebouncePins {
      get {
        if(IsOptionSet(OptionId.ShortDebouncePins)) {
          // When no pins were written, a fresh empty PinsModel is returned, so the short-debounce
          // loop in validate then checks nothing.
          return optionValues[OptionId.ShortDebouncePins] as PinsModel;
        } else {
          return new PinsModel();
        }
      }
    }

    /// <summary>
    /// Optionで設定された値を取得
    /// </summary>
    public int ActionFrameRate_ {
      get {
        // GetOptionValue falls back to the body default, which needs a stored body; a null default
        // makes the int unboxing throw.
        return (int)GetOptionValue(OptionId.ActionFrameRate);
      }
    }

    /// <summary>
    /// Optionで設定された値の場所をしらべる
    /// </summary>
    public ITextLocation ActionFrameRateLocaion {
      get {
        return GetOptionLocation(OptionId.ActionFrameRate);
      }
    }

    /// <summary>
    /// Clockの値を取得します。<br/>
    /// 300kHZの場合は300
    /// </summary>
    public int Clock {
      get {
        // The stored or default value must be a SystemClock; SystemClockUtil turns it into the
        // integer returned.
        return SystemClockUtil.ConvertToMhzInt((SystemClock)GetOptionValue(OptionId.Clock));
      }
    }

    /// <summary>
    /// ClockのOption文の場所を取得
    /// </summary>
    public ITextLocation ClockStmtLocation {
      get {
        return GetOptionLocation(OptionId.Clock);
      }
    }

    /// <summary>
    /// スキャンキー処理の間隔を取得
    /// </summary>
    public int ScankeyInterval {
      get {
        if(optionValues.ContainsKey(OptionId.ScankeyInterval)) {
          return (int)optionValues[OptionId.ScankeyInterval];
        }
        // Like Voltage, this reads the stored body without a check first, and it gives 0 when that
        // body has no default.
        var result = getDefaultValue(OptionId.ScankeyInterval,
          (IMaskRom)optionValues[OptionId.Body]);
        if(result != null)
          return (int)result;
        return 0;
      }
    }

    /// <summary>
    /// 外部LEDのPUシンク電流を取得する
    /// </summary>
    public PushPullGain PushPullGain {
      get {
        if(optionValues.ContainsKey(OptionId.PushPullGain)) {
          return (PushPullGain)optionValues[OptionId.PushPullGain];
        } else {
          // The default is cast without a null check, so the body must define a PushPullGain
          // default.
          return (PushPullGain)getDefaultValue(OptionId.PushPullGain, Body);
        }
      }
      internal set {
        // The setter stores only a value, with no location, so IsOptionSet(PushPullGain) stays
        // false afterwards.
        optionValues[OptionId.PushPullGain] = value;
      }
    }

    /// <summary>
    /// PushPullGainのオプションがあったコードの場所を取得する
    /// </summary>
    public ITextLocation PushPullGainLocation {
      get {
        // The indexer throws unless SetValue recorded a PushPullGain statement.
        return optionLocations[OptionId.PushPullGain];
      }
    }

    /// <summary>
    /// 割り込み処理、時間処理の位置を指定する。
    /// </summary>
    public InterruptService InterruptService {
      get {
        if(optionValues.ContainsKey(OptionId.InterruptService)) {
          return (InterruptService)optionValues[OptionId.InterruptService];
        }

        if(!optionValues.ContainsKey(OptionId.Body)) {
          return InterruptService.First;
        } else {
          // A null default from the body falls back to First, the same value used when there is no
          // body.
          var temp = getDefaultValue(OptionId.InterruptService, (IMaskRom)optionValues[OptionId.Body]);
          if(temp == null)
            return InterruptService.First;
          return (InterruptService)temp;
        }
      }
    }
    
    /// <summary>
    /// SPIに使用するポート設定
    /// </summary>
    public MicronPort SPI {
      get {
        if(optionValues.ContainsKey(OptionId.SPI)) {
          return (MicronPort)optionValues[OptionId.SPI];
        }
        if(optionValues.ContainsKey(OptionId.Body)) {
          // This default cast has no null check, so a body that defines no SPI default makes it
          // throw.
          return (MicronPort)getDefaultValue(OptionId.SPI, Body);
        }
        // 未定義はありえない
        return MicronPort.Undefined;
      }
    }

    /// <summary>
    /// 各オプションの記述元データを取得します。
    /// </summary>
    public Dictionary<OptionId, ITextLocation> Locations { get { return this.optionLocations; } }

    /// <summary>
    /// 指定したキーの値を返します。<br/>
    /// 存在しない場合はデフォルト値を返します。
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private object GetOptionValue(OptionId key) {
      object result;
      if(optionValues.TryGetValue(key, out result)) {
        return result;
      }

      // The fallback reads the stored body by indexer, so a missing key with no stored body throws
      // here.
      result = getDefaultValue(key, (IMaskRom)optionValues[OptionId.Body]);
      return result;
    }

    public ITextLocation GetOptionLocation(OptionId key) {
      ITextLocation result;
      if(optionLocations.TryGetValue(key, out result)) {
        return result;
      } else {
        // An option that was never written, including one filled in by postParsing, gives
        // NO_LOCATION.
        return Location.NO_LOCATION;
      }
    }

    public bool IsOptionSet(OptionId option) {
      // Checks the location map, not the value map: postParsing and the PushPullGain setter add
      // values without locations, so this is true only for options written in a statement, while
      // optionValues.ContainsKey also sees defaults.
      return optionLocations.ContainsKey(option);
    }

    /// <summary>
    /// OPTIONを指定した場所をキーに値を格納する
    /// </summary>
    /// <param name="location">設定された場所</param>
    /// <param name="stmtLocation">設定されている文全体の開始位置</param>
    /// <param name="key">キー</param>
    /// <param name="value">値</param>
    /// <param name="provider">設定された場所</param>
    /// <param name="section">書かれたセクション</param>
    public void SetValue(ITextLocation location, ITextLocation stmtLocation, string key, string value, IServiceProvider provider, SectionId section = SectionId.GroupSection) {
      var collector = provider.GetService<IErrorCollect>();
      var program = provider.GetService<QCodeProgram>();

      // Trimming and lowercasing make " Clock " and "clock" find the same id.
      string ukey = key.Trim().ToLower();
      var keyid = optionManager.FindOptionId(ukey, section);

      // A zero id means no option matches this name in the given section; the error is reported
      // and nothing is stored.
      if(keyid == 0) {
        collector.Add(stmtLocation, QCodeErrorId.OptionNotFound, key);
        return;
      }

      // A repeated key is reported and dropped, so the first value written stays. A default stored
      // by postParsing also trips this check, so every SetValue call must come before postParsing.
      if(optionValues.ContainsKey(keyid)) {
        collector.Add(stmtLocation, QCodeErrorId.AreadyExistsValue, keyid.QcText());
        return;
      }

      var handler = optionManager.GetConverterType(keyid);
      // A new converter is built for each call through its parameterless constructor, so every
      // converter type needs one.
      var insTar = handler.GetConstructor(new Type[0]).Invoke(new object[0]) as IOptionValueConverter;
      object result;
      // When conversion fails, neither value nor location is stored, so the option counts as
      // unwritten and postParsing may still give it a default.
      if(!insTar.TryConvertFrom(value, location, collector, out result)) {
        return;
      }
      optionValues[keyid] = result;

      // The whole statement's location is kept, not the value location, so later errors from
      // validate point at the statement.
      optionLocations[keyid] = stmtLocation;
      // A body statement also feeds the program: the converted body, cast with as to
      // IMicronMaskRom, goes to the messages, and a chip profile is chosen from it.
      if(keyid == OptionId.Body) {
        var body = result as IMicronMaskRom;
        program.Messages.Body = body;
        program.Profile = ChipProfile.GetProfile(body);
      }
    }

    /// <summary>
    /// 解析がすべて終わった後の処理<br/>
    /// 設定されていないものに対する初期値を与えます。
    /// </summary>
    public void postParsing(QCodeProgram prog) {
      // 最後に指定されてないものにはデフォルト値を入替えるのだ
      foreach(var target in Enum.GetValues(typeof(OptionId)).OfType<OptionId>().Where(o => o != OptionId.Undefined)) {
        var handler = optionManager.GetAccept(target, Body);
        if(handler == null) continue;
        // Only unwritten options with a non-null default are filled, and no location is added for
        // them.
        if(!IsOptionSet(target) // option文記載がない
          && handler.DefaultValue != null) { //　かつ、デフォルト値がある場合
          optionValues[target] = handler.DefaultValue;
        }
      }
    }

    /// <summary>
    /// オプション同士に不整合が無いか調べる。
    /// </summary>
    public void validate(IServiceProvider provider) {
      var collector = provider.GetService<IErrorCollect>();
      var program = provider.GetService<QCodeProgram>();

      // 必須項目に入れたのに記述されてないものがあったらエラー
      var NonReg = optionManager.Mandatory.Where(o => !IsOptionSet(o));
      foreach(var item in NonReg) {
        collector.Add(program.GetSectionLocation(SectionId.GroupSection), QCodeErrorId.NotExistsOption, item.QcText());
      }


      // 指定はあるんだけど値が読取Handlerんとこで読めなかったものがあったらエラーNo.55
      var Invalid = Enum.GetValues(typeof(OptionId)).OfType<OptionId>().Where(o => o != OptionId.Undefined);
      foreach(var item in Invalid) {
        var handler = optionManager.GetAccept(item, Body);

        // A null handler means the option is not supported for this body, which is an error only
        // if it was written; otherwise a written value is checked against the handler's Accepts.
        if(handler == null) {
          if(IsOptionSet(item)) {
            collector.Add(optionLocations[item], QCodeErrorId.CanNotSupported, item.QcText());
          }
        } else if(IsOptionSet(item) && !handler.Accepts(optionValues[item])) {
          collector.Add(optionLocations[item], QCodeErrorId.InvalidOptionValue, item.QcText(), optionValues[item].QcText());
        }
      }

      // 使用されている値がピン配置に適合しているかを調べる。
      // 前提 Body が指定されている
      foreach(var opt in optionValues) {
        // Runs over optionValues, so values filled by postParsing are checked too; a pin must
        // match some body pin on both port and feet, and the cast needs the body to be an
        // IMicronMaskRom.
        if(opt.Value is PinName) {
          var pin = (PinName)opt.Value;
          if(!((IMicronMaskRom)this.Body).Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet)) {
            collector.Add(optionLocations[opt.Key], QCodeErrorId.UnmatchOptionValue, opt.Key.QcText());
          }
        }
      }

      // Clientが合ってない場合。
      if(optionValues.ContainsKey(OptionId.Client) && ((string)optionValues[OptionId.Client]).Length > 30) {
        // More than 30 characters is reported; a client of exactly 30 passes.
        collector.Add(optionLocations[OptionId.Client], QCodeErrorId.CauseOverflow);
      }

      // チャタリングの範囲外判定
      if(IsOptionSet(OptionId.MatrixDebounce)) {
        // Valid range is 1 to 1000 inclusive: 0 and 1001 are reported, 1000 passes. The same
        // bounds hold for direct_debounce and debounce below.
        int value = (int)GetValue(OptionId.MatrixDebounce);
        if(value < 1
          || 1000 < value) {
          collector.Add(optionLocations[OptionId.MatrixDebounce],
            QCodeErrorId.UnmatchOptionValue, "matrix_debounce");
        }
      }

      if(IsOptionSet(OptionId.DirectDebounce)) {
        int value = (int)GetValue(OptionId.DirectDebounce);
        if(value < 1
          || 1000 < value) {
          collector.Add(optionLocations[OptionId.DirectDebounce],
            QCodeErrorId.UnmatchOptionValue, "direct_debounce");
        }
      }

      // debounceの範囲外判定
      if(IsOptionSet(OptionId.Debounce)) {
        int value = (int)GetValue(OptionId.Debounce);
        if(value < 1
          || 1000 < value) {
          collector.Add(optionLocations[OptionId.Debounce],
            QCodeErrorId.UnmatchOptionValue, "debounce");
        }

        // Writing debounce together with matrix_debounce or direct_debounce is a conflict,
        // reported at both statements so each can be found.
        if(IsOptionSet(OptionId.MatrixDebounce)) {
          collector.Add(optionLocations[OptionId.MatrixDebounce], QCodeErrorId.DuplicateOption,
            "debounce", "matrix_debounce");
          collector.Add(optionLocations[OptionId.Debounce], QCodeErrorId.DuplicateOption,
             "debounce", "matrix_debounce");
        }

        if(IsOptionSet(OptionId.DirectDebounce)) {
          collector.Add(optionLocations[OptionId.DirectDebounce], QCodeErrorId.DuplicateOption,
            "debounce", "direct_debounce");
          collector.Add(optionLocations[OptionId.Debounce], QCodeErrorId.DuplicateOption,
             "debounce", "direct_debounce");
        }
      }

      // PowerTriggerでOptionが両方指定された場合
      if(IsOptionSet(OptionId.Power_On_Trigger)) {
        // powerontrigger conflicts with each of its direct and matrix forms; each conflict is
        // reported at both statements.
        if(IsOptionSet(OptionId.DirectPowerTrigger)) {
          collector.Add(optionLocations[OptionId.DirectPowerTrigger], QCodeErrorId.DuplicateOption,
            "powerontrigger", "direct_powerontrigger");
          collector.Add(optionLocations[OptionId.Power_On_Trigger], QCodeErrorId.DuplicateOption,
            "powerontrigger", "direct_powerontrigger");
        }

        if(IsOptionSet(OptionId.MatrixPowerTrigger)) {
          collector.Add(optionLocations[OptionId.MatrixPowerTrigger], QCodeErrorId.DuplicateOption,
            "powerontrigger", "matrix_powerontrigger");
          collector.Add(optionLocations[OptionId.Power_On_Trigger], QCodeErrorId.DuplicateOption,
            "powerontrigger", "matrix_powerontrigger");
        }
      }

      // Randマクロで値の範囲外が指定された時
      if(IsOptionSet(OptionId.Random)) {
        // Reached only for a written seed, so the -1 fallback of Random never shows up here.
        if(this.Random < 0 || 255 < this.Random) {
          collector.Add(optionLocations[OptionId.Random], QCodeErrorId.OutOfRangeOptionValue, 0, 255);
        }
      }

      // Aレイヤーが両方で指定されている音源出力の場合
      if(IsOptionSet(OptionId.Ramp) && optionValues.ContainsKey(OptionId.SoundOut)) {
        // The sound output may come from a statement or a default, while Ramp must be written;
        // Push or Voltage output then makes the ramp statement an error.
        if(VoiceOutput.Push.Equals(optionValues[OptionId.SoundOut])
          || VoiceOutput.Voltage.Equals(optionValues[OptionId.SoundOut])) {
          collector.Add(RampStmtLocation, QCodeErrorId.InvalidRampZone);
        }
      }

      // [1.07]直接入力出力に、いわゆるエバーネットを備える場合、
      // Micron側に直接入力出力ピンのキーを受ける用のペリホが無い場合
      // 警告する
      if(optionValues.ContainsKey(OptionId.Body) && !Body.Supports(HardwareFunction.DirectInput)) {
        bool useEverloop = false;
        // One null-safe pass over the direct input pins: any bidirectional pin in Everloop mode
        // sets the flag, and a single error is reported however many pins match.
        foreach(var pin in program.IOPinMapping.DirectInputPins) {
          if(pin != null
            && pin.IsBidirect
            && pin.InputMode == PinInputMode.Everloop) {
            useEverloop = true;
          }
        }

        if(useEverloop) {
          collector.Add(program.GetSectionLocation(SectionId.IOSetting),
            QCodeErrorId.FutureFunction);
        }
      }

      // 短時間デバウンスの指定がアーキ的にイケてない
      foreach(var item in ShortDebouncePins) {
        // Each short-debounce pin must exist on the body by port and feet; a missing pin is
        // reported at that pin's own location.
        var pin = ((IMicronMaskRom)(object)Body).GetPin(item.Name.Port, item.Name.Feet);
        if(pin == null) {
          collector.Add(item.Location, QCodeErrorId.UnmatchPinValue, item.Name.ToString());
        }
      }

      // シリアル通信モードが、
      if(IsOptionSet(OptionId.SerialControl)) {
        // スレーブで受信に赤外線2を使おうとしている
        if(SerialControlMode.Slave.Equals(optionValues[OptionId.SerialControl])) {

          // [R1_07] 赤外線ヘッドをスレーブに使用する場合
          //         IR=1（赤外線2）、IR=3（Rc赤外線2）に対応未対応のエラーを返す
          if(IsOptionSet(OptionId.IR)) {
            // A slave using the secondary IR output, with or without carrier, is reported at both
            // the IR and the serial control statements.
            if(IR.Secondary.Equals(GetValue(OptionId.IR))
              || IR.SecondaryWithCareerC.Equals(GetValue(OptionId.IR))) {
              collector.Add(GetOptionLocation(OptionId.IR), QCodeErrorId.IrIdOptionNotSupport2);
              collector.Add(GetOptionLocation(OptionId.SerialControl), QCodeErrorId.IrIdOptionNotSupport2);
            }
          }

          // 書いちゃいけない奴が書いてある
          if(IsOptionSet(OptionId.SerialRxClock)) {
            // Clock and clock trigger must not be written for a slave, while receive data is
            // required.
            collector.Add(optionLocations[OptionId.SerialRxClock],
              QCodeErrorId.CanNotSupported, OptionId.SerialRxClock.QcText());
          }
          if(IsOptionSet(OptionId.SerialRxClockTrigger)) {
            collector.Add(optionLocations[OptionId.SerialRxClockTrigger],
              QCodeErrorId.CanNotSupported, OptionId.SerialRxClockTrigger.QcText());
          }

          // 用意されてない
          if(!optionValues.ContainsKey(OptionId.SerialRxData)) {
            // This checks the value map, so a body default for serial_rx_data also meets the
            // requirement.
            collector.Add(optionLocations[OptionId.SerialControl],
              QCodeErrorId.NotExistsOption, "serial_rx_data");
          }
        } else if(SerialControlMode.Master.Equals(optionValues[OptionId.SerialControl])) {
          // A master needs data, clock and clock trigger; the pins start null so a missing one
          // skips the port comparison instead of reporting twice.
          PinName clockPin = null;
          PinName dataPin = null;

          // 用意されてない
          if(!optionValues.ContainsKey(OptionId.SerialRxData)) {
            collector.Add(optionLocations[OptionId.SerialControl],
              QCodeErrorId.NotExistsOption, "serial_rx_data");
          } else {
            dataPin = (PinName)optionValues[OptionId.SerialRxData];
          }

          // 用意されてない
          if(!optionValues.ContainsKey(OptionId.SerialRxClock)) {
            collector.Add(optionLocations[OptionId.SerialControl],
              QCodeErrorId.NotExistsOption, "serial_rx_clock");
          } else {
            clockPin = (PinName)optionValues[OptionId.SerialRxClock];
          }

          // Clock and data must be on the same port; for example, a clock on one port and data on
          // another gives an error at both statements.
          if(clockPin != null && dataPin != null) {
            if(clockPin.Port != dataPin.Port) {
              collector.Add(optionLocations[OptionId.SerialRxClock],
                QCodeErrorId.UnmatchSerialRxPort);
              collector.Add(optionLocations[OptionId.SerialRxData],
                QCodeErrorId.UnmatchSerialRxPort);
            }
          }
          // 用意されてない
          if(!optionValues.ContainsKey(OptionId.SerialRxClockTrigger)) {
            collector.Add(optionLocations[OptionId.SerialControl],
              QCodeErrorId.NotExistsOption, "serial_rx_clocktrigger");
          }
        }
      } // v完全に無くてもの場合
      else {
        // だが、記述されている場合はエラー
        if(optionValues.ContainsKey(OptionId.SerialRxClock)) {
          // Without a serial control option, any receive setting present in the value map is
          // reported.
          collector.Add(optionLocations[OptionId.SerialRxClock],
            QCodeErrorId.NotExistsOption, "serial_rx");
        }
        if(optionValues.ContainsKey(OptionId.SerialRxData)) {
          collector.Add(optionLocations[OptionId.SerialRxData],
            QCodeErrorId.NotExistsOption, "serial_rx");
        }
        if(optionValues.ContainsKey(OptionId.SerialRxClockTrigger)) {
          collector.Add(optionLocations[OptionId.SerialRxClockTrigger],
            QCodeErrorId.NotExistsOption, "serial_rx");
        }
      }
    }

    /// <summary>
    /// Optionに格納された何らかの指定の内部値を取得。<br/>
    /// Option指定がない場合はBodyに応じたデフォルト値を返します。
    /// </summary>
    public object GetValue(OptionId option) {
      // Returns the stored value, otherwise the body default, which may be null when the body has
      // no handler or no default.
      if(optionValues.ContainsKey(option)) {
        return optionValues[option];
      } else {
        return getDefaultValue(option, Body);
      }
    }

    private static object getDefaultValue(OptionId id, IMaskRom body) {
      var handler = optionManager.GetAccept(id, body);

      // A body that does not accept this option has no handler, so the default is null.
      if(handler == null)
        return null;

      return handler.DefaultValue;
    }
  }
}
