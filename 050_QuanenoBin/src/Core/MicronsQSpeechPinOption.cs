/*
 * Holds the two-state settings of one pin as 24 list options. Each option wraps a register that
 * pairs a default, a two-entry table from code to value, and a fixed position. GenerateDatas walks
 * these options by reflection and has each one act on a shared 16-byte array. GetOption reads a
 * byte array back through every register into an OptionList keyed by OptionItem, and passes the
 * chip series given at construction into each decode. MicronsQSpeechPins creates one instance per
 * pin type and calls these two methods for each pin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// The public members are the options themselves. Construction is internal, so instances are
    /// made inside this assembly, for example by the pin collection.
    /// </summary>
    public class MicronsQSpeechPinOption
    {
        #region option/setting


        /// <summary>
        /// Each property is get-only and assigned once in the constructor, so an instance's
        /// register set never changes. The _2nd properties repeat the first set of trigger
        /// settings, each at its own position.
        /// </summary>
        public ListOption<PinIoModeType> IO { get; }
        public ListOption<DebounceType> Debounce { get; }
        public ListOption<PinTriggerMode1> EL { get; }
        public ListOption<PinTriggerMode2> UH { get; }
        public ListOption<PinTriggerMode3> RI { get; }
        public ListOption<PinTriggerMode1> EL_2nd { get; }
        public ListOption<PinTriggerMode2> UH_2nd { get; }
        public ListOption<PinTriggerMode3> RI_2nd { get; }
        public ListOption<PinInputType> InputType { get; }
        public ListOption<SwitchType> Toggle { get; }
        public ListOption<SwitchType> Toggle_2nd { get; }
        public ListOption<PinTriggerFunciton> TriggerFunction { get; }
        public ListOption<SwitchType> Reset { get; }
        public ListOption<SwitchType> LevelSequential { get; }
        public ListOption<PinTriggerFunciton> TriggerFunction_2nd { get; }
        public ListOption<SwitchType> Reset_2nd { get; }
        public ListOption<SwitchType> LevelSequential_2nd { get; }
        public ListOption<SwitchType> EdgeLoop { get; }
        public ListOption<SwitchType> LoopOnOff { get; }
        public ListOption<SwitchType> LoopEnd { get; }
        public ListOption<SwitchType> EdgeLoop_2nd { get; }
        public ListOption<SwitchType> LoopOnOff_2nd { get; }
        public ListOption<SwitchType> LoopEnd_2nd { get; }
        
        public ListOption<PinOutputType> OutputType { get; }
       
        #endregion

        /// <summary>
        /// Because it is internal, the public-property scan in GenerateDatas does not return it. It
        /// is only passed on to each register's GetOption.
        /// </summary>
        internal ChipSeries ChipSeries { get; }

        /// <summary>
        /// Every register takes a default, a table mapping 0 and 1 to enum values, and three
        /// numbers. The first two numbers step through (0,0)…(0,7), (1,0)…(1,7) and (2,0)…(2,7),
        /// and the third is always 1, so no pair is used twice among the 24 registers.
        /// </summary>
        internal MicronsQSpeechPinOption(ChipSeries chipSeries)
        {
            ChipSeries = chipSeries;

            // The default need not be the value stored under 0: IO defaults to Output, which is
            // code 0, while EL below defaults to Edge, which is code 1.
            IO
               = new ListOption<PinIoModeType>(
               new Register<PinIoModeType>(PinIoModeType.Output, new Dictionary<int, PinIoModeType> {
                    { 0, PinIoModeType.Output },{ 1, PinIoModeType.Input }
               }, 0, 0, 1));
         
            EL
               = new ListOption<PinTriggerMode1>(
               new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },{ 1, PinTriggerMode1.Edge }
               }, 0, 1, 1));
           

            UH
               = new ListOption<PinTriggerMode2>(
               new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },{ 1, PinTriggerMode2.Hold }
               }, 0, 2, 1));
         
            RI
               = new ListOption<PinTriggerMode3>(
               new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Irretrigger },{ 1, PinTriggerMode3.Retrigger }
               }, 0, 3, 1));
          
            // Debounce decodes only to Long (0) or Short (1). VeryShort appears only when
            // MicronsQSpeechPins.GetOption replaces a decoded Short.
            Debounce
                = new ListOption<DebounceType>(
               new Register<DebounceType>(DebounceType.Long, new Dictionary<int, DebounceType> {
                    { 0, DebounceType.Long },{ 1, DebounceType.Short }
               }, 0, 4, 1));
          
            // Here the default, PullHigh, is code 1, and Floating is code 0.
            InputType
              = new ListOption<PinInputType>(
               new Register<PinInputType>(PinInputType.PullHigh, new Dictionary<int, PinInputType> {
                    { 0, PinInputType.Floating },{ 1, PinInputType.PullHigh }
               }, 0, 5, 1));
            
            Toggle
              = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 0, 6, 1));
     
            TriggerFunction
              = new ListOption<PinTriggerFunciton>(
               new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton> {
                    { 0, PinTriggerFunciton.Sequential },{ 1, PinTriggerFunciton.Random }
               }, 0, 7, 1));
         
            // Reset starts the second group of pairs at (1,0); the first group ends with
            // TriggerFunction at (0,7).
            Reset
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 1, 0, 1));
          
            LevelSequential
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 1, 1, 1));
          
            EdgeLoop
              = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 1, 2, 1));
        
            LoopOnOff
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 1, 3, 1));
          
            LoopEnd
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 1, 4, 1));
            
           
            // OutputType takes (1,5), between the first-set loop options and the _2nd trigger
            // modes, so position order differs from declaration order, where it comes last.
            OutputType
               = new ListOption<PinOutputType>(
               new Register<PinOutputType>(PinOutputType.Busy_HighActive, new Dictionary<int, PinOutputType> {
                    { 0, PinOutputType.Busy_HighActive },{ 1, PinOutputType.Busy_LowActive }
               }, 1, 5, 1));
    
            EL_2nd
               = new ListOption<PinTriggerMode1>(
               new Register<PinTriggerMode1>(PinTriggerMode1.Edge, new Dictionary<int, PinTriggerMode1> {
                    { 0, PinTriggerMode1.Level },{ 1, PinTriggerMode1.Edge }
               }, 1, 6, 1));
           

            UH_2nd
               = new ListOption<PinTriggerMode2>(
               new Register<PinTriggerMode2>(PinTriggerMode2.Unhold, new Dictionary<int, PinTriggerMode2> {
                    { 0, PinTriggerMode2.Unhold },{ 1, PinTriggerMode2.Hold }
               }, 1, 7, 1));
           
            // RI_2nd starts the third group at (2,0), apart from EL_2nd and UH_2nd at (1,6) and
            // (1,7).
            RI_2nd
                = new ListOption<PinTriggerMode3>(
               new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger, new Dictionary<int, PinTriggerMode3> {
                    { 0, PinTriggerMode3.Irretrigger },{ 1, PinTriggerMode3.Retrigger }
               }, 2, 0, 1));
      
            Toggle_2nd
              = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 1, 1));
         
            TriggerFunction_2nd
               = new ListOption<PinTriggerFunciton>(
               new Register<PinTriggerFunciton>(PinTriggerFunciton.Sequential, new Dictionary<int, PinTriggerFunciton> {
                    { 0, PinTriggerFunciton.Sequential },{ 1, PinTriggerFunciton.Random }
               }, 2, 2, 1));
           
            Reset_2nd
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 3, 1));
          
            LevelSequential_2nd
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 4, 1));
          
            EdgeLoop_2nd
              = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 5, 1));
         
            LoopOnOff_2nd
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 6, 1));
          
            // LoopEnd_2nd takes the last pair, (2,7), so all eight slots in each of the three
            // groups are now in use.
            LoopEnd_2nd
               = new ListOption<SwitchType>(
               new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType> {
                    { 0, SwitchType.Disabled },{ 1, SwitchType.Enabled }
               }, 2, 7, 1));
          
        }

        /// <summary>
        /// Encodes this pin's settings into a new byte array.
        /// </summary>
        internal byte[] GenerateDatas()
        {
            // The array is zero-filled and always 16 bytes long, however many registers there are.
            var datas = new byte[16];
            // GetProperties without flags returns only public properties, and OfType drops any
            // value that is not an absListOption. That leaves the 24 options and excludes
            // ChipSeries.
            var properties = typeof(MicronsQSpeechPinOption).GetProperties().Select(info=>info.GetValue(this)).OfType<absListOption>();
            // Every option receives the same array. Reflection does not promise a property order,
            // so the result must not depend on which option runs first.
            foreach (var property in properties)
                property.GetValue(datas);
            return datas;
        }
        /// <summary>
        /// Decodes a pin's byte array into an OptionList with one entry per option. Each entry is
        /// keyed by its OptionItem and built by that option's register from the array, the chip
        /// series and the key.
        /// </summary>
        internal OptionList GetOption(byte[] datas)
        {
            // MicronsQSpeechPins.GetOption later inspects the QSpeech_Debounce entry built here
            // and may replace it.
            return new OptionList {
                { OptionItem.QSpeech_PinIOMode, IO.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PinIOMode) },
                { OptionItem.QSpeech_EL, EL.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_EL) },
                { OptionItem.QSpeech_UH, UH.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_UH) },
                { OptionItem.QSpeech_RI, RI.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_RI) },
                { OptionItem.QSpeech_Debounce, Debounce.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Debounce) },
                { OptionItem.QSpeech_PinInputType, InputType.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PinInputType) },
                { OptionItem.QSpeech_ToggleOnOff, Toggle.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_ToggleOnOff) },
                { OptionItem.QSpeech_TriggerFunction, TriggerFunction.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_TriggerFunction) },
                { OptionItem.QSpeech_Reset, Reset.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Reset) },
                { OptionItem.QSpeech_LevelSequential, LevelSequential.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LevelSequential) },
                { OptionItem.QSpeech_EdgeLoop, EdgeLoop.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_EdgeLoop) },
                { OptionItem.QSpeech_LoopOnOff, LoopOnOff.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LoopOnOff) },
                { OptionItem.QSpeech_LoopEnd, LoopEnd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LoopEnd) },
                
                { OptionItem.QSpeech_PinOutputType, OutputType.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_PinOutputType) },
                { OptionItem.QSpeech_EL_2nd, EL_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_EL_2nd) },
                { OptionItem.QSpeech_UH_2nd, UH_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_UH_2nd) },
                { OptionItem.QSpeech_RI_2nd, RI_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_RI_2nd) },
                { OptionItem.QSpeech_ToggleOnOff_2nd, Toggle_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_ToggleOnOff_2nd) },
                { OptionItem.QSpeech_TriggerFunction_2nd, TriggerFunction_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_TriggerFunction_2nd) },
                { OptionItem.QSpeech_Reset_2nd, Reset_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_Reset_2nd) },
                { OptionItem.QSpeech_LevelSequential_2nd, LevelSequential_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LevelSequential_2nd) },
                { OptionItem.QSpeech_EdgeLoop_2nd, EdgeLoop_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_EdgeLoop_2nd) },
                { OptionItem.QSpeech_LoopOnOff_2nd, LoopOnOff_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LoopOnOff_2nd) },
                { OptionItem.QSpeech_LoopEnd_2nd, LoopEnd_2nd.Register.GetOption(datas, ChipSeries, OptionItem.QSpeech_LoopEnd_2nd) },
               
            };
        }
    }
}
