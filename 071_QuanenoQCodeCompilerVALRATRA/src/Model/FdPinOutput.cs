/*
 * Defines the FD variant of an output pin. During collection it finds the pin's IO info entry by
 * port and feet, registers that entry's name with the FD service, and sets the OUTPUT_FD program
 * config. Validation runs the base checks, reports a missing or reserved pin, and requires the
 * OUTPUT_FD option.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal class FdPinOutput : PinOutputBase
    {
        public FdPinOutput(Quaneno.QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(System.IServiceProvider provider)
        {
            base.CollectInformation(provider);

            // FD Pinの情報を収集
            var p = provider.GetService<INY7IoInfo>().Pins.FirstOrDefault(o => o.Port == Pin.Port && o.Feet == Pin.Feet);
            var config = provider.GetService<IProgramConfig>();
            var fd = provider.GetService<IFdService>();
            // FDの設定を追加
            if (p != null)
            {
                // With no matching entry no FD pin is registered, yet the OUTPUT_FD config below
                // is still set.
                fd.AddPin(p.Name);
            }
            // config
            config.Set(ConfigId.OUTPUT_FD);
        }
        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);

            // 存在しない場合はエラー
            validatePinExists(ec, provider);

            // 予約済みの場合はエラー
            validatePinReserved(ec, provider);

            // OUTPUT FD Option
            if ( ! provider.GetService<IOptionService>().IsOptionSet(OptionId.OUTPUT_FD))
            {
                // The option's QcText is passed so the error names the option that is not set.
                ec.Add(Location, QCodeErrorId.OUTPUTFD_NOT_USE, OptionId.OUTPUT_FD.QcText());
            }
        }
        /// <summary>
        /// コード値
        /// </summary>
        public override int Code { get { return 4; } }
    }
}
