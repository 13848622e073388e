/*
 * Builds the option table for each OptionItem listed here, one entry per item. Each entry is a
 * Register or a MultiRegister, built from three parts: a first argument of the option's enum type,
 * a dictionary that turns integer codes into that enum, and the integer positions it uses. A
 * Register takes those positions as one triple of integers, while a MultiRegister takes an array
 * of IntRegister triples. All entries are set in the constructor, so the table is complete as soon
 * as an instance exists. Many entries share a first number such as 8454, 8457 or 8477 and differ
 * only in the second.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Declares no fields of its own and stores every entry through the OptionItem indexer it
    /// inherits from BaseOptionRegister.
    /// </summary>
    internal class Map_NY2DA_OptionRegister : BaseOptionRegister
    {
        internal Map_NY2DA_OptionRegister()
        {
            // The meaning of each code is set per option. Here 0 gives Enabled and 1 gives
            // Disabled, the reverse of PowerOnPlay and PowerOnLoop, so a switch entry's dictionary
            // cannot be copied to another unchanged.
            this[OptionItem.InternalFeedback1] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled },
                },
                8457, 2, 1);

            // Codes 0 and 1 both give IO1, the only pin that Map_NY2DA_PinsOptionRegiste fills.
            // This entry uses the same triple, 8457, 2, 1, as InternalFeedback1 above.
            this[OptionItem.InternalFeedbackKey] = new Register<PinType>(PinType.IO1,
                new Dictionary<int, PinType>()
                {
                    { 0, PinType.IO1 },
                    { 1, PinType.IO1 },
                },
                8457, 2, 1);

            // Here 0 gives Disabled and 1 gives Enabled, the opposite of InternalFeedback1.
            this[OptionItem.PowerOnPlay] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                },
                8449, 3, 1);

            this[OptionItem.PowerOnResetStrength] = new Register<PullHighResistorType>(PullHighResistorType.Weak,
                new Dictionary<int, PullHighResistorType>()
                {
                    { 0, PullHighResistorType.Weak },
                    { 1, PullHighResistorType.Strong },
                },
                8453, 1, 1);

            // Takes two IntRegister triples instead of one. Codes 2 and 3 both give ChineseSu, so
            // four codes cover three patch types. The first numbers 8453 and 8477 are also used by
            // Tone2PatchSetting and by the Connect pin option, each with different second numbers.
            this[OptionItem.Tone1PatchSetting] = new MultiRegister<PatchSettingType>(PatchSettingType.Standard,
                new Dictionary<int, PatchSettingType>()
                {
                    { 0, PatchSettingType.Standard },
                    { 1, PatchSettingType.Music },
                    { 2, PatchSettingType.ChineseSu },
                    { 3, PatchSettingType.ChineseSu },
                },
                new IntRegister[]
                {
                    new IntRegister(8453, 2, 1),
                    new IntRegister(8477, 4, 1),
                });

            // Under first number 8454, this entry uses second number 0, PwmFuse uses 1 and
            // PiezoBuzzer uses 5. The pin output entries use 2, 4 and 6.
            this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal,
                new Dictionary<int, PWMTypes>()
                {
                    { 0, PWMTypes.Normal },
                    { 1, PWMTypes.Large },
                },
                8454, 0, 1);

            this[OptionItem.PwmFuse] = new Register<PwmFuseType>(PwmFuseType.FuseInverse,
                new Dictionary<int, PwmFuseType>()
                {
                    { 0, PwmFuseType.OnlyOption },
                    { 1, PwmFuseType.FuseInverse },
                },
                8454, 1, 1);

            this[OptionItem.PiezoBuzzer] = new Register<PiezoBuzzerType>(PiezoBuzzerType.Qpwm,
                new Dictionary<int, PiezoBuzzerType>()
                {
                    { 0, PiezoBuzzerType.Spwm },
                    { 1, PiezoBuzzerType.Qpwm },
                },
                8454, 5, 1);

            // Has the same code table as Tone1PatchSetting, with each second number one higher: 3
            // and 5 in place of 2 and 4.
            this[OptionItem.Tone2PatchSetting] = new MultiRegister<PatchSettingType>(PatchSettingType.Standard,
                new Dictionary<int, PatchSettingType>()
                {
                    { 0, PatchSettingType.Standard },
                    { 1, PatchSettingType.Music },
                    { 2, PatchSettingType.ChineseSu },
                    { 3, PatchSettingType.ChineseSu },
                },
                new IntRegister[]
                {
                    new IntRegister(8453, 3, 1),
                    new IntRegister(8477, 5, 1),
                });

            // Like InternalFeedback1, 0 gives Enabled here.
            this[OptionItem.LVR] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Enabled },
                    { 1, SwitchType.Disabled },
                },
                8455, 5, 1);

            // Lvr0 to Lvr4 share one Low/High code table but sit at different places: Lvr1 at
            // 8455/7, Lvr0 at 8457/0, and Lvr2 to Lvr4 at 8477 with second numbers 0, 1 and 2.
            this[OptionItem.Lvr1] = new Register<LvrType>(LvrType.Low,
                new Dictionary<int, LvrType>()
                {
                    { 0, LvrType.Low },
                    { 1, LvrType.High },
                },
                8455, 7, 1);

            this[OptionItem.PowerOnLoop] = new Register<SwitchType>(SwitchType.Disabled,
                new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Disabled },
                    { 1, SwitchType.Enabled },
                },
                8456, 6, 1);

            this[OptionItem.Lvr0] = new Register<LvrType>(LvrType.Low,
                new Dictionary<int, LvrType>()
                {
                    { 0, LvrType.Low },
                    { 1, LvrType.High },
                },
                8457, 0, 1);

            // Under 8457, Lvr0 uses second number 0, this entry 1, and the two feedback entries 2.
            this[OptionItem.LvrAlwaysOn] = new Register<LvrAlwaysOnType>(LvrAlwaysOnType.Sysenb,
                new Dictionary<int, LvrAlwaysOnType>()
                {
                    { 0, LvrAlwaysOnType.Always },
                    { 1, LvrAlwaysOnType.Sysenb },
                },
                8457, 1, 1);

            this[OptionItem.Lvr2] = new Register<LvrType>(LvrType.Low,
                new Dictionary<int, LvrType>()
                {
                    { 0, LvrType.Low },
                    { 1, LvrType.High },
                },
                8477, 0, 1);

            this[OptionItem.Lvr3] = new Register<LvrType>(LvrType.Low,
                new Dictionary<int, LvrType>()
                {
                    { 0, LvrType.Low },
                    { 1, LvrType.High },
                },
                8477, 1, 1);

            this[OptionItem.Lvr4] = new Register<LvrType>(LvrType.Low,
                new Dictionary<int, LvrType>()
                {
                    { 0, LvrType.Low },
                    { 1, LvrType.High },
                },
                8477, 2, 1);

            // Code 0 gives HasEnvelope and code 1 gives ToneOnly.
            this[OptionItem.Envelope] = new Register<EnvelopeType>(EnvelopeType.HasEnvelope,
                new Dictionary<int, EnvelopeType>()
                {
                    { 0, EnvelopeType.HasEnvelope },
                    { 1, EnvelopeType.ToneOnly },
                },
                8477, 3, 1);

            // With ChannelCount at 7, the pair 8477 with each second number from 0 to 7 appears
            // exactly once across both maps. Connect in the pin map supplies 6.
            this[OptionItem.ChannelCount] = new Register<ChannelModeType>(ChannelModeType.Dual,
                new Dictionary<int, ChannelModeType>()
                {
                    { 0, ChannelModeType.Single },
                    { 1, ChannelModeType.Dual },
                },
                8477, 7, 1);
        }
    }
}
