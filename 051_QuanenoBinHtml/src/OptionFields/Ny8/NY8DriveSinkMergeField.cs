/*
 * Merges several per-pin drive and sink switches into one label for a table column bound to
 * DRSK_15. The public GetOption caches the chip and its mask ROM body id on the first call, then
 * defers to the base column. The protected overload checks the switches in a fixed priority order
 * and returns the first matching label, falling back to "Normal".
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition.details;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Ny8
{
    class NY8DriveSinkMergeField : TableColumn
    {
        /// <summary>
        /// Filled from the first bin file seen; later calls reuse it even if a different bin file
        /// is passed.
        /// </summary>
        private Chip chip;
        private MaskRomId icbody;
        public NY8DriveSinkMergeField() : base(OptionItem.DRSK_15)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // The chip name is looked up through MaskRomManager to get the body id that the Pin3_4
            // check below compares.
            if (chip == null)
            {
                chip = binfile.GetChip();
                icbody = MaskRomManager.GetBody(chip.ChipName).Id;
            }
            return base.GetOption(target, binfile);
        }
        protected override IResult GetOption(IGetOptionable target)
        {
            var optionType = target.GetOption(OptionItem.RD_Car15a17a19a21a23) as ITypeResult<SwitchType>;
            var sinkLarge = GetSwitch(target, ExtOptionItem.NY8_PinSmallSink);
            var lowDr = GetSwitch(target, OptionItem.SINK_CURRENT_25);
            var ultraSk = GetSwitch(target, OptionItem.DRSK_15);
            var ultraDr = GetSwitch(target, OptionItem.DRSK_25);
            var largeDr = GetSwitch(target, OptionItem.SINK_CURRENT_HIGH_25);
            var superSk = GetSwitch(target, OptionItem.SINK_CURRENT_HIGH_15);
            var driveSink = GetSwitch(target, ExtOptionItem.NY8_PinSmallDriveSink);
            // A set RD_Car15a17a19a21a23 option overrides every switch and shows that option's own
            // description.
            if (optionType != null && optionType.Value == SwitchType.ON)
            {
                return new ChangeTextResult(OptionItem.RD_Car15a17a19a21a23.GetDescription(), optionType);
            }
            // Order matters: the combined pairs are tested before the single switches, so largeDr
            // with lowDr gives "Large Drive / Sink" before ultraSk is looked at.
            if (largeDr & lowDr)
            {
                return new GeneralResult("Large Drive / Sink");
            }
            if (largeDr & ultraSk)
            {
                return new GeneralResult("Large Drive / Ultra Sink");
            }
            if (superSk & ultraDr)
            {
                return new GeneralResult("Ultra Drive / Super Sink");
            }
            // Only a Pin3_4 pin on the chip whose body id equals 32795 gets the large-sink label;
            // other ultra-sink pins read "Ultra Drive / Sink".
            if (ultraSk)
            {
                var hvType = target.GetOption(OptionItem.PIN_TYPE) as ITypeResult<PinType>;
                if (hvType.Value == PinType.Pin3_4 && (int)icbody == 32795)
                {
                    return new GeneralResult("Ultra Drive / Large Sink");
                }
                return new GeneralResult("Ultra Drive / Sink");
            }
            if (lowDr)
            {
                return new GeneralResult("Large Drive / Sink");
            }
            if (sinkLarge)
            {
                return new GeneralResult("Small Sink");
            }
            if (driveSink)
            {
                return new GeneralResult("Small Drive/Sink");
            }
            return new GeneralResult("Normal");
        }
        /// <summary>
        /// A missing, differently typed or non-ON option counts as false; the ExtOptionItem
        /// overload below does the same through GetExtOption.
        /// </summary>
        private bool GetSwitch(IGetOptionable pin, OptionItem tag)
        {
            var ctrl = pin.GetOption(tag) as ITypeResult<SwitchType>;
            if (ctrl != null && ctrl.Value == SwitchType.ON)
                return true;
            return false;
        }
        private bool GetSwitch(IGetOptionable pin, ExtOptionItem tag)
        {
            var ctrl = pin.GetExtOption(tag) as ITypeResult<SwitchType>;
            if (ctrl != null && ctrl.Value == SwitchType.ON)
                return true;
            return false;
        }
    }
}
