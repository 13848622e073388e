/*
 * Declares, as readonly fields of NY8ConfigBlockConverter, a catalogue of labelled Register
 * descriptors grouped under region headings, plus arrays that collect per-bit Register fields into
 * per-port groups, followed by the constructor and a two-argument ConvertBack. Every Register
 * constructed here takes three integers and a text label. The first integer ranges from 0 to 21,
 * the second from 0 to 15 and the third from 1 to 8, and the second plus the third never exceeds
 * 16. Many fields repeat the exact numbers of other fields and differ only in their label. The
 * constructor accepts only an NY8MaskRom and keeps it in _ny8MaskRom, and ConvertBack forwards to
 * its three-argument overload.
 */
using System;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        #region Global registers
        /// <summary>
        /// configVersion is built from (0, 14, 2). Both entries of externalOscGroup below share the
        /// 14 and the 2, so the three Registers differ only in their first number (0, 1 or 2).
        /// </summary>
        private readonly Register configVersion = new Register(0, 14, 2, "Config Version");
        /// <summary>
        /// The two entries carry the same label and the same second and third numbers, so index 0
        /// and index 1 of this array differ only in first number, 1 versus 2.
        /// </summary>
        private readonly Register[] externalOscGroup = new Register[]{ 
                new Register(1, 14, 2, "High Crystal Oscillator"),
                new Register(2, 14, 2, "High Crystal Oscillator")
        };
        /// <summary>
        /// From here through resetReg every field uses first number 0, and each second number
        /// starts where the previous field's second plus third ends: 0+2=2, 2+1=3, 3+3=6, 6+1=7,
        /// 7+1=8, 8+1=9. The one break is after wdtEventReg, which ends at 10 while resetReg starts
        /// at 11.
        /// </summary>
        private readonly Register highOscReg = new Register(0, 0, 2, "High Oscillator Frequency");
        private readonly Register lowOscReg = new Register(0, 2, 1, "Low Oscillator Frequency");
        private readonly Register ircFreqReg = new Register(0, 3, 3, "High IRC Frequency");
        private readonly Register instClockReg = new Register(0, 6, 1, "Inst Clock");
        private readonly Register instructionClockReg = new Register(0, 7, 1, "Instruction_Period");
        private readonly Register wdtReg = new Register(0, 8, 1, "WDT");
        private readonly Register wdtEventReg = new Register(0, 9, 1, "WDT Event");
        private readonly Register resetReg = new Register(0, 11, 1, "Reset");
        #endregion

        #region M53D options
        /// <summary>
        /// irCurrectReg, irReg and daaoptReg are all built from (0, 12, 1) and differ only in
        /// label. They pick up at 12, where resetReg (11 + 1) ends.
        /// </summary>
        private readonly Register irCurrectReg = new Register(0, 12, 1, "IR Current");
        private readonly Register irReg = new Register(0, 12, 1, "IR to PA.3 / PB.1");
        private readonly Register daaoptReg = new Register(0, 12, 1, "DCY / CY latch or not (force latch)");
        /// <summary>
        /// daaopt50EReg and pwmReg share (0, 13, 1). portAPullHighReg in the 61E region below uses
        /// the same three numbers.
        /// </summary>
        private readonly Register daaopt50EReg = new Register(0, 13, 1, "DCY / CY latch or not (force latch) + halt mode & pb[5:0] is output then turn off smten[5:0]");
        private readonly Register pwmReg = new Register(0, 13, 1, "PWMEN");
        /// <summary>
        /// iHrcFreqSelectReg and iVrcFreqSelectReg start at the same second number as the three
        /// fields above, 12, but take a third number of 2 instead of 1.
        /// </summary>
        private readonly Register iHrcFreqSelectReg = new Register(0, 12, 2, "I_HRC Freq. Select");
        private readonly Register iVrcFreqSelectReg = new Register(0, 12, 2, "IVRC Freq. Select");
        /// <summary>
        /// iVrcFreqX2Reg (14, 1) and iVrcFreqINVReg (15, 1) together cover the same
        /// second-plus-third span as configVersion (14, 2) under first number 0. The span ends at
        /// 16.
        /// </summary>
        private readonly Register iVrcFreqX2Reg = new Register(0, 14, 1, "IVRC Freq. x 2");
        private readonly Register iVrcFreqINVReg = new Register(0, 15, 1, "IVRC Freq. INV");
        /// <summary>
        /// These three fields use first number 1 with second numbers 0, 1 and 2. The M76A and 61E
        /// fields below reuse the same positions under other labels.
        /// </summary>
        private readonly Register pwm5AtPB0OptionReg = new Register(1, 0, 1, "PWM5 at PB.0");
        private readonly Register pwm5AtPB3OptionReg = new Register(1, 1, 1, "PWM5 at PB.3");
        private readonly Register pa4InputTypeReg = new Register(1, 2, 1, "PA.4 Input type");
        #endregion

        #region M76A options
        /// <summary>
        /// buzzerReg uses (1, 0, 1), the same numbers as pwm5AtPB0OptionReg and portBPullHighReg.
        /// </summary>
        private readonly Register buzzerReg = new Register(1, 0, 1, "BUZEN");
        /// <summary>
        /// pwmBuzzerAtPb2Reg, pb1DriveBufferSizeReg and smtEnReg are all built from (1, 1, 1).
        /// </summary>
        private readonly Register pwmBuzzerAtPb2Reg = new Register(1, 1, 1, "PWM Buzzer at PB.2");
        private readonly Register pb1DriveBufferSizeReg = new Register(1, 1, 1, "PB.1 Drive Buffer Size");
        /// <summary>
        /// pb0OutputCurrentBufferSizeReg starts at second number 1 with third number 3. It lines up
        /// with the 51J buffer-size fields at 5 and 9, so the three output-current buffer fields
        /// sit four apart: 1, 5, 9.
        /// </summary>
        private readonly Register pb0OutputCurrentBufferSizeReg = new Register(1, 1, 3, "PB.0 Output Current Buffer Size");
        private readonly Register smtEnReg = new Register(1, 1, 1, "SMT_EN");
        /// <summary>
        /// pb2DriveBufferSizeReg, iHrcFreqAdjustReg and pb3ODReg share (1, 2, 1), the same numbers
        /// as pa4InputTypeReg.
        /// </summary>
        private readonly Register pb2DriveBufferSizeReg = new Register(1, 2, 1, "PB.2 Drive Buffer Size");
        private readonly Register iHrcFreqAdjustReg = new Register(1, 2, 1, "I_HRC Frequency Adjust");
        private readonly Register pb3ODReg = new Register(1, 2, 1, "PB3_OD");
        #endregion

        #region 61E option
        /// <summary>
        /// portAPullHighReg sits under first number 0 at 13. The port B and C pull-high fields move
        /// to first number 1 at second numbers 0 and 1.
        /// </summary>
        private readonly Register portAPullHighReg = new Register(0, 13, 1, "phstrengthA");
        private readonly Register portBPullHighReg = new Register(1, 0, 1, "phstrengthB");
        private readonly Register portCPullHighReg = new Register(1, 1, 1, "phstrengthC");
        #endregion

        #region M84A registers
        /// <summary>
        /// Index n of this array is the port A field named for bit n, for n from 0 to 7. The array
        /// stores whatever those fields hold when this initializer runs.
        /// </summary>
        private readonly Register[] portALargeSinkM84ARegGroup = new Register[]{ 
            portABit0LargeSinkM84AReg, portABit1LargeSinkM84AReg,
            portABit2LargeSinkM84AReg, portABit3LargeSinkM84AReg,
            portABit4LargeSinkM84AReg, portABit5LargeSinkM84AReg,
            portABit6LargeSinkM84AReg, portABit7LargeSinkM84AReg };
        /// <summary>
        /// Same layout as the port A group: eight entries in bit order 0 to 7 for port B.
        /// </summary>
        private readonly Register[] portBLargeSinkM84ARegGroup = new Register[]{ 
            portBBit0LargeSinkM84AReg, portBBit1LargeSinkM84AReg,
            portBBit2LargeSinkM84AReg, portBBit3LargeSinkM84AReg,
            portBBit4LargeSinkM84AReg, portBBit5LargeSinkM84AReg,
            portBBit6LargeSinkM84AReg, portBBit7LargeSinkM84AReg };
        /// <summary>
        /// The port C group holds only six entries, bits 0 to 5. Indexes 6 and 7 therefore throw
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly Register[] portCLargeSinkM84ARegGroup = new Register[]{ 
            portCBit0LargeSinkM84AReg, portCBit1LargeSinkM84AReg,
            portCBit2LargeSinkM84AReg, portCBit3LargeSinkM84AReg,
            portCBit4LargeSinkM84AReg, portCBit5LargeSinkM84AReg };
        #endregion

        #region option of 51J
        /// <summary>
        /// lXtalCurrentEnhance51JReg (1, 3, 1) starts where pa4InputTypeReg (1, 2, 1) ends. The
        /// build-in cap field that follows also uses first number 1.
        /// </summary>
        private readonly Register lXtalCurrentEnhance51JReg = new Register(1, 3, 1, "LXTAL Current Enhance option");
        /// <summary>
        /// Every Register labelled "E_LXT build-in cap" in this file has third number 3. They sit
        /// at four different first/second pairs: (1, 4), (6, 13), (12, 4) and (12, 7).
        /// </summary>
        private readonly Register buildInCap51JReg = new Register(1, 4, 3, "E_LXT build-in cap");
        private readonly Register pb1OutputCurrentBufferSizeReg = new Register(1, 5, 3, "PB.1 Output Current Buffer Size");
        private readonly Register pb2OutputCurrentBufferSizeReg = new Register(1, 9, 3, "PB.2 Output Current Buffer Size");

        /// <summary>
        /// The large-sink and constant-sink groups for ports A and B each hold eight entries, index
        /// n being bit n.
        /// </summary>
        private readonly Register[] portALargeSinkRegGroup = new Register[]{ portABit0LargeSinkReg,portABit1LargeSinkReg,
            portABit2LargeSinkReg,portABit3LargeSinkReg,portABit4LargeSinkReg,portABit5LargeSinkReg,portABit6LargeSinkReg,
            portABit7LargeSinkReg };
        private readonly Register[] portAConstantSinkRegGroup = new Register[]{ portABit0ConstantSinkReg,portABit1ConstantSinkReg,
            portABit2ConstantSinkReg,portABit3ConstantSinkReg,portABit4ConstantSinkReg,portABit5ConstantSinkReg,portABit6ConstantSinkReg,
            portABit7ConstantSinkReg };
        private readonly Register[] portBLargeSinkRegGroup = new Register[]{ portBBit0LargeSinkReg,portBBit1LargeSinkReg,
            portBBit2LargeSinkReg,portBBit3LargeSinkReg,portBBit4LargeSinkReg,portBBit5LargeSinkReg,portBBit6LargeSinkReg,
            portBBit7LargeSinkReg };
        private readonly Register[] portBConstantSinkRegGroup = new Register[]{ portBBit0ConstantSinkReg,portBBit1ConstantSinkReg,
            portBBit2ConstantSinkReg,portBBit3ConstantSinkReg,portBBit4ConstantSinkReg,portBBit5ConstantSinkReg,portBBit6ConstantSinkReg,
            portBBit7ConstantSinkReg };
        /// <summary>
        /// The port C large-sink and constant-sink groups hold two entries each, so only indexes 0
        /// and 1 are valid.
        /// </summary>
        private readonly Register[] portCLargeSinkRegGroup = new Register[]{ portCBit0LargeSinkReg,portCBit1LargeSinkReg };
        private readonly Register[] portCConstantSinkRegGroup = new Register[]{ portCBit0ConstantSinkReg,portCBit1ConstantSinkReg };
        #endregion

        #region 62D\E option
        /// <summary>
        /// pa5ODReg opens the first-number-4 block. Across that block the second numbers run from 2
        /// to 10.
        /// </summary>
        private readonly Register pa5ODReg = new Register(4, 2, 1, "PA5 is OD or GPIO (VPP)");
        private readonly Register[] portCLargeSinkTE64ARegGroup = new Register[]{
            portCBit0LargeSinkTE64AReg,portCBit1LargeSinkTE64AReg };
        /// <summary>
        /// portBADCChannelsReg and exVHRefReg are both built from (4, 3, 1).
        /// </summary>
        private readonly Register portBADCChannelsReg = new Register(4, 3, 1, "PortB ADC channels");
        private readonly Register exVHRefReg = new Register(4, 3, 1, "EX_VHREF pad");
        private readonly Register pwm1OutputPinReg = new Register(4, 4, 1, "PWM1 output pad");
        /// <summary>
        /// pwm2OutputPinReg and pwm2OutputPinRegE62D carry the same label and start at (4, 5), with
        /// third numbers 2 and 1. Taken together with pwm3OutputPinRegE62D at (4, 6, 1), the E62D
        /// pair spans the same 5 to 7 range as the two-wide field.
        /// </summary>
        private readonly Register pwm2OutputPinReg = new Register(4, 5, 2, "PWM2 output pad");
        private readonly Register pwm2OutputPinRegE62D = new Register(4, 5, 1, "PWM2 output pad");
        private readonly Register pwm3OutputPinRegE62D = new Register(4, 6, 1, "PWM3 output pad");
        /// <summary>
        /// pwm3OutputPinReg, pwm4OutputPinReg and timer1OutputEnablePinReg all share (4, 7, 1).
        /// </summary>
        private readonly Register pwm3OutputPinReg = new Register(4, 7, 1, "PWM3 output pad");
        private readonly Register pwm4OutputPinReg = new Register(4, 7, 1, "PWM4 output pad");
        private readonly Register timer1OutputEnablePinReg = new Register(4, 7, 1, "Timer1 output enable");
        /// <summary>
        /// The three interrupt input pad fields take consecutive second numbers 8, 9 and 10 with
        /// third number 1, so together they end at 11.
        /// </summary>
        private readonly Register int0inputPinReg = new Register(4, 8, 1, "INT0 input pad");
        private readonly Register int1inputPinReg = new Register(4, 9, 1, "INT1 input pad");
        private readonly Register int2inputPinReg = new Register(4, 10, 1, "INT2 input pad");

        /// <summary>
        /// Bits 0 to 6 come from the 72A-named fields and bit 7 from portABit7AnalogInputReg.
        /// </summary>
        private readonly Register[] portAAnalogInput72ARegGroup = new Register[]{ 
            portABit0AnalogInput72AReg,portABit1AnalogInput72AReg,
            portABit2AnalogInput72AReg,portABit3AnalogInput72AReg,
            portABit4AnalogInput72AReg,portABit5AnalogInput72AReg,
            portABit6AnalogInput72AReg,portABit7AnalogInputReg };
        /// <summary>
        /// Lists the same eight fields in the same order as portAAnalogInput72ARegGroup, so the two
        /// groups hold equal elements at every index.
        /// </summary>
        private readonly Register[] portAAnalogInput62ARegGroup = new Register[]{ 
            portABit0AnalogInput72AReg,portABit1AnalogInput72AReg,
            portABit2AnalogInput72AReg,portABit3AnalogInput72AReg,
            portABit4AnalogInput72AReg,portABit5AnalogInput72AReg,
            portABit6AnalogInput72AReg,portABit7AnalogInputReg };

        /// <summary>
        /// The two LVR trim fields share third number 3 but sit at different first/second pairs:
        /// (3, 5) for the 62D label and (5, 4) for the 54D / 72A label.
        /// </summary>
        private readonly Register lvrTrim62DReg = new Register(3, 5, 3, "LVR Trim 62D");
        private readonly Register lvrTrimReg = new Register(5, 4, 3, "LVR Trim 54D / 72A");
        /// <summary>
        /// Eight port A entries in bit order, all taken from the unsuffixed AnalogInputReg fields.
        /// </summary>
        private readonly Register[] portAAnalogInputRegGroup = new Register[]{ 
            portABit0AnalogInputReg,portABit1AnalogInputReg,
            portABit2AnalogInputReg,portABit3AnalogInputReg,
            portABit4AnalogInputReg,portABit5AnalogInputReg,
            portABit6AnalogInputReg,portABit7AnalogInputReg };
        /// <summary>
        /// The sources are mixed: indexes 0 to 2 hold the 72A-named fields, and indexes 3 to 7 hold
        /// the _M62D fields.
        /// </summary>
        private readonly Register[] portAAnalogInputRegGroup_M62D = new Register[]{ 
            portABit0AnalogInput72AReg,portABit1AnalogInput72AReg,
            portABit2AnalogInput72AReg,portABit3AnalogInputReg_M62D,
            portABit4AnalogInputReg_M62D,portABit5AnalogInputReg_M62D,
            portABit6AnalogInputReg_M62D,portABit7AnalogInputReg_M62D };
        /// <summary>
        /// Eight port B entries in bit order 0 to 7.
        /// </summary>
        private readonly Register[] portBAnalogInputRegGroup = new Register[]{ 
            portBBit0AnalogInputReg,portBBit1AnalogInputReg,
            portBBit2AnalogInputReg,portBBit3AnalogInputReg,
            portBBit4AnalogInputReg,portBBit5AnalogInputReg,
            portBBit6AnalogInputReg,portBBit7AnalogInputReg };
        /// <summary>
        /// Holds the first six elements of portBAnalogInputRegGroup in the same order, so indexes 0
        /// to 5 match and nothing exists at 6 or 7.
        /// </summary>
        private readonly Register[] portBAnalogInput62ARegGroup = new Register[]{ 
            portBBit0AnalogInputReg,portBBit1AnalogInputReg,
            portBBit2AnalogInputReg,portBBit3AnalogInputReg,
            portBBit4AnalogInputReg,portBBit5AnalogInputReg};
        /// <summary>
        /// Six port B entries, bits 0 to 5, all from the _M62D fields.
        /// </summary>
        private readonly Register[] portBAnalogInputRegGroup_M62D = new Register[]{ 
            portBBit0AnalogInputReg_M62D,portBBit1AnalogInputReg_M62D,
            portBBit2AnalogInputReg_M62D,portBBit3AnalogInputReg_M62D,
            portBBit4AnalogInputReg_M62D,portBBit5AnalogInputReg_M62D };

        /// <summary>
        /// Both entries are labelled "LVR" and take third number 8, the largest in this file. For
        /// the second entry, 6 + 8 = 14.
        /// </summary>
        private readonly Register[] lvrRegGroup = new Register[]{ new Register(5, 0, 8, "LVR"), new Register(6, 6, 8, "LVR") };
        #endregion

        #region 72A option
        /// <summary>
        /// iHrcFreqAdjustOnOffReg (6, 1, 1) and startUpTimeM84AReg (6, 1, 3) start at the same
        /// second number. startUpTimeReg shares the "Start-up Time" label but is built from (6, 2,
        /// 2).
        /// </summary>
        private readonly Register iHrcFreqAdjustOnOffReg = new Register(6, 1, 1, "I_HRC Frequency Adjust On/Off");
        private readonly Register startUpTimeM84AReg = new Register(6, 1, 3, "Start-up Time"); 
        private readonly Register startUpTimeReg = new Register(6, 2, 2, "Start-up Time");
        /// <summary>
        /// wdtTimeBaseReg, tmrNonStopReg and tmrWriteDisINTReg follow one another: 4 + 2 = 6, then
        /// 6 + 1 = 7.
        /// </summary>
        private readonly Register wdtTimeBaseReg = new Register(6, 4, 2, "WDT Time Base");
        private readonly Register tmrNonStopReg = new Register(6, 6, 1, "TMR non stop");
        private readonly Register tmrWriteDisINTReg = new Register(6, 7, 1, "TMR write disable interrupt");
        #endregion

        #region E51 galaxy 51JJ-4
        /// <summary>
        /// buildInCap1241Reg (6, 13, 3) and currentSavingReg_54E1 (6, 13, 1) start at the same
        /// place. The wider one ends at 13 + 3 = 16.
        /// </summary>
        private readonly Register buildInCap1241Reg = new Register(6, 13, 3, "E_LXT build-in cap");
        private readonly Register currentSavingReg_54E1 = new Register(6, 13, 1, "Current Saving");
        #endregion

        #region E51 galaxy 54E5-8
        /// <summary>
        /// extClkinputPinReg and resbOutReg share (7, 0, 1), opening the first-number-7 block.
        /// </summary>
        private readonly Register extClkinputPinReg = new Register(7, 0, 1, "EXT CLK input pad");
        private readonly Register resbOutReg = new Register(7, 0, 1, "RESB_OUT");
        private readonly Register shortClkReg = new Register(7, 1, 1, "SHORT_CLK");
        /// <summary>
        /// dumpRomReg and ccpEnReg share (7, 2, 1).
        /// </summary>
        private readonly Register dumpRomReg = new Register(7, 2, 1, "DUMPROM for Test");
        private readonly Register ccpEnReg = new Register(7, 2, 1, "CCPEN");
        /// <summary>
        /// lfxtalSizeReg and inputVoltageLevelReg are both (7, 4, 2). pwmLocationReg, vbgToAdc13Reg
        /// and compilerOptionReg use (7, 4, 1).
        /// </summary>
        private readonly Register lfxtalSizeReg = new Register(7, 4, 2, "LFXTAL Size");
        /// <summary>
        /// Two entries, bits 0 and 1 of port C.
        /// </summary>
        private readonly Register[] portCAnalogInputRegGroup = new Register[]{ 
            portCBit0AnalogInputReg,portCBit1AnalogInputReg };
        /// <summary>
        /// Carries the same label as triggerLevelReg, which is built from (12, 2, 2) further down
        /// at (12, 0, 2). Code that looks fields up by label would find two.
        /// </summary>
        private readonly Register inputVoltageLevelReg = new Register(7, 4, 2, "Trigger Level TTL/CMOS");
        private readonly Register pwmLocationReg = new Register(7, 4, 1, "PWM1 / PWM2 Output Pin"); 
        private readonly Register vbgToAdc13Reg = new Register(7, 4, 1, "VBG to Adc13");
        private readonly Register compilerOptionReg = new Register(7, 4, 1, "Compiler Select");
        private readonly Register schmitt8BM72Reg = new Register(7, 5, 1, "Schmitt for NY8BM72A");
        /// <summary>
        /// triggerLevelLReg is at second number 8 and triggerLevelHReg at 5, so the "Low Bit" and
        /// "High Bit" fields are not adjacent. triggerLevelHReg shares (7, 5, 1) with
        /// schmitt8BM72Reg.
        /// </summary>
        private readonly Register triggerLevelLReg = new Register(7, 8, 1, "Trigger Level Low Bit");
        private readonly Register startUpTimeReg2 = new Register(7, 6, 1, "Start-up Time 2"); 
        private readonly Register enableNmorReg = new Register(7, 7, 1, "Enable NMOR");
        /// <summary>
        /// ckfiliterReg, inputTypeReg and triggerLevelLReg are all built from (7, 8, 1).
        /// </summary>
        private readonly Register ckfiliterReg = new Register(7, 8, 1, "CKFILTER");
        private readonly Register triggerLevelHReg = new Register(7, 5, 1, "Trigger Level High Bit"); 
        private readonly Register inputTypeReg = new Register(7, 8, 1, "Input type");
        private readonly Register noiseFilterReg = new Register(7, 9, 1, "Noise Filter"); 
        /// <summary>
        /// Index 0 holds the pncksReg field's value when this initializer runs. Index 1 is a
        /// Register built here at (8, 8, 1), the same numbers as mtpReadInsertDel1Reg.
        /// </summary>
        private readonly Register[] pncksGroup = new Register[]{ pncksReg,new Register(8, 8, 1, "PNCKS[2]") };
        private readonly Register lvrSettingReg = new Register(7, 12, 1, "LVR Setting");
        /// <summary>
        /// opccReg, uartClockSourceReg, schmitReg and iLrcX4Reg all share (7, 13, 1).
        /// </summary>
        private readonly Register opccReg = new Register(7, 13, 1, "OPCC");
        private readonly Register uartClockSourceReg = new Register(7, 13, 1, "UART Clock Source");
        private readonly Register schmitReg = new Register(7, 13, 1, "Schmit EN/DIS"); 
        private readonly Register iLrcX4Reg = new Register(7, 13, 1, "I_LRC x 4");
        /// <summary>
        /// Five fields share (8, 0, 1): pdfinenReg, lvrControlInHaltMode51JReg, tOrBReg,
        /// tpNoScanReg and iopSavingReg.
        /// </summary>
        private readonly Register pdfinenReg = new Register(8, 0, 1, "PFDIN_EN");
        private readonly Register lvrControlInHaltMode51JReg = new Register(8, 0, 1, "LVR Control in Halt mode");
        private readonly Register tOrBReg = new Register(8, 0, 1, "TORB");
        private readonly Register tpNoScanReg = new Register(8, 0, 1, "TP_NO_SCAN");
        private readonly Register iopSavingReg = new Register(8, 0, 1, "IOP Saving");
        /// <summary>
        /// unknownReg and pncks16BitReg pass null as the label. unknownReg has the same numbers as
        /// ldoTrim54DReg, (8, 1, 4), while pncks16BitReg takes third number 3.
        /// </summary>
        private readonly Register unknownReg = new Register(8, 1, 4, null);
        private readonly Register pncks16BitReg = new Register(8, 1, 3, null);
        private readonly Register ldoTrim54DReg = new Register(8, 1, 4, "LDO Trim 54D");
        /// <summary>
        /// Index 0 holds the ldoTrim62DReg field. Index 1 is built here at (12, 12, 1), the same
        /// numbers as pwm12UsingTimer1Reg, currentSaving50E1Reg and pa4SmallDriveSinkReg.
        /// </summary>
        private readonly Register[] ldoTrimGroup = new Register[]{ ldoTrim62DReg,new Register(12, 12, 1, "PFDIN[5]") };
        private readonly Register touchIoSelReg = new Register(8, 1, 1, "Touch_IO_Sel");
        /// <summary>
        /// The 61F port A group has five entries, bits 0 to 4. The port B group below has six, bits
        /// 0 to 5.
        /// </summary>
        private readonly Register[] portAAnalogInput61FRegGroup = new Register[]{ 
            portABit0AnalogInputReg_61F,portABit1AnalogInputReg_61F,portABit2AnalogInputReg_61F,
            portABit3AnalogInputReg_61F,portABit4AnalogInputReg_61F };
        private readonly Register[] portBAnalogInput61FRegGroup = new Register[]{ 
            portBBit0AnalogInputReg_61F,portBBit1AnalogInputReg_61F,portBBit2AnalogInputReg_61F,
            portBBit3AnalogInputReg_61F,portBBit4AnalogInputReg_61F,portBBit5AnalogInputReg_61F };
        /// <summary>
        /// tactvReg and t16bReg share (8, 5, 1).
        /// </summary>
        private readonly Register tactvReg = new Register(8, 5, 1, "SLEEP fall to normal mode");
        private readonly Register t16bReg = new Register(8, 5, 1, "T16B/T20B");
        private readonly Register oscmdinitialReg = new Register(8, 6, 1, "OSCMD INITIAL");
        /// <summary>
        /// prdExtReg and ns200Reg are (8, 7, 1), while prdReg starts at the same place with third
        /// number 2.
        /// </summary>
        private readonly Register prdExtReg = new Register(8, 7, 1, "PRD_EXT");
        private readonly Register prdReg = new Register(8, 7, 2, "PRD");
        private readonly Register ns200Reg = new Register(8, 7, 1, "NS200");
        private readonly Register mtpReadInsertDel1Reg = new Register(8, 8, 1, "MTP Read insert del1");
        private readonly Register t0CkpsReg = new Register(8, 9, 1, "T0_CKPS");
        private readonly Register rdPortTypeReg = new Register(8, 10, 1, "RDPORT_TYPE");
        private readonly Register checkBit1Reg = new Register(8, 11, 1, "CheckBit1");
        /// <summary>
        /// xtl32K_SpeedUpReg, brownOutReset51FReg and currentSavingReg are all built from (8, 12,
        /// 1).
        /// </summary>
        private readonly Register xtl32K_SpeedUpReg = new Register(8, 12, 1, "XTL32K_SPEEDUP");
        private readonly Register brownOutReset51FReg = new Register(8, 12, 1, "XTL32K_SPEEDUP");
        private readonly Register currentSavingReg = new Register(8, 12, 1, "Current Saving");
        /// <summary>
        /// blankBitReg, ud2LDReg and tmT2EqualReg take 13, 14 and 15 in turn. The last ends at 15 +
        /// 1 = 16.
        /// </summary>
        private readonly Register blankBitReg = new Register(8, 13, 1, "Blank bit");
        private readonly Register ud2LDReg = new Register(8, 14, 1, "UD2LD");
        private readonly Register tmT2EqualReg = new Register(8, 15, 1, "TM_T2_equal");
        #endregion

        #region 61F option
        /// <summary>
        /// vddVoltageReg (9, 0, 2) and iHrcTrimReg (9, 6, 1) are the only fields here with first
        /// number 9.
        /// </summary>
        private readonly Register vddVoltageReg = new Register(9, 0, 2, "VDD Select");
        private readonly Register iHrcTrimReg = new Register(9, 6, 1, "I_HRC OSC Trim Freq");
        #endregion

        #region M84A option
        /// <summary>
        /// The ultra-sink groups mirror the M84A large-sink groups: eight entries each for ports A
        /// and B and six for port C.
        /// </summary>
        private readonly Register[] portAUltraSinkM84ARegGroup = new Register[]{ 
            portABit0UltraSinkM84AReg, portABit1UltraSinkM84AReg,
            portABit2UltraSinkM84AReg, portABit3UltraSinkM84AReg,
            portABit4UltraSinkM84AReg, portABit5UltraSinkM84AReg,
            portABit6UltraSinkM84AReg, portABit7UltraSinkM84AReg };
        private readonly Register[] portBUltraSinkM84ARegGroup = new Register[]{ 
            portBBit0UltraSinkM84AReg, portBBit1UltraSinkM84AReg,
            portBBit2UltraSinkM84AReg, portBBit3UltraSinkM84AReg,
            portBBit4UltraSinkM84AReg, portBBit5UltraSinkM84AReg,
            portBBit6UltraSinkM84AReg, portBBit7UltraSinkM84AReg };
        private readonly Register[] portCUltraSinkM84ARegGroup = new Register[]{ 
            portCBit0UltraSinkM84AReg, portCBit1UltraSinkM84AReg,
            portCBit2UltraSinkM84AReg, portCBit3UltraSinkM84AReg,
            portCBit4UltraSinkM84AReg, portCBit5UltraSinkM84AReg };
        /// <summary>
        /// Two entries, so only indexes 0 and 1 are valid. The port A and B small-sink groups that
        /// follow hold eight each.
        /// </summary>
        private readonly Register[] portCSmallSinkRegGroup = new Register[]{ 
            portCBit0SmallSinkReg,portCBit1SmallSinkReg};
        private readonly Register[] portASmallSinkRegGroup = new Register[]{ 
            portABit0SmallSinkReg,portABit1SmallSinkReg,portABit2SmallSinkReg,
            portABit3SmallSinkReg,portABit4SmallSinkReg,portABit5SmallSinkReg,
            portABit6SmallSinkReg,portABit7SmallSinkReg };
        private readonly Register[] portBSmallSinkRegGroup = new Register[]{ 
            portBBit0SmallSinkReg,portBBit1SmallSinkReg,portBBit2SmallSinkReg,
            portBBit3SmallSinkReg,portBBit4SmallSinkReg,portBBit5SmallSinkReg,
            portBBit6SmallSinkReg,portBBit7SmallSinkReg };
        /// <summary>
        /// triggerLevelReg (12, 0, 2), icSleepLvrStateReg (12, 0, 1) and pwm2Option51JReg (12, 0,
        /// 1) all start at (12, 0). schmittM84AReg matches brownOutResetReg at (12, 2, 1).
        /// </summary>
        private readonly Register triggerLevelReg = new Register(12, 0, 2, "Trigger Level TTL/CMOS");
        private readonly Register schmittM84AReg = new Register(12, 2, 1, "Schmitt trigger Enable / Disable"); 
        private readonly Register icSleepLvrStateReg = new Register(12, 0, 1, "Sleep_LVRoff");
        #endregion

        #region 51K option
        /// <summary>
        /// Most fields in this region use first number 12, with second numbers from 0 to 13.
        /// </summary>
        private readonly Register pwm2Option51JReg = new Register(12, 0, 1, "PWM2 pad option"); 
        private readonly Register pwm3Option51JReg = new Register(12, 1, 1, "PWM3 pad option");
        private readonly Register brownOutResetReg = new Register(12, 2, 1, "Brown Out Reset");
        /// <summary>
        /// negativeEFTSensitivityReg, lXtalCurrentEnhance51EReg and finishWriteEEPROMIntReg share
        /// (12, 3, 1).
        /// </summary>
        private readonly Register negativeEFTSensitivityReg = new Register(12, 3, 1, "Negative EFT Sensitivity");
        private readonly Register lXtalCurrentEnhance51EReg = new Register(12, 3, 1, "LXTAL Current Enhance option");
        private readonly Register finishWriteEEPROMIntReg = new Register(12, 3, 1, "Finish Write EEPROM Interrupt");
        /// <summary>
        /// pwm1OptionReg, lXtalCurrentEnhanceReg and tm1HrcReg are (12, 4, 1), and buildInCapReg
        /// starts there with third number 3.
        /// </summary>
        private readonly Register pwm1OptionReg = new Register(12, 4, 1, "PWM1 pad option");
        private readonly Register lXtalCurrentEnhanceReg = new Register(12, 4, 1, "LXTAL Current Enhance option");
        private readonly Register tm1HrcReg = new Register(12, 4, 1, "TM1_HRC for NY8A051J/K"); 
        private readonly Register buildInCapReg = new Register(12, 4, 3, "E_LXT build-in cap");
        /// <summary>
        /// Six fields share (12, 5, 1), from pwm2OptionReg through comInputPB0Reg.
        /// </summary>
        private readonly Register pwm2OptionReg = new Register(12, 5, 1, "PWM2 pad option"); 
        private readonly Register pwm3OptionReg_60F = new Register(12, 5, 1, "PWM3 pad option");
        private readonly Register pwm4AtPA3OptionReg = new Register(12, 5, 1, "PWM4 pad at PA.3 option");
        private readonly Register irCurrent62AReg = new Register(12, 5, 1, "IR Current NY8B062A");
        private readonly Register irOutputPinTE64AReg = new Register(12, 5, 1, "IR Output Pin NY8BE64A / NY8TE64A / NY8TM64A");
        private readonly Register comInputPB0Reg = new Register(12, 5, 1, "NY8A051H PB0 Comparator Input option");
        /// <summary>
        /// Five fields share (12, 6, 1), from pwm2Option62EReg through brownOutReset16BitReg.
        /// </summary>
        private readonly Register pwm2Option62EReg = new Register(12, 6, 1, "PWM2 pad option NY8B061E / NY8B061F / NY8B062E / NY8B062F / NY8B062F1"); 
        private readonly Register pwm3OptionReg = new Register(12, 6, 1, "PWM3 pad option");
        private readonly Register portAPullHigh62AReg = new Register(12, 6, 1, "NY8B062A Pull-high strength A");
        private readonly Register comInputPB1Reg = new Register(12, 6, 1, "NY8A051H PB1 Comparator Input option");
        private readonly Register brownOutReset16BitReg = new Register(12, 6, 1, "Brown out reset for NYY 16 bit");
        
        /// <summary>
        /// Six port B entries, bits 0 to 5, all from the 51J-named fields.
        /// </summary>
        private readonly Register[] portBAnalogInput51JRegGroup = new Register[]{ 
            portBBit0AnalogInput51JReg,portBBit1AnalogInput51JReg,
            portBBit2AnalogInput51JReg,portBBit3AnalogInput51JReg,
            portBBit4AnalogInput51JReg,portBBit5AnalogInput51JReg };
        /// <summary>
        /// Indexes 0 and 1 hold the 51L-named fields. Indexes 2 to 5 hold the same 51J fields as
        /// portBAnalogInput51JRegGroup.
        /// </summary>
        private readonly Register[] portBAnalogInput51LRegGroup = new Register[]{ 
            portBBit0AnalogInput51LReg,portBBit1AnalogInput51LReg,
            portBBit2AnalogInput51JReg,portBBit3AnalogInput51JReg,
            portBBit4AnalogInput51JReg,portBBit5AnalogInput51JReg };
        /// <summary>
        /// pwm4OptionReg, pwm4AtPA7OptionReg, daaoptRegE62D and lvdLevelSelReg share (12, 7, 1).
        /// buildInCap62AReg starts there with third number 3.
        /// </summary>
        private readonly Register pwm4OptionReg = new Register(12, 7, 1, "PWM4 pad option");
        private readonly Register pwm4AtPA7OptionReg = new Register(12, 7, 1, "PWM4 pad at PA.7 option");
        private readonly Register buildInCap62AReg = new Register(12, 7, 3, "NY8B062A E_LXT build-in cap");
        private readonly Register daaoptRegE62D = new Register(12, 7, 1, "DCY / CY latch or not (force latch) for NY8BE62D / NY8BM61D / NY8BM62D");
        private readonly Register lvdLevelSelReg = new Register(12, 7, 1, "LVD Level Select for NY8BE62D / NY8BM61D / NY8BM62D"); 
        /// <summary>
        /// pwm5OptionReg, daaoptReg062E and freezeOptionReg share (12, 8, 1), as does
        /// pb0SmallDriveSinkReg further down.
        /// </summary>
        private readonly Register pwm5OptionReg = new Register(12, 8, 1, "PWM5 pad option");
        private readonly Register daaoptReg062E = new Register(12, 8, 1, "DCY / CY latch or not (force latch) for NY8B061E / NY8B061F / NY8B062E / NY8B062F / NY8B062F1"); 
        private readonly Register freezeOptionReg = new Register(12, 8, 1, "FREEZE option");
        /// <summary>
        /// triggerLevelPBReg takes (12, 9, 2). pwmDutyUploadReg062E and pb1SmallDriveSinkReg start
        /// at the same (12, 9) with third number 1.
        /// </summary>
        private readonly Register triggerLevelPBReg = new Register(12, 9, 2, "Trigger Level TTL/CMOS PB");
        private readonly Register pwmDutyUploadReg062E = new Register(12, 9, 1, "PWM Duty Upload for NY8B061E / NY8B061F / NY8B062E / NY8B062F / NY8B062F1"); 
        private readonly Register eepromWritePeriod = new Register(12, 10, 1, "EEPROM write time out period");
        private readonly Register eepromWriteTimeout = new Register(12, 11, 1, "EEPROM write time out");
        /// <summary>
        /// int1InputSelReg, plugModeBReg, compatibleModeReg, rcFuncReg, irPwm3OutputPinReg and,
        /// further down, pb3SmallSinkReg all share (12, 11, 1).
        /// </summary>
        private readonly Register int1InputSelReg = new Register(12, 11, 1, "INT1 Input Pin Selection");
        private readonly Register plugModeBReg = new Register(12, 11, 1, "PlugModeB");
        private readonly Register compatibleModeReg = new Register(12, 11, 1, "Compatible Mode Enable/Disable");
        private readonly Register rcFuncReg = new Register(12, 11, 1, "rc_func");
        private readonly Register irPwm3OutputPinReg = new Register(12, 11, 1, "IR / PWM3 Output Pin");
        private readonly Register pwm12UsingTimer1Reg = new Register(12, 12, 1, "PWM1/2 using Timer1"); 
        /// <summary>
        /// Indexes 0 to 4 hold the same _M62D fields as portBAnalogInputRegGroup_M62D, and indexes
        /// 5 to 7 hold the TM53D fields. The trailing comma is allowed by C# and adds no element,
        /// so the length is 8.
        /// </summary>
        private readonly Register[] portBAnalogInputRegGroup_TM53D = new Register[]{ 
            portBBit0AnalogInputReg_M62D,portBBit1AnalogInputReg_M62D,
            portBBit2AnalogInputReg_M62D,portBBit3AnalogInputReg_M62D,
            portBBit4AnalogInputReg_M62D,portBBit5AnalogInputTM53DReg,
            portBBit6AnalogInputTM53DReg,portBBit7AnalogInputTM53DReg,};
        private readonly Register currentSaving50E1Reg = new Register(12, 12, 1, "Current Saving");
        /// <summary>
        /// pwm345UsingTimer3Reg, lvrControlInHaltModeReg, vppPinODEnableReg and
        /// pa5SmallDriveSinkReg share (12, 13, 1).
        /// </summary>
        private readonly Register pwm345UsingTimer3Reg = new Register(12, 13, 1, "PWM3/4/5 using Timer3");
        private readonly Register lvrControlInHaltModeReg = new Register(12, 13, 1, "LVR Control in Halt mode");
        private readonly Register vppPinODEnableReg = new Register(12, 13, 1, "VPP pin OD Enable");
        /// <summary>
        /// The six small drive / sink fields take consecutive second numbers 8 through 13 with
        /// third number 1, one slot each.
        /// </summary>
        private readonly Register pb0SmallDriveSinkReg = new Register(12, 8, 1, "PB.0 Small Drive / Sink"); 
        private readonly Register pb1SmallDriveSinkReg = new Register(12, 9, 1, "PB.1 Small Drive / Sink");
        private readonly Register pb2SmallDriveSinkReg = new Register(12, 10, 1, "PB.2 Small Drive / Sink");
        private readonly Register pb3SmallSinkReg = new Register(12, 11, 1, "PB.3 Small Sink");
        private readonly Register pa4SmallDriveSinkReg = new Register(12, 12, 1, "PA.4 Small Drive / Sink");
        private readonly Register pa5SmallDriveSinkReg = new Register(12, 13, 1, "PA.5 Small Drive / Sink");
        /// <summary>
        /// checkBit34Reg (14, 12, 2) and checkBit56Reg (15, 12, 2) sit at the same second number.
        /// The two "ISP password" fields differ only in second number, 10 versus 14, and ispReg
        /// ends at 14 + 2 = 16.
        /// </summary>
        private readonly Register checkBit34Reg = new Register(14, 12, 2, "CheckBit3/4");
        private readonly Register ispReg_TM53D = new Register(15, 10, 2, "ISP password");
        private readonly Register checkBit56Reg = new Register(15, 12, 2, "CheckBit5/6");
        private readonly Register ispReg = new Register(15, 14, 2, "ISP password");
        #endregion

        #region 61C option
        /// <summary>
        /// The M84A analog-input groups hold eight entries for port A and eight for port B, in bit
        /// order.
        /// </summary>
        private readonly Register[] portAAnalogInputM84ARegGroup = new Register[]{ 
            portABit0AnalogInputM84AReg, portABit1AnalogInputM84AReg,
            portABit2AnalogInputM84AReg, portABit3AnalogInputM84AReg,
            portABit4AnalogInputM84AReg, portABit5AnalogInputM84AReg,
            portABit6AnalogInputM84AReg, portABit7AnalogInputM84AReg };
        private readonly Register[] portBAnalogInputM84ARegGroup = new Register[]{ 
            portBBit0AnalogInputM84AReg, portBBit1AnalogInputM84AReg,
            portBBit2AnalogInputM84AReg, portBBit3AnalogInputM84AReg,
            portBBit4AnalogInputM84AReg, portBBit5AnalogInputM84AReg,
            portBBit6AnalogInputM84AReg, portBBit7AnalogInputM84AReg };
        /// <summary>
        /// The port C group holds six entries, bits 0 to 5.
        /// </summary>
        private readonly Register[] portCAnalogInputM84ARegGroup = new Register[]{ 
            portCBit0AnalogInputM84AReg, portCBit1AnalogInputM84AReg,
            portCBit2AnalogInputM84AReg, portCBit3AnalogInputM84AReg,
            portCBit4AnalogInputM84AReg, portCBit5AnalogInputM84AReg };
        #endregion

        #region e62D option
        /// <summary>
        /// The three e62D fields take 13, 14 and 15 under first number 19, so the last ends at 16.
        /// </summary>
        private readonly Register f2481OptReg = new Register(19, 13, 1, "F2481_OPT");
        private readonly Register e62DP1DReg = new Register(19, 14, 1, "E62D_P1D");
        private readonly Register e62DIHrcReg = new Register(19, 15, 1, "E62D_IHRC");
        #endregion

        #region NY8A054 option
        /// <summary>
        /// Each PWM output field has third number 2, and each starts where the previous one ends:
        /// 0, 2, 4, 6, 8. pwm5OutputM84AReg ends at 10, where pwmDeadbandPairReg begins.
        /// </summary>
        private readonly Register pwm1OutputM84AReg = new Register(20, 0, 2, "PWM1 Output");
        private readonly Register pwm2OutputM84AReg = new Register(20, 2, 2, "PWM2 Output");
        private readonly Register pwm3OutputM84AReg = new Register(20, 4, 2, "PWM3 Output");
        private readonly Register pwm4OutputM84AReg = new Register(20, 6, 2, "PWM4 Output");
        private readonly Register pwm5OutputM84AReg = new Register(20, 8, 2, "PWM5 Output");
        #endregion

        #region NY8A058D option
        /// <summary>
        /// The second numbers are declared in the order 10, 11, 14, 12, 13. Each takes third number
        /// 1, so together they cover 10 through 14 without gaps.
        /// </summary>
        private readonly Register pwmDeadbandPairReg = new Register(20, 10, 1, "PWM_Deadband_pair");
        private readonly Register cmpPad0SelectReg = new Register(20, 11, 1, "CMP pads 0 select");
        private readonly Register fullBridgePairReg = new Register(20, 14, 1, "FB/HB pair");
        private readonly Register m62DPadReg = new Register(20, 12, 1, "M62D_PAD");
        private readonly Register pcPwm5Reg = new Register(20, 13, 1, "PC5_PWM5");
        #endregion

        #region m20A option
        /// <summary>
        /// adenReg is the only field with first number 21, the highest in this file.
        /// </summary>
        private readonly Register adenReg = new Register(21, 0, 1, "ADEN");
        #endregion

        /// <summary>
        /// Rejects any mask-ROM body that is not an NY8MaskRom before the converter can be used, so
        /// a successfully built instance always starts with _ny8MaskRom set to the argument.
        /// </summary>
        public NY8ConfigBlockConverter(IMaskRom body)
        {
            // The as cast yields null both for a null argument and for an IMaskRom of any other
            // type, so the single null check below covers both cases.
            _ny8MaskRom = body as NY8MaskRom;
            if (_ny8MaskRom == null)
            {
                // Throwing here means the caller never receives an instance, and no converter
                // exists with an unset _ny8MaskRom.
                throw new ArgumentException("Ny7ConfigBlockConverter: not NY8");
            }
        }

        /// <summary>
        /// Forwards to the three-argument ConvertBack overload with null as the third argument. The
        /// result, and what happens for any block or index, is whatever that overload returns.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            return ConvertBack(block, index, null);
        }
    }
}
