using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// NY1BA 選項暫存器
    /// </summary>
    internal class Map_NY1BA_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// NY1BA 選項暫存器
        /// </summary>
        internal Map_NY1BA_OptionRegister()
        {
            #region 基礎播放控制
            // PowerOnPlay
            base[OptionItem.PowerOnPlay] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x107, 
                startBit: 0x02, 
                length: 0x01);

            // PowerOnSentence
            base[OptionItem.PowerOnSentence] = new Register<PowerOnSentenceType>(
                defaultValue: PowerOnSentenceType.PowerOnPlay, 
                valueList: new Dictionary<int, PowerOnSentenceType>()
                {
                    { 0x00, PowerOnSentenceType.PowerOnPlay },
                    { 0x01, PowerOnSentenceType.OKY },
                },
                address: 0x107, 
                startBit: 0x00, 
                length: 0x01);

            // PowerOnLoop
            base[OptionItem.PowerOnLoop] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x107, 
                startBit: 0x05, 
                length: 0x01);

            // ModeSwitch
            base[OptionItem.ModeSwitch] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Enabled },
                    { 0x01, SwitchType.Disabled },
                },
                address: 0x102, 
                startBit: 0x01, 
                length: 0x01);

            // PowerOnPlay_2nd
            base[OptionItem.PowerOnPlay_2nd] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x10d, 
                startBit: 0x07, 
                length: 0x01);

            // LVR
            base[OptionItem.LVR] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Enabled },
                    { 0x01, SwitchType.Disabled },
                },
                address: 0x10c, 
                startBit: 0x06, 
                length: 0x01);

            // ToggleOnOff
            base[OptionItem.ToggleOnOff] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x107, 
                startBit: 0x06, 
                length: 0x01);

            // PauseResume
            base[OptionItem.PauseResume] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Enabled },
                    { 0x01, SwitchType.Disabled },
                },
                address: 0x107, 
                startBit: 0x03, 
                length: 0x01);

            // NoiseTrigger
            base[OptionItem.NoiseTrigger] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x100, 
                startBit: 0x03, 
                length: 0x01);

            // EdgeLoop
            base[OptionItem.EdgeLoop] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x108, 
                startBit: 0x01, 
                length: 0x01);

            // LoopOnOff
            base[OptionItem.LoopOnOff] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x108, 
                startBit: 0x00, 
                length: 0x01);

            // LoopEnd
            base[OptionItem.LoopEnd] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x10b, 
                startBit: 0x02, 
                length: 0x01);

            // LevelSequential
            base[OptionItem.LevelSequential] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x10b, 
                startBit: 0x00, 
                length: 0x01);

            // LevelStop
            base[OptionItem.LevelStop] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Enabled },
                    { 0x01, SwitchType.Disabled },
                },
                address: 0x10a, 
                startBit: 0x05, 
                length: 0x01);

            // PowerOnLoop_Sequential
            base[OptionItem.PowerOnLoop_Sequential] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x107, 
                startBit: 0x07, 
                length: 0x01);

            // POPInterrupt
            base[OptionItem.POPInterrupt] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x107, 
                startBit: 0x01, 
                length: 0x01);

            // PowerOnPlay_Toggle_Pause
            base[OptionItem.PowerOnPlay_Toggle_Pause] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x11b, 
                startBit: 0x07, 
                length: 0x01);

            // Reset_Strength
            base[OptionItem.Reset_Strength] = new Register<PullHighResistorType>(
                defaultValue: PullHighResistorType.Weak, 
                valueList: new Dictionary<int, PullHighResistorType>()
                {
                    { 0x00, PullHighResistorType.Weak },
                    { 0x01, PullHighResistorType.Strong },
                },
                address: 0x10c, 
                startBit: 0x05, 
                length: 0x01);
            #endregion

            #region LVR 等級設定
            // LVR_Level
            base[OptionItem.LvrLevel] = new Register<VoltageType>(
                defaultValue: VoltageType.V165, 
                valueList: new Dictionary<int, VoltageType>()
                {
                    { 0x00, VoltageType.V188 },
                    { 0x01, VoltageType.V17 },
                    { 0x02, VoltageType.V18 },
                    { 0x03, VoltageType.V165 },
                },
                address: 0x10d, 
                startBit: 0x05, 
                length: 0x02);
            #endregion

            #region 時基設定
            // TimeBase
            base[OptionItem.TimeBase] = new Register<TimeBaseType>(
                defaultValue: TimeBaseType.T12, 
                valueList: new Dictionary<int, TimeBaseType>()
                {
                    { 0x00, TimeBaseType.T12 },
                    { 0x01, TimeBaseType.Normal },
                },
                address: 0x114, 
                startBit: 0x00, 
                length: 0x01);
            #endregion

            #region NoiseTrigger IO 設定
            // NoiseTrigger IO Configuration
            base[OptionItem.IO1_NoiseTrigger] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Disabled },
                    { 0x01, SwitchType.Enabled },
                },
                address: 0x101, 
                startBit: 0x03, 
                length: 0x01);
            #endregion

            #region 電流調整
            // PowerOnLoop_LoopOnOff
            base[OptionItem.PowerOnLoop_LoopOnOff] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled, 
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0x00, SwitchType.Enabled },
                    { 0x01, SwitchType.Disabled },
                },
                address: 0x11b, 
                startBit: 0x00, 
                length: 0x01);

            // CurrentTrim - 電流調整偏移值設定
            base[OptionItem.CurrentTrim] = new Register<CurrentTrimType>(
                defaultValue: CurrentTrimType.Zero, 
                valueList: new Dictionary<int, CurrentTrimType>()
                {
                    { 0x00, CurrentTrimType.Zero },
                    { 0x01, CurrentTrimType.Positive4 },
                    { 0x02, CurrentTrimType.Positive8 },
                    { 0x03, CurrentTrimType.Positive13 },
                    { 0x04, CurrentTrimType.Positive17 },
                    { 0x05, CurrentTrimType.Positive21 },
                    { 0x06, CurrentTrimType.Positive25 },
                    { 0x07, CurrentTrimType.Positive28 },
                    { 0x08, CurrentTrimType.Positive32 },
                    { 0x09, CurrentTrimType.Minus5 },
                    { 0x0A, CurrentTrimType.Minus9 },
                    { 0x0B, CurrentTrimType.Minus14 },
                    { 0x0C, CurrentTrimType.Minus18 },
                    { 0x0D, CurrentTrimType.Minus24 },
                    { 0x0E, CurrentTrimType.Minus29 },
                    { 0x0F, CurrentTrimType.Minus34 },
                },
                address: 0x11b, 
                startBit: 0x01, 
                length: 0x04);

            // CurrentTrimOption - 電流調整來源選擇
            base[OptionItem.CurrentTrimOption] = new Register<CurrentTrimOptionType>(
                defaultValue: CurrentTrimOptionType.Fuse, 
                valueList: new Dictionary<int, CurrentTrimOptionType>()
                {
                    { 0x00, CurrentTrimOptionType.Fuse },
                    { 0x01, CurrentTrimOptionType.Register },
                },
                address: 0x11b, 
                startBit: 0x05, 
                length: 0x01);

            // CurrentTrimModule - 調整模組選擇
            base[OptionItem.CurrentTrimModule] = new Register<CurrentTrimModuleType>(
                defaultValue: CurrentTrimModuleType.VT, 
                valueList: new Dictionary<int, CurrentTrimModuleType>()
                {
                    { 0x00, CurrentTrimModuleType.VT },
                    { 0x01, CurrentTrimModuleType.BJT },
                },
                address: 0x11b, 
                startBit: 0x06, 
                length: 0x01);
            #endregion
        }
    }
}
