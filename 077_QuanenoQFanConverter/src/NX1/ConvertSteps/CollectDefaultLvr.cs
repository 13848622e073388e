/*
 * Fills in a default LVR voltage on the shared model when the user left it on Auto. The value
 * comes from per-family tables keyed by the oscillator clock in MHz. Execute resolves the mask-ROM
 * body named by the model's IcBody. getDefaultLvrVoltage then picks a table from the body's family
 * and from whether the body supports the CasEvent hardware function, and takes the first entry of
 * the row for the clock. Every later step that reads the same model sees the value written here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    using LvrVoltage = Quaneno.Core.LvrVoltage;

    class CollectDefaultLvr : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 1; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            QFanModel model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;
            // An explicit, non-Auto choice is kept as it is, and the step succeeds without any
            // lookup.
            if (model.LvrVoltage != LvrVoltage.Auto) return true;
            var body = MaskRomManager.GetBody(model.IcBody);
            // An unknown body stops the conversion, but this step leaves result untouched, so it
            // sets no message.
            if (body == null) return false;
            model.LvrVoltage = getDefaultLvrVoltage(body.Id, model.OSC);
            return true;
        }

        #endregion

        /// <summary>
        /// Each table maps a clock in MHz to candidate voltages, and only the first entry is used.
        /// A clock with no row makes the indexer throw KeyNotFoundException. For example, an NX12F
        /// body that supports CasEvent at 32 MHz takes the FM5_OS row and returns T0V66. Any other
        /// body outside NX13FM6 at 32 MHz returns T0V65.
        /// </summary>
        private LvrVoltage getDefaultLvrVoltage(MaskRomId bodyId, int clockInMhz)
        {
            var body = MaskRomManager.GetBody(bodyId);
            bool isNX13FMOrHigherBody = body.Supports(HardwareFunction.SupportCasEvent);

            Dictionary<int, LvrVoltage[]> bodyFM5 = new Dictionary<int, LvrVoltage[]>()
            {
                {12, new[]{LvrVoltage.T0V33, LvrVoltage.T1V6, LvrVoltage.T2V25, LvrVoltage.T0V60, LvrVoltage.T0V50}},
                {16, new[]{LvrVoltage.T2V25, LvrVoltage.T0V60, LvrVoltage.T0V50, LvrVoltage.T0V63, LvrVoltage.T0V55}},
                {24, new[]{LvrVoltage.T0V55, LvrVoltage.T1V7, LvrVoltage.T0V52, LvrVoltage.T0V65, LvrVoltage.T0V66}},
                {32, new[]{LvrVoltage.T0V65, LvrVoltage.T0V66, LvrVoltage.T0V53, LvrVoltage.T0V67, LvrVoltage.T0V68}},
            };
            // Differs from bodyFM5 only in the 32 MHz row, whose first entry is T0V66 rather than
            // T0V65.
            Dictionary<int, LvrVoltage[]> bodyFM5_OS = new Dictionary<int, LvrVoltage[]>()
            {
                {12, new[]{LvrVoltage.T0V33, LvrVoltage.T1V6, LvrVoltage.T2V25, LvrVoltage.T0V60, LvrVoltage.T0V50}},
                {16, new[]{LvrVoltage.T2V25, LvrVoltage.T0V60, LvrVoltage.T0V50, LvrVoltage.T0V63, LvrVoltage.T0V55}},
                {24, new[]{LvrVoltage.T0V55, LvrVoltage.T1V7, LvrVoltage.T0V52, LvrVoltage.T0V65, LvrVoltage.T0V66}},
                {32, new[]{LvrVoltage.T0V66, LvrVoltage.T0V53, LvrVoltage.T0V67, LvrVoltage.T0V68, LvrVoltage.T0V54}},
            };
            // NX13FM6 bodies have one row each: 40 MHz without CasEvent support and 48 MHz with
            // it. Any other clock on those bodies throws.
            Dictionary<int, LvrVoltage[]> bodyFM6 = new Dictionary<int, LvrVoltage[]>()
            {
                {40, new[]{LvrVoltage.T2V25}},
            };
            Dictionary<int, LvrVoltage[]> bodyFM6_OS = new Dictionary<int, LvrVoltage[]>()
            {
                {48, new[]{LvrVoltage.T2V25}},
            };
            if (isNX13FMOrHigherBody && body.Family == ChipFamily.NX12F)
            {
                return bodyFM5_OS[clockInMhz].First();
            }
            if (isNX13FMOrHigherBody && body.Family == ChipFamily.NX13FM6)
            {
                return bodyFM6_OS[clockInMhz].First();
            }
            if (!isNX13FMOrHigherBody && body.Family == ChipFamily.NX13FM6)
            {
                return bodyFM6[clockInMhz].First();
            }
            // Fallback for NX12F bodies without CasEvent support and for every family not tested
            // above.
            return bodyFM5[clockInMhz].First();
        }
    }
}
