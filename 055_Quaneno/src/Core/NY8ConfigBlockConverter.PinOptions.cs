/*
 * Translates per-pin options of an NY8 mask ROM to and from configuration register bits, using
 * paired Generator and Reader methods. Each Generator walks maskRom.Pins as NY8MicronPin, filters
 * them by port or supported function, and writes bits through a RegisterHelper. Each Reader reads
 * the same bits back into the pins, or into PinsPhr, of the _ny8MaskRom field. Comparator input,
 * small sink and the negative-enable instruction clock are active-low, storing 0 when enabled.
 * Per-pin register groups are indexed by pin.Feet, and ConstantSinkGenerator also writes
 * large-sink bits, so the order in which it and LargeSinkGenerator run matters.
 */
using System.Linq;

namespace Quaneno.Core;

internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
{
    /// <summary>
    /// Marks pins that can output the instruction clock as INST_CLOCK when instClockReg reads 1.
    /// The second Where tests only the register, not the pin, so it keeps either all supporting
    /// pins or none. A 0 leaves pin types as they are; nothing is reset from INST_CLOCK here.
    /// </summary>
    private void InstructionClockOutputPositiveEnableReader(RegisterHelper helper)
    {
        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT))
                     .Where(pin => helper.Get(instClockReg) == 1))
        {
            pin.Type = MicronPinType.INST_CLOCK;
        }
    }

    /// <summary>
    /// Writes the active-low instruction-clock enable from the first pin that supports the
    /// function; every branch leaves the loop on that pin, so later supporting pins are not
    /// examined. If that pin is INST_CLOCK, instClockReg becomes 0. highOscReg is also cleared, but
    /// only when IsSetAllOneBody(maskRom) is true and HighOsc is IRC. Otherwise instClockReg
    /// becomes 1. With no supporting pin, neither register is written.
    /// </summary>
    private void InstructionClockOutputNegativeEnableGenerator(NY8MaskRom maskRom, RegisterHelper helper)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT)))
            if (pin.Type == MicronPinType.INST_CLOCK)
            {
                helper.Set(instClockReg, 0);
                // break ends the foreach, and nothing follows the loop, so the method returns with
                // highOscReg unchanged.
                if (!IsSetAllOneBody(maskRom) || maskRom.HighOsc != OscMode.IRC)
                {
                    break;
                }
                helper.Set(highOscReg, 0);
                return;
            }
            else
            {
                helper.Set(instClockReg, 1);
                return;
            }
    }

    /// <summary>
    /// Reads back what the negative-enable generator writes: a 0 in instClockReg, the value written
    /// for an INST_CLOCK pin, marks every supporting pin as INST_CLOCK. As in the positive reader,
    /// the register test does not depend on the pin, and a 1 leaves pin types unchanged.
    /// </summary>
    private void InstructionClockOutputNegativeEnableReader(RegisterHelper helper)
    {
        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT))
                     .Where(pin => helper.Get(instClockReg) == 0))
        {
            pin.Type = MicronPinType.INST_CLOCK;
        }
    }

    /// <summary>
    /// Writes pwmReg and buzzerReg from the pins supporting PWM1 and buzzer output, only on a mask
    /// ROM that supports PWM_BUZZER_SELECT; without it both filters reject every pin and the
    /// registers are left untouched. Each register is a single bit shared by all pins, so with
    /// several matching pins the last one in Pins order decides. Only ENABLE writes 1; DISABLE and
    /// any other value write 0.
    /// </summary>
    private void PwmBuzzerOutputGenerator(RegisterHelper helper, NY8MaskRom maskRom)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.PWM1_OUTPUT) &&
                                   maskRom.Supports(HardwareFunction.PWM_BUZZER_SELECT)))
            switch (pin.PwmOutput)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(pwmReg, 1);
                    continue;
                default:
                    helper.Set(pwmReg, 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(pwmReg, 0);
                    continue;
            }

        // pwmReg and buzzerReg are separate registers, so running this loop after the PWM loop
        // does not change the PWM bit.
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.BUZZER1_OUTPUT) &&
                                   maskRom.Supports(HardwareFunction.PWM_BUZZER_SELECT)))
            switch (pin.BuzzerOutput)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(buzzerReg, 1);
                    continue;
                default:
                    helper.Set(buzzerReg, 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(buzzerReg, 0);
                    continue;
            }
    }

    /// <summary>
    /// Copies the shared pwmReg and buzzerReg into every matching pin, so all PWM1-capable pins get
    /// the same PwmOutput and all buzzer-capable pins the same BuzzerOutput. Any value other than 1
    /// becomes DISABLE. The PWM_BUZZER_SELECT gate matches the generator, so on a ROM without it
    /// the pins keep their current values.
    /// </summary>
    private void PwmBuzzerOutputReader(RegisterHelper helper)
    {
        foreach (var nY8MicronPin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.PWM1_OUTPUT) &&
                                   _ny8MaskRom.Supports(HardwareFunction.PWM_BUZZER_SELECT)))
        {
            nY8MicronPin.PwmOutput = helper.Get(pwmReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        foreach (var nY8MicronPin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Supports(MicronPinFunction.BUZZER1_OUTPUT) &&
                                   _ny8MaskRom.Supports(HardwareFunction.PWM_BUZZER_SELECT)))
        {
            nY8MicronPin.BuzzerOutput = helper.Get(buzzerReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }
    }

    /// <summary>
    /// Writes one pull-high bit per port from maskRom.PinsPhr. STRONG gives 1, while WEAK, any
    /// other value, or a missing PA or PB entry give 0. portARegister comes from the caller; the PB
    /// and PC registers are fields. A missing PC entry returns without writing portCPullHighReg, so
    /// that bit keeps its previous value.
    /// </summary>
    private void PullHighResistorGenerator(RegisterHelper helper, NY8MaskRom maskRom, Register portARegister)
    {
        if (maskRom.PinsPhr.ContainsKey(MicronPort.PA))
        {
            switch (maskRom.PinsPhr[MicronPort.PA])
            {
                case PullHighR.STRONG:
                    helper.Set(portARegister, 1);
                    break;
                case PullHighR.WEAK:
                    helper.Set(portARegister, 0);
                    break;
                default:
                    helper.Set(portARegister, 0);
                    break;
            }
        }
        else
        {
            helper.Set(portARegister, 0);
        }

        if (maskRom.PinsPhr.ContainsKey(MicronPort.PB))
        {
            switch (maskRom.PinsPhr[MicronPort.PB])
            {
                case PullHighR.STRONG:
                    helper.Set(portBPullHighReg, 1);
                    break;
                case PullHighR.WEAK:
                    helper.Set(portBPullHighReg, 0);
                    break;
                default:
                    helper.Set(portBPullHighReg, 0);
                    break;
            }
        }
        else
        {
            helper.Set(portBPullHighReg, 0);
        }

        if (!maskRom.PinsPhr.ContainsKey(MicronPort.PC))
        {
            return;
        }

        switch (maskRom.PinsPhr[MicronPort.PC])
        {
            case PullHighR.STRONG:
                helper.Set(portCPullHighReg, 1);
                break;
            case PullHighR.WEAK:
                helper.Set(portCPullHighReg, 0);
                break;
            default:
                helper.Set(portCPullHighReg, 0);
                break;
        }
    }

    /// <summary>
    /// Reads the port pull-high bits into _ny8MaskRom.PinsPhr, only for ports that already have an
    /// entry; no key is added. A 1 becomes STRONG and a 0 becomes NONE. Example: PinsPhr {PA: WEAK,
    /// PB: STRONG} is written as bits PA=0, PB=1 and reads back as {PA: NONE, PB: STRONG}.
    /// </summary>
    private void PullHighResistorReader(RegisterHelper helper, Register portARegister)
    {
        if (_ny8MaskRom.PinsPhr.ContainsKey(MicronPort.PA))
        {
            _ny8MaskRom.PinsPhr[MicronPort.PA] = helper.Get(portARegister) == 1 ? PullHighR.STRONG : PullHighR.NONE;
        }

        if (_ny8MaskRom.PinsPhr.ContainsKey(MicronPort.PB))
        {
            _ny8MaskRom.PinsPhr[MicronPort.PB] =
                helper.Get(portBPullHighReg) == 1 ? PullHighR.STRONG : PullHighR.NONE;
        }

        if (!_ny8MaskRom.PinsPhr.ContainsKey(MicronPort.PC))
        {
            return;
        }

        _ny8MaskRom.PinsPhr[MicronPort.PC] = helper.Get(portCPullHighReg) == 1 ? PullHighR.STRONG : PullHighR.NONE;
    }

    /// <summary>
    /// Overload that uses the portALargeSinkRegGroup and portBLargeSinkRegGroup fields for PA and
    /// PB; only the PC group comes from the caller.
    /// </summary>
    private void LargeSinkGenerator(RegisterHelper helper, NY8MaskRom maskRom, Register[] portCRegisterGroup)
    {
        LargeSinkGenerator(helper, maskRom, portALargeSinkRegGroup, portBLargeSinkRegGroup, portCRegisterGroup);
    }

    /// <summary>
    /// Writes one large-sink bit per pin into the group for the pin's port, at index pin.Feet.
    /// ENABLE writes 1; DISABLE or any other value writes 0. There is no length check, so a Feet at
    /// or past a group's length throws IndexOutOfRangeException. Pins on other ports are ignored.
    /// </summary>
    private void LargeSinkGenerator(RegisterHelper helper, NY8MaskRom maskRom, Register[] portARegisterGroup,
        Register[] portBRegisterGroup, Register[] portCRegisterGroup)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
            switch (pin.LargeSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portARegisterGroup[pin.Feet], 1);
                    continue;
                default:
                    helper.Set(portARegisterGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portARegisterGroup[pin.Feet], 0);
                    continue;
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
            switch (pin.LargeSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portBRegisterGroup[pin.Feet], 1);
                    continue;
                default:
                    helper.Set(portBRegisterGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portBRegisterGroup[pin.Feet], 0);
                    continue;
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
            switch (pin.LargeSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portCRegisterGroup[pin.Feet], 1);
                    continue;
                default:
                    helper.Set(portCRegisterGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portCRegisterGroup[pin.Feet], 0);
                    continue;
            }
    }

    /// <summary>
    /// Reads large-sink bits back and separates them from constant sink, since
    /// ConstantSinkGenerator sets both bits for a constant-sink pin. Each pin: large=1 with
    /// constant=0 gives ENABLE; on a ROM without CONSTANT_SINK the large bit alone decides;
    /// otherwise DISABLE. Example: large=1 and constant=1 gives DISABLE when CONSTANT_SINK is
    /// supported, and ENABLE when it is not.
    /// </summary>
    private void LargeSinkReader(RegisterHelper helper, Register[] portCRegisterGroup)
    {
        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
        {
            if (helper.Get(portALargeSinkRegGroup[pin.Feet]) == 1 &&
                helper.Get(portAConstantSinkRegGroup[pin.Feet]) == 0)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (!_ny8MaskRom.Supports(HardwareFunction.CONSTANT_SINK))
            {
                pin.LargeSink = helper.Get(portALargeSinkRegGroup[pin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                pin.LargeSink = OptionSwitch.DISABLE;
            }
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
        {
            if (helper.Get(portBLargeSinkRegGroup[pin.Feet]) == 1 &&
                helper.Get(portBConstantSinkRegGroup[pin.Feet]) == 0)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (!_ny8MaskRom.Supports(HardwareFunction.CONSTANT_SINK))
            {
                pin.LargeSink = helper.Get(portBLargeSinkRegGroup[pin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                pin.LargeSink = OptionSwitch.DISABLE;
            }
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
        {
            // The PC large-sink bit comes from the caller's group, but the PC constant-sink bit
            // always comes from portCConstantSinkRegGroup; both are indexed by the same Feet.
            if (helper.Get(portCRegisterGroup[pin.Feet]) == 1 &&
                helper.Get(portCConstantSinkRegGroup[pin.Feet]) == 0)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (!_ny8MaskRom.Supports(HardwareFunction.CONSTANT_SINK))
            {
                pin.LargeSink = helper.Get(portCRegisterGroup[pin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                pin.LargeSink = OptionSwitch.DISABLE;
            }
        }
    }

    /// <summary>
    /// Encodes four sink levels into a pair of bits per pin, written as large then ultra: large
    /// sink 0,1; ultra sink 1,1; super sink 1,0; none 0,0. LargeSink is tested first, then
    /// UltraSink, then SuperSink. Example: a pin with both UltraSink and SuperSink ENABLE stores
    /// 1,1 because UltraSink wins. The M84A groups are indexed by Feet without length checks.
    /// </summary>
    private void NY8BM84ASinkGenerator(RegisterHelper helper, NY8MaskRom maskRom)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
            if (pin.LargeSink == OptionSwitch.ENABLE)
            {
                helper.Set(portALargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portAUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.UltraSink == OptionSwitch.ENABLE)
            {
                helper.Set(portALargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portAUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.SuperSink == OptionSwitch.ENABLE)
            {
                helper.Set(portALargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portAUltraSinkM84ARegGroup[pin.Feet], 0);
            }
            else
            {
                helper.Set(portALargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portAUltraSinkM84ARegGroup[pin.Feet], 0);
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
            if (pin.LargeSink == OptionSwitch.ENABLE)
            {
                helper.Set(portBLargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portBUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.UltraSink == OptionSwitch.ENABLE)
            {
                helper.Set(portBLargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portBUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.SuperSink == OptionSwitch.ENABLE)
            {
                helper.Set(portBLargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portBUltraSinkM84ARegGroup[pin.Feet], 0);
            }
            else
            {
                helper.Set(portBLargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portBUltraSinkM84ARegGroup[pin.Feet], 0);
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
            if (pin.LargeSink == OptionSwitch.ENABLE)
            {
                helper.Set(portCLargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portCUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.UltraSink == OptionSwitch.ENABLE)
            {
                helper.Set(portCLargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portCUltraSinkM84ARegGroup[pin.Feet], 1);
            }
            else if (pin.SuperSink == OptionSwitch.ENABLE)
            {
                helper.Set(portCLargeSinkM84ARegGroup[pin.Feet], 1);
                helper.Set(portCUltraSinkM84ARegGroup[pin.Feet], 0);
            }
            else
            {
                helper.Set(portCLargeSinkM84ARegGroup[pin.Feet], 0);
                helper.Set(portCUltraSinkM84ARegGroup[pin.Feet], 0);
            }
    }

    /// <summary>
    /// Decodes the bit pairs written by NY8BM84ASinkGenerator and sets ENABLE on the one matching
    /// option. It never writes DISABLE, and a 0,0 pair changes nothing, so options already ENABLE
    /// on a pin stay set. Example: a pin with SuperSink ENABLE that reads 0,1 ends with both
    /// LargeSink and SuperSink ENABLE.
    /// </summary>
    private void NY8BM84ASinkReader(RegisterHelper helper)
    {
        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
        {
            var largeSinkBit = helper.Get(portALargeSinkM84ARegGroup[pin.Feet]);
            var ultraSinkBit = helper.Get(portAUltraSinkM84ARegGroup[pin.Feet]);

            if (largeSinkBit == 0 && ultraSinkBit == 1)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 1)
            {
                pin.UltraSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 0)
            {
                pin.SuperSink = OptionSwitch.ENABLE;
            }
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
        {
            var largeSinkBit = helper.Get(portBLargeSinkM84ARegGroup[pin.Feet]);
            var ultraSinkBit = helper.Get(portBUltraSinkM84ARegGroup[pin.Feet]);

            if (largeSinkBit == 0 && ultraSinkBit == 1)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 1)
            {
                pin.UltraSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 0)
            {
                pin.SuperSink = OptionSwitch.ENABLE;
            }
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
        {
            var largeSinkBit = helper.Get(portCLargeSinkM84ARegGroup[pin.Feet]);
            var ultraSinkBit = helper.Get(portCUltraSinkM84ARegGroup[pin.Feet]);

            if (largeSinkBit == 0 && ultraSinkBit == 1)
            {
                pin.LargeSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 1)
            {
                pin.UltraSink = OptionSwitch.ENABLE;
            }
            else if (largeSinkBit == 1 && ultraSinkBit == 0)
            {
                pin.SuperSink = OptionSwitch.ENABLE;
            }
        }
    }

    /// <summary>
    /// Writes one constant-sink bit per pin and sets opcc to 1 if any PA, PB or PC pin has
    /// ConstantSink ENABLE, or 0 otherwise. An enabled pin also gets its large-sink bit set to 1,
    /// which LargeSinkReader depends on. If LargeSinkGenerator later writes the same large-sink
    /// register, it rewrites that bit from pin.LargeSink. Disabled pins clear only the
    /// constant-sink bit.
    /// </summary>
    private void ConstantSinkGenerator(RegisterHelper helper, NY8MaskRom maskRom, out int opcc)
    {
        // Starting at 0 gives a defined result when no pin is enabled or Pins is empty; later
        // disabled pins never lower it again.
        opcc = 0;

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
            switch (pin.ConstantSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portAConstantSinkRegGroup[pin.Feet], 1);
                    helper.Set(portALargeSinkRegGroup[pin.Feet], 1);
                    opcc = 1;
                    continue;
                default:
                    helper.Set(portAConstantSinkRegGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portAConstantSinkRegGroup[pin.Feet], 0);
                    continue;
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
            switch (pin.ConstantSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portBConstantSinkRegGroup[pin.Feet], 1);
                    helper.Set(portBLargeSinkRegGroup[pin.Feet], 1);
                    opcc = 1;
                    continue;
                default:
                    helper.Set(portBConstantSinkRegGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portBConstantSinkRegGroup[pin.Feet], 0);
                    continue;
            }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
            switch (pin.ConstantSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portCConstantSinkRegGroup[pin.Feet], 1);
                    helper.Set(portCLargeSinkRegGroup[pin.Feet], 1);
                    opcc = 1;
                    continue;
                default:
                    helper.Set(portCConstantSinkRegGroup[pin.Feet], 0);
                    continue;
                case OptionSwitch.DISABLE:
                    helper.Set(portCConstantSinkRegGroup[pin.Feet], 0);
                    continue;
            }
    }

    /// <summary>
    /// Reads each pin's constant-sink bit directly: 1 gives ENABLE and any other value DISABLE,
    /// without consulting the large-sink bits.
    /// </summary>
    private void ConstantSinkReader(RegisterHelper helper)
    {
        foreach (var nY8MicronPin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
        {
            nY8MicronPin.ConstantSink =
                helper.Get(portAConstantSinkRegGroup[nY8MicronPin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        foreach (var nY8MicronPin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
        {
            nY8MicronPin.ConstantSink = helper.Get(portBConstantSinkRegGroup[nY8MicronPin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        foreach (var nY8MicronPin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
        {
            nY8MicronPin.ConstantSink = helper.Get(portCConstantSinkRegGroup[nY8MicronPin.Feet]) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }
    }

    /// <summary>
    /// Writes active-low analog input bits: ENABLE writes 0, while DISABLE or any other value
    /// writes 1. The PA and PC groups come from GetPortAAnalogRegister and GetPortCAnalogRegister,
    /// and the PB group from the caller. Pins whose Feet is at or past a group's length are
    /// skipped, so a short group covers only the low pins. PC is processed only when hasPortC is
    /// true.
    /// </summary>
    private void ComparatorInputGenerator(RegisterHelper helper, NY8MaskRom maskRom, Register[] portBRegisterGroup,
        bool hasPortC)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
        {
            // The group is looked up again for every PA pin, and the same array serves both the
            // Feet bounds check and the write.
            var portAAnalogRegister = GetPortAAnalogRegister(maskRom);

            if (pin.Feet >= portAAnalogRegister.Length)
            {
                continue;
            }

            switch (pin.AnalogInput)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portAAnalogRegister[pin.Feet], 0);
                    break;
                default:
                    helper.Set(portAAnalogRegister[pin.Feet], 1);
                    break;
                case OptionSwitch.DISABLE:
                    helper.Set(portAAnalogRegister[pin.Feet], 1);
                    break;
            }
        }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
            if (pin.Feet < portBRegisterGroup.Length)
                switch (pin.AnalogInput)
                {
                    case OptionSwitch.ENABLE:
                        helper.Set(portBRegisterGroup[pin.Feet], 0);
                        continue;
                    default:
                        helper.Set(portBRegisterGroup[pin.Feet], 1);
                        continue;
                    case OptionSwitch.DISABLE:
                        helper.Set(portBRegisterGroup[pin.Feet], 1);
                        continue;
                }

        if (!hasPortC)
        {
            return;
        }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
        {
            var portCAnalogRegister = GetPortCAnalogRegister(maskRom);

            if (pin.Feet >= portCAnalogRegister.Length)
            {
                continue;
            }

            switch (pin.AnalogInput)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portCAnalogRegister[pin.Feet], 0);
                    break;
                default:
                    helper.Set(portCAnalogRegister[pin.Feet], 1);
                    break;
                case OptionSwitch.DISABLE:
                    helper.Set(portCAnalogRegister[pin.Feet], 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the analog bits with the same inversion, where 0 gives ENABLE and anything else
    /// DISABLE. It applies the generator's length checks and hasPortC gate, so pins outside a group
    /// keep their current AnalogInput.
    /// </summary>
    private void ComparatorInputReader(RegisterHelper helper, Register[] portBRegisterGroup, bool hasPortC)
    {
        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
        {
            var portAAnalogRegister = GetPortAAnalogRegister(_ny8MaskRom);
            if (pin.Feet < portAAnalogRegister.Length)
            {
                pin.AnalogInput = helper.Get(portAAnalogRegister[pin.Feet]) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PB))
            if (pin.Feet < portBRegisterGroup.Length)
            {
                pin.AnalogInput = helper.Get(portBRegisterGroup[pin.Feet]) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

        if (!hasPortC)
        {
            return;
        }

        foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
        {
            var portCAnalogRegister = GetPortCAnalogRegister(_ny8MaskRom);
            if (pin.Feet < portCAnalogRegister.Length)
            {
                pin.AnalogInput = helper.Get(portCAnalogRegister[pin.Feet]) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
        }
    }

    /// <summary>
    /// Writes active-low small-sink bits per pin: ENABLE writes 0, and every other value, DISABLE
    /// included, reaches the default case and writes 1. PA is always processed; PB and PC only when
    /// hasPortB and hasPortC are true. The small-sink groups are indexed by Feet without a length
    /// check.
    /// </summary>
    private void SmallSinkGenerator(RegisterHelper helper, NY8MaskRom maskRom, bool hasPortB, bool hasPortC)
    {
        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PA))
            switch (pin.SmallSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portASmallSinkRegGroup[pin.Feet], 0);
                    continue;
                default:
                    helper.Set(portASmallSinkRegGroup[pin.Feet], 1);
                    continue;
            }

        if (hasPortB)
        {
            foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                         .Where(pin => pin.Port == MicronPort.PB))
                switch (pin.SmallSink)
                {
                    case OptionSwitch.ENABLE:
                        helper.Set(portBSmallSinkRegGroup[pin.Feet], 0);
                        continue;
                    default:
                        helper.Set(portBSmallSinkRegGroup[pin.Feet], 1);
                        continue;
                }
        }

        if (!hasPortC)
        {
            return;
        }

        foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>()
                     .Where(pin => pin.Port == MicronPort.PC))
            switch (pin.SmallSink)
            {
                case OptionSwitch.ENABLE:
                    helper.Set(portCSmallSinkRegGroup[pin.Feet], 0);
                    continue;
                default:
                    helper.Set(portCSmallSinkRegGroup[pin.Feet], 1);
                    continue;
            }
    }
}
