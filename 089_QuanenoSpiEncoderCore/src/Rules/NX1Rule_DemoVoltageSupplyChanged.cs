/*
 * Passes the newly selected supply voltage straight to GlobalRule.ModifyRegistryVoltage; this rule
 * neither reads nor changes the project.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 電源電圧変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NX1Rule_DemoVoltageSupplyChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
