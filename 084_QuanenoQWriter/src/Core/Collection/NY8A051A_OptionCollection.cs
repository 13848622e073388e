/*
 * Builds the option table for the NY8A051A chip. The base class is constructed from the bin file
 * first. The constructor then fills fifteen entries, one per OptionItem. Each entry comes from the
 * base GenerateOptionResult, typed with the options enum that holds that setting's values. The
 * Rules and TitleCollection overrides supply this chip's rule and title sets to the base class.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A051A_OptionCollection : Abstract_OptionCollection
    {
        #region Properties

        /// <summary>
        /// Property initializers run before the base constructor, so both overrides already hold
        /// their collections while the base constructor and the calls below run.
        /// NY8A051A_RuleCollection is assigned to a Dictionary&lt;OptionItem, IRule&gt;, so it must
        /// derive from that type.
        /// </summary>
        protected override Dictionary<OptionItem, IRule> Rules { get; } = new NY8A051A_RuleCollection();
        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A051A_TitleCollection();

        #endregion Properties

        public NY8A051A_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // The type argument picks the enum used to read each option. Option1MHZ and Option2MHZ
            // share OscillatorType, the two voltage options share VoltageType, and the WDT and LVR
            // time options share TimeType.
            this[OptionItem.Option1MHZ] = GenerateOptionResult<Bin.Core.Options.OscillatorType>(OptionItem.Option1MHZ);
            this[OptionItem.Option2MHZ] = GenerateOptionResult<Bin.Core.Options.OscillatorType>(OptionItem.Option2MHZ);
            this[OptionItem.OptionOSC] = GenerateOptionResult<Bin.Core.Options.OscillatorClockType>(OptionItem.OptionOSC);
            this[OptionItem.OptionSystemClock] = GenerateOptionResult<Bin.Core.Options.InstructionClockType>(OptionItem.OptionSystemClock);
            this[OptionItem.OptionLVR] = GenerateOptionResult<Bin.Core.Options.LvrSettingType>(OptionItem.OptionLVR);
            this[OptionItem.Option0_2V_OR_4_3V] = GenerateOptionResult<Bin.Core.Options.VoltageType>(OptionItem.Option0_2V_OR_4_3V);
            this[OptionItem.OptionMICROPHON] = GenerateOptionResult<Bin.Core.Options.SwitchType>(OptionItem.OptionMICROPHON);
            this[OptionItem.OptionWDT] = GenerateOptionResult<Bin.Core.Options.WDTEventType>(OptionItem.OptionWDT);
            this[OptionItem.OptionWDTTIME] = GenerateOptionResult<Bin.Core.Options.TimeType>(OptionItem.OptionWDTTIME);
            this[OptionItem.OptionOSCSTABLE] = GenerateOptionResult<Bin.Core.Options.SwitchType>(OptionItem.OptionOSCSTABLE);
            this[OptionItem.LVRTIME] = GenerateOptionResult<Bin.Core.Options.TimeType>(OptionItem.LVRTIME);
            this[OptionItem.OptionTMR0] = GenerateOptionResult<Bin.Core.Options.Timer0SourceType>(OptionItem.OptionTMR0);
            this[OptionItem.OptionIRCURRENT] = GenerateOptionResult<Bin.Core.Options.IrCurrentType>(OptionItem.OptionIRCURRENT);
            this[OptionItem.Option0_2V] = GenerateOptionResult<Bin.Core.Options.VoltageType>(OptionItem.Option0_2V);
            this[OptionItem.OptionTRIM] = GenerateOptionResult<Bin.Core.Options.TrimOffset>(OptionItem.OptionTRIM);
        }
    }
}
