/*
 * Models one pin's output value: each subclass fixes the numbers written for the Io1, Io2 and VIO
 * outputs and decides which checks apply. Callers use CollectInformation to register data with
 * services and Validate to report errors into an error collector, and both read shared services
 * (pin info, options, Vdx, Vio files) from the provider. The base Validate rejects a port for
 * which IsAllPortPWM is true, and the protected helpers check that the pin exists on the selected
 * body and is not reserved.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
  /// <summary>
  /// 概要: I/Oの出力値
  /// </summary>
  internal abstract class PinOutputBase : IPinOutput
  {
    #region プロパティ

    /// <summary>
    /// Ioピン
    /// </summary>
    public PinName Pin { get; private set; }

    #endregion

    #region プロパティ

    /// <summary>
    /// Io1出力値
    /// </summary>
    public abstract int Io1Value { get; }

    /// <summary>
    /// Io2出力値
    /// </summary>
    public abstract int Io2Value { get; }

    /// <summary>
    /// VIOアニメ出力値
    /// </summary>
    public abstract int VioValue { get; }

    #endregion

    #region プロパティ

    /// <summary>
    /// 場所
    /// </summary>
    protected ITextLocation Location { get; private set; }

    #endregion

    #region コンストラクタ

    /// <summary>
    /// Stores the pin and the source location that every reported error is attached to.
    /// </summary>
    public PinOutputBase(PinName pin, ITextLocation location)
    {
      this.Pin = pin;
      this.Location = location;

    }

    #endregion

    #region メソッド

    public virtual void CollectInformation(IServiceProvider provider)
    {

    }

    #endregion

    #region メソッド

    /// <summary>
    /// Base check shared by the subclasses; each override calls it first and then adds its own
    /// checks.
    /// </summary>
    public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      var ioInfo = provider.GetService<INY9TIoInfo>();

      if (Pin.Port.IsAllPortPWM(ioInfo))
      {
        ec.Add(Location, QCodeErrorId.IllegalPwmPinUsage, Pin.Port.ToString());
      }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// ピンが利用可能か
    /// </summary>
    protected void validatePinExists(IErrorCollect ec, IServiceProvider provider)
    {
      var options = provider.GetService<IOptionService>();

      // A pin exists when the body's pin list holds an entry with the same port and feet; the pin
      // name is not compared.
      if ((options.Body as IMicronMaskRom).Pins.FirstOrDefault(p => p.Port == Pin.Port && p.Feet == Pin.Feet) == null)
      {
        ec.Add(Location, QCodeErrorId.UnknownMx00Pin, Pin.ToString());
      }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// ピンが予約済みであればエラー
    /// </summary>
    protected void validatePinReserved(IErrorCollect ec, IServiceProvider provider)
    {
      var ioInfo = provider.GetService<INY9TIoInfo>();

      // Only the first entry with this port and feet is examined; a pin absent from the I/O info
      // is not treated as reserved.
      var dup = ioInfo.Pins.FirstOrDefault(o => o.Port == Pin.Port && o.Feet == Pin.Feet);

      if (dup == null) return;

      // Any reserved mode, including the read-only and write-only variants, is an error; every
      // other mode passes silently.
      switch (dup.Mode)
      {
        case PinMode.RESERVED:
        case PinMode.RESERVED_ONLY_READ:
        case PinMode.RESERVED_ONLY_WRITE:
        case PinMode.RESERVED_ONLY_WRITE_BIT:
        case PinMode.RESERVED_ONLY_WRITE_BYTE:
        case PinMode.RESERVED_ONLY_WRITE_NIBBLE:
        case PinMode.RESERVED_ONLY_WRITE_NIBBLE_LOW:
        case PinMode.RESERVED_ONLY_WRITE_NIBBLE_HIGH:
          ec.Add(Location, QCodeErrorId.PinReserved, Pin.ToString());
          break;
      }
    }

    #endregion
  }

  #region クラス

  /// <summary>
  /// Low,High
  /// </summary>
  internal class LowHighPinOutput : PinOutputBase
  {
    private int value;

    public LowHighPinOutput(int value, PinName pin, ITextLocation location)
      : base(pin, location)
    {
      this.value = value;
    }

    public override void CollectInformation(IServiceProvider provider)
    {
    }

    public override int Io1Value
    {
      // Only exactly 1 yields a high Io1 output; 0 or any other number gives 0.
      get { return value == 1 ? 1 : 0; }
    }

    public override int Io2Value
    {
      get { return 0; }
    }

    public override int VioValue
    {
      get { return 0; }

    }

    #region メソッド

    /// <summary>
    /// Runs the PWM, existence and reservation checks in that order, so one bad pin can add several
    /// errors.
    /// </summary>
    public override void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.Validate(ec, provider);
      validatePinExists(ec, provider);
      validatePinReserved(ec, provider);
    }

    #endregion
  }

  #endregion

  #region クラス

  /// <summary>
  /// Vdx
  /// </summary>
  internal class VdxPinOutput : PinOutputBase
  {
    /// <summary>
    /// Name of the VIO signal this output drives; Validate matches it ignoring case.
    /// </summary>
    private string signalName;


    public VdxPinOutput(string signalName, PinName pin, ITextLocation location)
      : base(pin, location)
    {
      this.signalName = signalName;
    }


    public override void CollectInformation(IServiceProvider provider)
    {
      base.CollectInformation(provider);
      var ioInfo = provider.GetService<INY9TIoInfo>();
      var vdxService = provider.GetService<IVdxService>();

      // DIRECT_OUTPUT の定義であれば、Vio定義を収集・出力
      if (ioInfo.Pins.Any(o => o.Mode == PinMode.DIRECT_OUTPUT && o.Name == Pin))
      {
        vdxService.SetPinSignal(Pin, signalName, Location);
      }
    }

    /// <summary>
    /// A Vdx output leaves Io1 at 0 and sets both Io2 and the VIO value to 1.
    /// </summary>
    public override int Io1Value
    {
      get { return 0; }
    }

    public override int Io2Value
    {
      get { return 1; }
    }

    public override int VioValue
    {
      get { return 1; }
    }

    #region メソッド

    public override void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.Validate(ec, provider);
      validatePinExists(ec, provider);
      validatePinReserved(ec, provider);

      var ioInfo = provider.GetService<INY9TIoInfo>();
      var vdxService = provider.GetService<IVdxService>();


      // BGのモードを確認
      var pin = ioInfo.Pins.FirstOrDefault(o => o.Name == Pin);

      // A pin not listed in the I/O info skips all the VIO checks below without reporting an
      // error.
      if (pin == null) return;

      // 出力モードになっていなければエラー
      if (pin.Usage != NY9TSpecialUsage.DIRECT_OUTPUT)
      {
        ec.Add(Location, QCodeErrorId.BgPinNotSet, Pin.ToString());
        // Stops here so that a pin not in direct output use does not also report missing signals.
        return;
      }

      // VIOアクションのこのピンへの割り当てがなければエラー
      if (!vdxService.SignalsOnPin(Pin).Any(o => string.Compare(o.Item1, signalName, true) == 0))
      {
        // The signal must already be registered on this pin; names are compared ignoring case.
        ec.Add(Location, QCodeErrorId.VioNotSet, signalName);
      }

      // signalNameに指定された信号名は、UserPlayModeにAnimがSetされているaliasでなければならない
      foreach (var vioFile in provider.GetService<IVioFileService>().AllVioFiles.Where(o => o.Item2.UserPlayMode.HasFlag(Compiler.Model.QCodeActionFile.ActionPlayMode.Anim)))
      {

        // Only files whose UserPlayMode has Anim are checked, and each failing file adds its own
        // error. A file passes if any label's Label or Name matches signalName ignoring case.
        if (!vioFile.Item2.Labels.Any(o => string.Compare(o.Label, signalName, true) == 0 || string.Compare(o.Name, signalName, true) == 0
          ))
        {
          // Reports the signal together with the name of the file that lacks it.
          ec.Add(Location, QCodeErrorId.VioSignalNotFound, signalName, vioFile.Item1);
        }

      }

    }

    #endregion
  }

  #endregion

  #region クラス

  /// <summary>
  /// 低電圧検出等
  /// </summary>
  internal class UnknownPinOutput : PinOutputBase
  {
    /// <summary>
    /// Used only to name the state in the error text.
    /// </summary>
    private QCodeOutputStateValueType type;


    public UnknownPinOutput(QCodeOutputStateValueType type, PinName pin, ITextLocation location)
      : base(pin, location)
    {
      this.type = type;
    }

    public override void CollectInformation(IServiceProvider provider)
    {
      base.CollectInformation(provider);

    }

    /// <summary>
    /// All three outputs return -1, unlike the 0 and 1 values of the other subclasses.
    /// </summary>
    public override int Io1Value
    {
      get { return -1; }
    }

    public override int Io2Value
    {
      get { return -1; }
    }

    public override int VioValue
    {
      get { return -1; }
    }

    #region メソッド

    public override void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.Validate(ec, provider);
      validatePinExists(ec, provider);

      // Added every time, even when the pin exists, so this output type always adds an error.
      ec.Add(Location, QCodeErrorId.QCODE_022, type.QcText());
    }

    #endregion
  }

  #endregion
}
