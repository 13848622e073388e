/*
 * Converts between an NY4 mask-ROM model and its packed configuration block. Convert reads the
 * wrapped model's pins and chip options and writes them through a RegisterHelper that spans
 * addresses 31 to 74, then returns its bytes. ConvertBack reads the same registers from a block
 * and writes the decoded values back into that same model. ConvertTo and LoadFrom work on a body
 * passed in instead: ConvertTo builds one int word per address and serializes it as bytes, and
 * LoadFrom parses such bytes. The three registers in _ioRegs are shared mutable state: Convert and
 * ConvertBack both reset their Address to 32 and advance it once per pin, so pin i maps to address
 * 32 + i.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Core {
  internal class NY4ConfigBlockConverter : IConfigBlockConverter {
    /// <summary>
    /// The model this converter was built for; ConvertBack mutates this same instance and returns
    /// it rather than creating a new one.
    /// </summary>
    private readonly NY4MaskRom _ny4;

    public NY4ConfigBlockConverter(IMaskRom body) {
      // The `as` cast yields null both for a null argument and for any other IMaskRom type, so
      // both cases end in the ArgumentException below.
      _ny4 = body as NY4MaskRom;
      if (_ny4 == null) {
        throw new ArgumentException("Ny4ConfigBlockConverter: not NY4");
      }
    }

    #region ConfigBlockConverter

    private const uint Vdd_3_0 = 0;
    private const uint Vdd_4_5 = 1;
    /// <summary>
    /// Voltage and ExtOsc share address 31 and differ only in their second and third constructor
    /// arguments; Convert writes Vdd_3_0 or Vdd_4_5 into the first one and always writes Disable
    /// into the second.
    /// </summary>
    private readonly Register _voltageReg = new Register(31, 0, 4, "Voltage");
    private readonly Register _extOscReg = new Register(31, 4, 2, "ExtOsc");

    private const uint Disable = 0;

    private const uint Enable = 1;

    //IO_OPTION
    private const uint NormalIo = 0b100111;
    private const uint SpecialNormalIo = 0b100110;
    private const uint IrOutput = 0b100100;
    private const uint ResetInput = 0b100101;
    /// <summary>
    /// ConvertBack ANDs the whole IO word with this mask before matching option codes, which clears
    /// bits 3 and 4 (PullHigh and PullHighResistor). For example, a word of IrOutput | PullHigh =
    /// 0b101100 masks back to 0b100100 = IrOutput.
    /// </summary>
    private const uint IoOption = 0b11100111;

    /// <summary>
    /// These single-bit values are tested against the full IO word in ConvertBack; Convert writes
    /// the same flags through _ioRegs[1] and _ioRegs[2] as 0/1 values instead.
    /// </summary>
    private const uint PullHigh = 1 << 3;
    private const uint PullHighResistor = 1 << 4;

    /// <summary>
    /// Several registers here share an address with a narrower field (65 with PwmCurrent, 66 with
    /// IrCarry, 71 with the PWM buffer and pointer fields, 72 and 74 with the NY4PC switches).
    /// Convert sets the full-width registers before the narrower ones that share their address, so
    /// the field values are written last.
    /// </summary>
    private readonly Register _algopReg = new Register(64, 0, 16, "AlgOp");

    private readonly Register _audopReg = new Register(65, 0, 16, "AudOp");

    //Pwm current
    private const uint PwmNormal = 0;
    private const uint PwmLarge = 2;
    private readonly Register _pwmCurrentReg = new Register(65, 0, 2, "PwmCurrent");

    private readonly Register _sysopReg = new Register(66, 0, 16, "SysOp");

    //Ir freq control
    private const uint FQ_31_24 = 0b111_11;
    private const uint FQ_32_25 = 0b111_10;
    private const uint FQ_33_33 = 0b111_01;
    private const uint FQ_34_48 = 0b111_00;
    private const uint FQ_35_72 = 0b110_11;
    private const uint FQ_37_04 = 0b110_10;
    private const uint FQ_38_46 = 0b110_01;
    private const uint FQ_40 = 0b110_00;
    private const uint FQ_41_67 = 0b101_11;
    private const uint FQ_43_48 = 0b101_10;
    private const uint FQ_45_46 = 0b101_01;
    private const uint FQ_47_62 = 0b101_00;
    private const uint FQ_50 = 0b100_11;
    private const uint FQ_52_63 = 0b100_10;
    private const uint FQ_55_56 = 0b100_01;
    private const uint FQ_58_82 = 0b010_000;
    private const uint FQ_62_5 = 0b001_111;
    private const uint FQ_66_67 = 0b001_110;
    private const uint FQ_71_43 = 0b001_101;
    private const uint FQ_76_92 = 0b001_100;
    private const uint FQ_83_33 = 0b001_011;
    private const uint FQ_90_9 = 0b001_010;
    private const uint FQ_100 = 0b001_001;
    private const uint FQ_111_1 = 0b001_000;
    private const uint FQ_125 = 0b000111;
    private const uint FQ_142_9 = 0b000110;
    private const uint FQ_166_7 = 0b000101;
    private const uint FQ_200 = 0b000100;
    private const uint FQ_250 = 0b000011;
    private const uint FQ_333_3 = 0b000010;
    private const uint FQ_500 = 0b000001;
    private const uint FQ_1000 = 0b000000;
    private readonly Register _irCarryReg = new Register(66, 3, 1, "IrCarry");

    private readonly Register _ioopReg = new Register(67, 0, 5, "IoOp");
    /// <summary>
    /// These Register objects have their Address rewritten during every Convert and ConvertBack, so
    /// calls on one converter instance must not overlap.
    /// </summary>
    private Register[] _ioRegs = new Register[] {
      new Register(32, 0, 16, "IoOption"),
      new Register(32, 3, 1, "PullHigh"),
      new Register(32, 4, 1, "PullHighResistor")
    };

    /// <summary>
    /// Fixed values that Convert writes into the AlgOp, AudOp, SysOp, RmOp and LvOp registers at
    /// addresses 64 to 69; ConvertBack never reads them back.
    /// </summary>
    private const uint Algop = 0b111111;
    private const uint Audop = 0b110000;
    private const uint Sysop = 0b10111;
    private const uint Rmop = 0b1111110;
    private const uint Lvop = 0b1000111;
    private readonly Register _rmopReg = new Register(68, 0, 16, "RmOp");
    private readonly Register _lvopReg = new Register(69, 0, 16, "LvOp");

    private readonly Register _extendedData46 = new Register(70, 0, 16, "Extended data at 0x46");

    private readonly Register _extendedData47 = new Register(71, 0, 16, "Extended data at 0x47");
    private readonly Register _pwmBufferReg = new Register(71, 0, 4, "Pwm buffer size");

    //Pointer size
    private const uint Ptr15Bit = 2;
    private const uint Ptr18Bit = 3;
    private const uint Ptr19Bit = 1;
    private readonly Register _ptrReg = new Register(71, 4, 2, "Pointer ?-bit");
    private readonly Register _extendedData48 = new Register(72, 0, 16, "Extended data at 0x48");

    private readonly Register _volumeControlReg = new Register(72, 4, 1, "4 level VOL En/Dis");

    private readonly Register _lvdReg = new Register(72, 5, 1, "Low Voltage Detection En/Dis");
    private readonly Register _extendedData49 = new Register(73, 0, 16, "Extended data at 0x49");
    private readonly Register _extendedData4A = new Register(74, 0, 16, "Extended data at 0x4A");
    private readonly Register _p10BReg = new Register(74, 5, 1, "Pseudo 10 bit PWM En/Dis");

    public byte[] Convert() {
      // 31 and 74 are the lowest and highest register addresses this converter writes.
      var helper = new RegisterHelper(31, 74, 0, true);

      //Set IO_Options 32~63
      foreach (var ioReg in _ioRegs) {
        // Resetting to 32 is needed because the previous call left the addresses advanced past the
        // last pin.
        ioReg.Address = 32;
      }
      for (var i = 0; i < _ny4.Pins.Count; i++) {
        // Every pin must be an NY4MicronPin; a different pin type makes cmPin null and the switch
        // below throws.
        var cmPin = _ny4.Pins[i] as NY4MicronPin;
        // Only IR_TX, RESET and BIDIR pins are encoded. A BIDIR pin that can also act as IR_TX or
        // RESET gets SpecialNormalIo, while a plain BIDIR pin gets NormalIo. Any other type, such
        // as INPUT or OUTPUT, throws InvalidEnumArgumentException.
        switch (cmPin.Type) {
          case MicronPinType.IR_TX:
            helper.Set(_ioRegs[0], IrOutput);
            break;
          case MicronPinType.RESET:
            helper.Set(_ioRegs[0], ResetInput);
            break;
          case MicronPinType.BIDIR:
            if (cmPin.Supports(MicronPinFunction.IR_TX) || cmPin.Supports(MicronPinFunction.RESET)) {
              helper.Set(_ioRegs[0], SpecialNormalIo);
            }
            else {
              helper.Set(_ioRegs[0], NormalIo);
            }
            break;
          default: throw new InvalidEnumArgumentException("PinType and Options");

        }
        helper.Set(_ioRegs[1], cmPin.InputType == MicronPinInputType.PULL_HIGH ? Enable : Disable);
        // The resistor flag is Enable only for K390; every other PullHighR value writes Disable.
        helper.Set(_ioRegs[2], cmPin.PullHighR == PullHighR.K390 ? Enable : Disable);
        foreach (var ioReg in _ioRegs) {
          // Advance all three registers together so that the option, pull-high and resistor fields
          // for the next pin land on the next address.
          ioReg.Address++;
        }
      }
      helper.Set(_algopReg, Algop);
      helper.Set(_audopReg, Audop);
      helper.Set(_sysopReg, Sysop);
      helper.Set(_rmopReg, Rmop);
      helper.Set(_lvopReg, Lvop);
      // The extended words 0x46 to 0x4A all start at 0x3FF; for NY4PC chips, the block further
      // down then overwrites fields inside 71, 72 and 74.
      helper.Set(_extendedData46, 0x3FF);
      helper.Set(_extendedData47, 0x3FF);
      helper.Set(_extendedData48, 0x3FF);
      helper.Set(_extendedData49, 0x3FF);
      helper.Set(_extendedData4A, 0x3FF);

      // Only the two listed voltages are encodable; any other VddVoltage value throws
      // ArgumentOutOfRangeException before any IR settings are written.
      switch (_ny4.Vdd) {
        case VddVoltage.V3_0:
          helper.Set(_voltageReg, Vdd_3_0);
          break;
        case VddVoltage.V4_5:
          helper.Set(_voltageReg, Vdd_4_5);
          break;
        default:
          throw new ArgumentOutOfRangeException("Vdd");
      }
      helper.Set(_extOscReg, Disable);
      helper.Set(_pwmCurrentReg, (_ny4.PwmCurrent == PwmCurrent.LARGE) ? PwmLarge : PwmNormal);

      // FREQ_37_04 has no case of its own up here; it shares the default branch, so it and any
      // IrFreq value not listed are written as FQ_37_04.
      switch (_ny4.IrFreq) {
        case IrFreq.FREQ_31_25:
          helper.Set(_ioopReg, FQ_31_24);
          break;
        case IrFreq.FREQ_32_26:
          helper.Set(_ioopReg, FQ_32_25);
          break;
        case IrFreq.FREQ_33_33:
          helper.Set(_ioopReg, FQ_33_33);
          break;
        case IrFreq.FREQ_34_48:
          helper.Set(_ioopReg, FQ_34_48);
          break;
        case IrFreq.FREQ_35_71:
          helper.Set(_ioopReg, FQ_35_72);
          break;
        case IrFreq.FREQ_38_46:
          helper.Set(_ioopReg, FQ_38_46);
          break;
        case IrFreq.FREQ_40:
          helper.Set(_ioopReg, FQ_40);
          break;
        case IrFreq.FREQ_41_67:
          helper.Set(_ioopReg, FQ_41_67);
          break;
        case IrFreq.FREQ_43_48:
          helper.Set(_ioopReg, FQ_43_48);
          break;
        case IrFreq.FREQ_45_46:
          helper.Set(_ioopReg, FQ_45_46);
          break;
        case IrFreq.FREQ_47_62:
          helper.Set(_ioopReg, FQ_47_62);
          break;
        case IrFreq.FREQ_50:
          helper.Set(_ioopReg, FQ_50);
          break;
        case IrFreq.FREQ_52_63:
          helper.Set(_ioopReg, FQ_52_63);
          break;
        case IrFreq.FREQ_55_56:
          helper.Set(_ioopReg, FQ_55_56);
          break;
        case IrFreq.FREQ_58_82:
          helper.Set(_ioopReg, FQ_58_82);
          break;
        case IrFreq.FREQ_62_50:
          helper.Set(_ioopReg, FQ_62_5);
          break;
        case IrFreq.FREQ_66_67:
          helper.Set(_ioopReg, FQ_66_67);
          break;
        case IrFreq.FREQ_71_43:
          helper.Set(_ioopReg, FQ_71_43);
          break;
        case IrFreq.FREQ_76_92:
          helper.Set(_ioopReg, FQ_76_92);
          break;
        case IrFreq.FREQ_83_33:
          helper.Set(_ioopReg, FQ_83_33);
          break;
        case IrFreq.FREQ_90_91:
          helper.Set(_ioopReg, FQ_90_9);
          break;
        case IrFreq.FREQ_100:
          helper.Set(_ioopReg, FQ_100);
          break;
        case IrFreq.FREQ_111_11:
          helper.Set(_ioopReg, FQ_111_1);
          break;
        case IrFreq.FREQ_125:
          helper.Set(_ioopReg, FQ_125);
          break;
        case IrFreq.FREQ_142_86:
          helper.Set(_ioopReg, FQ_142_9);
          break;
        case IrFreq.FREQ_166_67:
          helper.Set(_ioopReg, FQ_166_7);
          break;
        case IrFreq.FREQ_200:
          helper.Set(_ioopReg, FQ_200);
          break;
        case IrFreq.FREQ_250:
          helper.Set(_ioopReg, FQ_250);
          break;
        case IrFreq.FREQ_333_33:
          helper.Set(_ioopReg, FQ_333_3);
          break;
        case IrFreq.FREQ_500:
          helper.Set(_ioopReg, FQ_500);
          break;
        case IrFreq.FREQ_1000:
          helper.Set(_ioopReg, FQ_1000);
          break;
        case IrFreq.FREQ_37_04:
        default:
          helper.Set(_ioopReg, FQ_37_04);
          break;
      }

      helper.Set(_irCarryReg, _ny4.IrCarry == IrCarry.HIGH ? Enable : Disable);

      // The PWM buffer, pointer-size, volume, LVD and pseudo-10-bit fields are written only for
      // the NY4PC series; other series keep the 0x3FF written above in those words.
      if (_ny4.Series == ChipSeries.NY4PC) {
        // This writes the value of FQ_62_5 (0b001111) into the PWM buffer field.
        helper.Set(_pwmBufferReg, FQ_62_5);
        uint tmpV = Ptr18Bit;
        // The thresholds are checked in the order they are added, largest first, against the
        // highest word address RomSizeInWord - 1. For example, 0x80000 words gives 0x7FFFF ≥
        // 0x40000, so Ptr19Bit; 0x40000 words gives 0x3FFFF, which fails the first test and passes
        // 0x20000, so Ptr18Bit; and anything smaller keeps the Ptr18Bit default.
        var dic = new System.Collections.Generic.Dictionary<uint, uint>();
        dic.Add(0x40000, Ptr19Bit);
        dic.Add(0x20000, Ptr18Bit);
        foreach (var item in dic) {
          if (_ny4.RomSizeInWord - 1 >= item.Key) {
            tmpV = item.Value;
            break;
          }
        }
        helper.Set(_ptrReg, tmpV);

        // These three fields are inverted: an ENABLE option stores Disable (0), and DISABLE stores
        // Enable (1). ConvertBack inverts them again, so a value survives the round trip.
        helper.Set(_volumeControlReg, (_ny4.VolumeControl == OptionSwitch.ENABLE ? Disable : Enable));
        helper.Set(_lvdReg, (_ny4.Lvd == OptionSwitch.ENABLE ? Disable : Enable));
        helper.Set(_p10BReg, _ny4.Pseudo10BitPwm == OptionSwitch.ENABLE ? Disable : Enable);
      }
      return helper.ToBytes();
    }

    /// <summary>
    /// Reads a block whose base address is 31, starting at index. Only voltage, PWM current, IR
    /// frequency, IR carry, the NY4PC switches and the pin options are decoded into _ny4; all its
    /// other properties keep their current values.
    /// </summary>
    public IMaskRom ConvertBack(byte[] block, int index) {
      var helper = new RegisterHelper(block, index, 31, true);

      // Any stored voltage code other than Vdd_4_5 is read as V3_0.
      if (helper.Get(_voltageReg) == Vdd_4_5) {
        _ny4.Vdd = VddVoltage.V4_5;
      }
      else {
        _ny4.Vdd = VddVoltage.V3_0;
      }
      // When the chip lacks LARGE_PWM, the stored PWM bits are ignored and PwmCurrent keeps its
      // previous value.
      if (_ny4.Supports(HardwareFunction.LARGE_PWM)) {
        _ny4.PwmCurrent = (helper.Get(_pwmCurrentReg) == PwmLarge) ? PwmCurrent.LARGE : PwmCurrent.NORMAL;
      }

      var irFreq = helper.Get(_ioopReg);
      // The position of the default label among the cases does not matter here. Any code not
      // listed, including the 6-bit FQ_58_82 value if the register returns fewer bits, decodes as
      // FREQ_37_04.
      switch (irFreq) {
        case FQ_1000:
          _ny4.IrFreq = IrFreq.FREQ_1000;
          break;
        case FQ_500:
          _ny4.IrFreq = IrFreq.FREQ_500;
          break;
        case FQ_333_3:
          _ny4.IrFreq = IrFreq.FREQ_333_33;
          break;
        case FQ_250:
          _ny4.IrFreq = IrFreq.FREQ_250;
          break;
        case FQ_200:
          _ny4.IrFreq = IrFreq.FREQ_200;
          break;
        case FQ_166_7:
          _ny4.IrFreq = IrFreq.FREQ_166_67;
          break;
        case FQ_142_9:
          _ny4.IrFreq = IrFreq.FREQ_142_86;
          break;
        case FQ_125:
          _ny4.IrFreq = IrFreq.FREQ_125;
          break;
        case FQ_111_1:
          _ny4.IrFreq = IrFreq.FREQ_111_11;
          break;
        case FQ_100:
          _ny4.IrFreq = IrFreq.FREQ_100;
          break;
        case FQ_90_9:
          _ny4.IrFreq = IrFreq.FREQ_90_91;
          break;
        case FQ_83_33:
          _ny4.IrFreq = IrFreq.FREQ_83_33;
          break;
        case FQ_76_92:
          _ny4.IrFreq = IrFreq.FREQ_76_92;
          break;
        case FQ_71_43:
          _ny4.IrFreq = IrFreq.FREQ_71_43;
          break;
        case FQ_66_67:
          _ny4.IrFreq = IrFreq.FREQ_66_67;
          break;
        case FQ_62_5:
          _ny4.IrFreq = IrFreq.FREQ_62_50;
          break;
        case FQ_58_82:
          _ny4.IrFreq = IrFreq.FREQ_58_82;
          break;
        case FQ_55_56:
          _ny4.IrFreq = IrFreq.FREQ_55_56;
          break;
        case FQ_52_63:
          _ny4.IrFreq = IrFreq.FREQ_52_63;
          break;
        case FQ_50:
          _ny4.IrFreq = IrFreq.FREQ_50;
          break;
        case FQ_47_62:
          _ny4.IrFreq = IrFreq.FREQ_47_62;
          break;
        case FQ_45_46:
          _ny4.IrFreq = IrFreq.FREQ_45_46;
          break;
        case FQ_43_48:
          _ny4.IrFreq = IrFreq.FREQ_43_48;
          break;
        case FQ_41_67:
          _ny4.IrFreq = IrFreq.FREQ_41_67;
          break;
        case FQ_40:
          _ny4.IrFreq = IrFreq.FREQ_40;
          break;
        case FQ_38_46:
          _ny4.IrFreq = IrFreq.FREQ_38_46;
          break;
        case FQ_37_04:
        default:
          _ny4.IrFreq = IrFreq.FREQ_37_04;
          break;
        case FQ_35_72:
          _ny4.IrFreq = IrFreq.FREQ_35_71;
          break;
        case FQ_34_48:
          _ny4.IrFreq = IrFreq.FREQ_34_48;
          break;
        case FQ_33_33:
          _ny4.IrFreq = IrFreq.FREQ_33_33;
          break;
        case FQ_32_25:
          _ny4.IrFreq = IrFreq.FREQ_32_26;
          break;
        case FQ_31_24:
          _ny4.IrFreq = IrFreq.FREQ_31_25;
          break;
      }

      var irCarry = helper.Get(_irCarryReg);
      _ny4.IrCarry = irCarry == Enable ? IrCarry.HIGH : IrCarry.LOW;

      if (_ny4.Series == ChipSeries.NY4PC) {
        _ny4.VolumeControl = helper.Get(_volumeControlReg) == Enable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
        _ny4.Lvd = helper.Get(_lvdReg) == Enable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
        // This test uses Disable where the two lines above use Enable, but the mapping is the
        // same: a stored 0 means ENABLE.
        _ny4.Pseudo10BitPwm = helper.Get(_p10BReg) == Disable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
      }

      //Set IO_Options 32~63
      foreach (var ioReg in _ioRegs) {
        ioReg.Address = 32;
      }
      // The pin loop assumes the model holds the same number of pins as when the block was
      // written; each pin reads address 32 + i through the full 16-bit IoOption register.
      for (var i = 0; i < _ny4.Pins.Count; i++) {
        var cmPin = _ny4.Pins[i] as NY4MicronPin;
        var data = helper.Get((_ioRegs[0]));
        // For example, NormalIo | PullHigh | PullHighResistor = 0b111111 masks to 0b100111. That
        // matches neither IrOutput nor ResetInput, so the pin becomes BIDIR, with PULL_HIGH and
        // K390.
        var opbits = data & IoOption;
        switch (opbits) {
          case IrOutput:
            cmPin.Type = MicronPinType.IR_TX;
            break;
          case ResetInput:
            cmPin.Type = MicronPinType.RESET;
            break;
          // NormalIo and SpecialNormalIo both decode to BIDIR, so the "also supports IR_TX/RESET"
          // distinction made in Convert comes back only as the pin's type.
          default:
            cmPin.Type = MicronPinType.BIDIR;
            break;
        }
        var inputtypebits = data & PullHigh;
        cmPin.InputType = inputtypebits == PullHigh ? MicronPinInputType.PULL_HIGH : MicronPinInputType.FLOATING;

        var phbits = data & PullHighResistor;
        // A clear resistor bit is read as M100, even though Convert writes Disable for every value
        // other than K390.
        cmPin.PullHighR = phbits == PullHighResistor ? PullHighR.K390 : PullHighR.M100;
        foreach (var ioReg in _ioRegs) {
          ioReg.Address++;
        }
      }
      return _ny4;
    }

    /// <summary>
    /// Builds one int per address from the body's ReservedRomStartAddress up to 72, at index
    /// address - cw_start_address. For example, a start of 31 gives 72 - 31 + 1 = 42 words. The
    /// start must not exceed 31, because word 31 is always written.
    /// </summary>
    public byte[] ConvertTo(IMicronMaskRom mbody) {
      var body = mbody as NY4MaskRom;

      if (body == null) {
        throw new ArgumentException("NY4ConfigBlockConverter only accepts NY4MicronMaskRom!");
      }
      int cw_start_address = body.ReservedRomStartAddress;    //较大的用于配置的数据的起始位置
      // The +1 makes address 72 itself part of the array.
      int length = 72 - cw_start_address + 1;

      int[] words = new int[length];

      //Fill all configration values with default word first.
      for (int i = 0; i < words.Length; i++) {
        // Addresses that nothing below writes, that is, those below 31 when the start is lower,
        // keep DefaultWord.
        words[i] = body.DefaultWord;
      }
      for (int i = 0; i < body.Pins.Count; i++) {
        var cmPin = body.Pins[i] as NY4MicronPin;
        //IO_OPTION_PT_0
        words[(32 + i) // 配置信息起始地址
              - cw_start_address] = 0b_0100_0000; //固定值
        if (cmPin.Type == MicronPinType.OUTPUT && cmPin.OutputInitial == OutputInitial.LOW) {
          // OR-ing 0 leaves the word at 0x40; this branch exists so that OUTPUT/LOW does not fall
          // through to the later tests.
          words[(32 + i) - cw_start_address] |= 0;    //NormalIo_Low
        }
        else if (cmPin.Type == MicronPinType.IR_TX && cmPin.OutputInitial == OutputInitial.LOW) {
          words[(32 + i) - cw_start_address] |= 1; //IrIo_low
        }
        else if (cmPin.Type == MicronPinType.OUTPUT && cmPin.OutputInitial == OutputInitial.HIGH) {
          words[(32 + i) - cw_start_address] |= 2; //NormalIo_High
        }
        else if (cmPin.Type == MicronPinType.IR_TX && cmPin.OutputInitial == OutputInitial.HIGH) {
          words[(32 + i) - cw_start_address] |= 3; //IrIo_High
        }
        else if (cmPin.Type == MicronPinType.INPUT && cmPin.InputType == MicronPinInputType.FLOATING) {
          words[(32 + i) - cw_start_address] |= 4; //NormalInput_Floating
        }
        else if (cmPin.Type == MicronPinType.RESET && cmPin.InputType == MicronPinInputType.FLOATING) {
          words[(32 + i) - cw_start_address] |= 5; //ResetInput_Floating
        }
        else if (cmPin.Type == MicronPinType.INPUT && cmPin.InputType == MicronPinInputType.PULL_HIGH) {
          words[(32 + i) - cw_start_address] |= 6; //NormalInput_PullHigh
        }
        else if (cmPin.Type == MicronPinType.RESET && cmPin.InputType == MicronPinInputType.PULL_HIGH) {
          words[(32 + i) - cw_start_address] |= 7; //ResetInput_PullHigh
        }
        else if (cmPin.Type == MicronPinType.BIDIR && cmPin.InputType == MicronPinInputType.FLOATING) {
          words[(32 + i) - cw_start_address] |= 0b1010;    //SpecialIo_Floating
        }
        else if (cmPin.Type == MicronPinType.BIDIR && cmPin.InputType == MicronPinInputType.PULL_HIGH) {
          words[(32 + i) - cw_start_address] |= 8;   //SpecialIo_PullHigh
        }
        // Large sink is bit 4 and is independent of the mode bits, so it can be combined with any
        // of them.
        if (cmPin.LargeSink == OptionSwitch.ENABLE)
          words[(32 + i) - cw_start_address] |= (1 << 4);
      }

      // Word 31 holds only the voltage code, which replaces its default word.
      if (body.Vdd == VddVoltage.V3_0) {
        words[31 - cw_start_address] = (int)Vdd_3_0;
      }
      else {
        words[31 - cw_start_address] = (int)Vdd_4_5;
      }

      // Pin slots beyond the body's pin count, up to address 63, are forced to 0. For example, 20
      // pins leaves addresses 52 to 63 at zero.
      for (int i = 32 + body.Pins.Count; i < 64; i++) {
        words[i - cw_start_address] = 0;
      }

      // Only NY5AA gets its own values for words 64 and 65; every other series shares the second
      // pair.
      if (body.Series == ChipSeries.NY5AA) {
        words[64 - cw_start_address] = 0b0011_0011;
        words[65 - cw_start_address] = 0b0101;
      }
      else {
        words[64 - cw_start_address] = 0b1101_1101;
        words[65 - cw_start_address] = 0b1101_1101;
      }

      words[66 - cw_start_address] = 0b11_0001_0010;
      if (body.PwmCurrent == PwmCurrent.LARGE) {
        // Bit 7 marks large PWM current: 0b11_0001_0010 becomes 0b11_1001_0010.
        words[66 - cw_start_address] |= (1 << 7);
      }

      words[67 - cw_start_address] = 0b1101_0101;


      words[68 - cw_start_address] = 0b1000_0000;
      // Only these seven frequencies set low bits in word 68; any other IrFreq leaves it at
      // 0b1000_0000 plus the carry bit.
      switch (body.IrFreq) {
        case IrFreq.FREQ_37_04:
          words[68 - cw_start_address] |= 0b1_1010;
          break;
        case IrFreq.FREQ_38_46:
          words[68 - cw_start_address] |= 0b1_1001;
          break;
        case IrFreq.FREQ_40:
          words[68 - cw_start_address] |= 0b1_1000;
          break;
        case IrFreq.FREQ_41_67:
          words[68 - cw_start_address] |= 0b1_0111;
          break;
        case IrFreq.FREQ_43_48:
          words[68 - cw_start_address] |= 0b1_0110;
          break;
        case IrFreq.FREQ_45_46:
          words[68 - cw_start_address] |= 0b1_0101;
          break;
        case IrFreq.FREQ_55_56:
          words[68 - cw_start_address] |= 0b1_0001;
          break;
      }
      if (body.IrCarry == IrCarry.HIGH) {
        // IR carry HIGH is bit 5 of the same word as the frequency code.
        words[68 - cw_start_address] |= (1 << 5);
      }

      words[69 - cw_start_address] = 0b0010_0000;
      // Word 69 becomes 0x21 for NY5AA and 0x23 for every other series.
      words[69 - cw_start_address] |= (body.Series == ChipSeries.NY5AA ? 1 : 3);

      //签名字符串
      words[70 - cw_start_address] = 0x0E;
      // Word 71 is chosen by series, and two NY5B ids override it inside the first group. A series
      // not listed here leaves word 71 at DefaultWord.
      switch (body.Series) {
        case ChipSeries.NY5AA:
        case ChipSeries.NY5BA:
        case ChipSeries.NY5AB:
        case ChipSeries.NY5BB:
        case ChipSeries.NY5AC:
        case ChipSeries.NY5BC:
          if ((body.Id == MaskRomId.NY5B018A) || (body.Id == MaskRomId.NY5B025A)) {
            words[71 - cw_start_address] = 0x173;   // _rrcf NY5A四个series
          }
          else {
            words[71 - cw_start_address] = 0x16F;   // _rrcf NY5A四个series
          }
          break;
        case ChipSeries.NY5CA:
        case ChipSeries.NY5CB:
        case ChipSeries.NY5CC:
          words[71 - cw_start_address] = 0x15F;   //_rf0 NY5C 四个 serie
          break;
        case ChipSeries.NY5CA_2:
        case ChipSeries.NY5CB_2:
          words[71 - cw_start_address] = 0x163;   //_rf0 NY5C 两个新系列
          break;
      }

      words[72 - cw_start_address] = 0x1;   // SingleMode

      var bytes = new byte[words.Length * 2];
      for (int i = 0; i < words.Length; ++i) {
        unchecked {
          // Each word is stored low byte first, and bits above 15 are dropped; for example, 0x16F
          // becomes 0x6F followed by 0x01.
          bytes[i * 2] = (byte)(words[i] & 0xFF);
          bytes[i * 2 + 1] = (byte)(words[i] >> 8 & 0xFF);
        }
      }
      return bytes;
    }

    /// <summary>
    /// Parses a byte block into a body that must be an NY5MaskRom, treating words[0] as address 31
    /// (pin i is read from words[i + 1]). It sets pin types, pin resistors, large sink, IR carry,
    /// system clock and the body's PullHighR, and returns true whenever it finishes; mbody itself
    /// is never reassigned.
    /// </summary>
    public bool LoadFrom(byte[] bytes, ref IMicronMaskRom mbody) {
      var body = mbody as NY5MaskRom;

      if (body == null) {
        throw new ArgumentException("NY4ConfigBlockConverter only accepts NY4MicronMaskRom!");
      }
      int[] words = new int[bytes.Length / 2];
      for (int i = 0; i < bytes.Length / 2; i++) {
        // Words are rebuilt low byte first, matching ConvertTo; with an odd byte count, the last
        // byte is ignored.
        words[i] = (bytes[i * 2] + (bytes[i * 2 + 1] << 8));
      }
      for (int i = 0; i < body.Pins.Count; i++) {
        var cmPin = body.Pins[i] as NY4MicronPin;
        // Only the low two bits choose the type; the value 0b11 matches no case and leaves the
        // pin's Type as it was.
        switch (words[32 + i - 31] & 0b011) {
          case 0b010:
            cmPin.Type = MicronPinType.BIDIR;
            break;
          case 0b000:
            cmPin.Type = MicronPinType.IR_TX;
            break;
          case 0b001:
            cmPin.Type = MicronPinType.RESET;
            break;
        }
        cmPin.PullHighR = (words[32 + i - 31] & 0b100) == 0b100 ? PullHighR.K390 : PullHighR.M100;
        // In this layout, bit 2 is the resistor flag and bit 3 is large sink.
        cmPin.LargeSink = (words[32 + i - 31] & (1 << 3)) == (1 << 3) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
      }
      // Bit 6 of words[33] set means LOW carry, and a clear bit means HIGH.
      body.IrCarry = (words[33] & (1 << 6)) == (1 << 6) ? IrCarry.LOW : IrCarry.HIGH;
      var systemClockBit = ((words[34] >> 3) & 0b011);
      // Bits 3 and 4 of words[34] select the clock; the value 3 matches no case and leaves
      // SystemClock unchanged.
      switch (systemClockBit) {
        case 0:
          body.SystemClock = SystemClock.CLOCK_1MHZ;
          break;

        case 1:
          body.SystemClock = SystemClock.CLOCK_2MHZ;
          break;

        case 2:
          body.SystemClock = SystemClock.CLOCK_4MHZ;
          break;
      }

      // This is the body-level PullHighR, separate from the per-pin values: bit 5 of words[35] set
      // gives M100, and a clear bit gives K390.
      body.PullHighR = (words[35] & (1 << 5)) == (1 << 5) ? PullHighR.M100 : PullHighR.K390;
      return true;
    }

    #endregion ConfigBlockConverter

  }
}
