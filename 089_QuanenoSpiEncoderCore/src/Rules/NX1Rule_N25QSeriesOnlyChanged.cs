/*
 * Ties the anti-copy option to the new flag. Value enables or disables it, and disabling also sets
 * its value to false, so this rule never leaves anti-copy on while it is disabled.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// N25Q専用変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_N25QSeriesOnlyChanged : AbstractRule<Boolean>
    {
        public NX1Rule_N25QSeriesOnlyChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            // The value is cleared only on the disabling path; enabling keeps whatever value was
            // stored before.
            Project.Info.AntiCopy.Enabled = Value;
            if (!Project.Info.AntiCopy.Enabled)
            {
                Project.Info.AntiCopy.Value = false;
            }
        }
    }
}
