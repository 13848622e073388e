/*
 * Lists chip-wide options as a single register that is not split by pin, with each entry giving a
 * default, a code-to-value table and the numbers that locate its field. Several one-, two- and
 * three-wide fields share the same location number at distinct positions.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;


namespace Quaneno.Bin.Map
{
    //3DA独有项目
    internal class Map_NY3DA_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// Voltage is the only entry at 8704; every other entry here uses 8452 to 8462. It takes a
        /// width of 8 but accepts just two codes, 48 and 69, so any other stored code has no table
        /// entry.
        /// </summary>
        internal Map_NY3DA_OptionRegister()
        {
            //Two blocks of data are saved due to the unusual reading method of the ARM DRIVER F ＃ 58, detailed in the document ARM-manual_v0.3_EN.DOC。
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new Dictionary<int, VoltageType>
            {
                { 48,VoltageType.V30},
                { 69,VoltageType.V45}
            }, 8704, 0, 8);

            this[OptionItem.ToggleOnOff] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                { 0,SwitchType.Disabled },
                { 1,SwitchType.Enabled }
            }, 8457, 2, 1);

            // The value type is PinType, so a stored code selects a pin. Codes 0 to 4 cover five
            // pins within a width of 3, which leaves codes 5 to 7 unmapped.
            this[OptionItem.ToggleOnOffKey] = new Register<PinType>(PinType.OKY1, new Dictionary<int, PinType>
            {
                { 0,PinType.OKY1},
                { 1,PinType.OKY2},
                { 2,PinType.IO1},
                { 3,PinType.IO2},
                { 4,PinType.IO3}
            }, 8452, 2, 3);

            this[OptionItem.StbFunction] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                { 0,SwitchType.Disabled },
                { 1,SwitchType.Enabled }
            }, 8456, 1, 1);


            // Code 0 has no entry here, and the default, SM4400, is code 4. Within 8456,
            // StbFunction, this entry, MotorRecoverInputKey and OpVc take positions 1, 2–4, 5–6
            // and 7, so the fields do not overlap.
            this[OptionItem.StbFunctionKeyPressed] = new Register<TimeType>(TimeType.SM4400, new Dictionary<int, TimeType>
            {
                { 1,TimeType.SM1100 },
                { 2,TimeType.SM2200 },
                { 3,TimeType.SM3300 },
                { 4,TimeType.SM4400 },
                { 5,TimeType.SM5500 },
                { 6,TimeType.SM6600 },
                { 7,TimeType.SM7700 }
            }, 8456, 2, 3);


            // Only codes 1 and 2 are mapped within a width of 2, so codes 0 and 3 have no pin.
            this[OptionItem.MotorRecoverInputKey] = new Register<PinType>(PinType.OKY2, new Dictionary<int, PinType>
            {
                { 1,PinType.OKY2 },
                { 2,PinType.IO3 },
            }, 8456, 5, 2);



            this[OptionItem.OpVc] = new Register<OpVcType>(OpVcType.Normal, new Dictionary<int, OpVcType>
            {
                { 0,OpVcType.Normal},
                { 1,OpVcType.Vc}
            }, 8456, 7, 1);

            // This entry shares 8457 with ToggleOnOff, taking positions 0–1 here while ToggleOnOff
            // takes position 2. Code 3 is unmapped.
            this[OptionItem.MotorRecoverSignal] = new Register<RecoverSignalType>(RecoverSignalType.DC, new Dictionary<int, RecoverSignalType>
            {
                { 0,RecoverSignalType.DC},
                { 1,RecoverSignalType.H150},
                { 2,RecoverSignalType.H300}
            }, 8457, 0, 2);

            // LgscDpcm, LevelScale and MotorRecover take positions 5, 6 and 7 of 8458, and each is
            // one wide.
            this[OptionItem.LgscDpcm] = new Register<LgscDpcmType>(LgscDpcmType.Dpcm_Logscale, new Dictionary<int, LgscDpcmType>
            {
                { 0,LgscDpcmType.Dpcm},
                { 1,LgscDpcmType.Dpcm_Logscale}
            }, 8458, 5, 1);

            this[OptionItem.LevelScale] = new Register<LevelScaleType>(LevelScaleType.Level6_Scale, new Dictionary<int, LevelScaleType>
            {
                { 0,LevelScaleType.Level4_Scale},
                { 1,LevelScaleType.Level6_Scale}
            }, 8458, 6, 1);

            this[OptionItem.MotorRecover] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
            {
                { 0,SwitchType.Disabled },
                { 1,SwitchType.Enabled }
            }, 8458, 7, 1);

            this[OptionItem.PlaySpeedFast] = new Register<PlaySpeedFastType>(PlaySpeedFastType.Normal, new Dictionary<int, PlaySpeedFastType>
            {
                { 0,PlaySpeedFastType.Normal },
                { 1,PlaySpeedFastType.Fast }
            }, 8462, 6, 1);
        }
    }
}
