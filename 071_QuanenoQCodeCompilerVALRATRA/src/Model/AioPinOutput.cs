/*
 * Defines the AIO variant of an output pin, adding nothing to information collection. Validation
 * runs the base checks, reports a missing or reserved pin, and then requires at least one action
 * config that the action service classes as multi.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal class AioPinOutput : PinOutputBase
    {
        public AioPinOutput(Quaneno.QCode.PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(System.IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }
        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);

            // 存在しない場合はエラー
            validatePinExists(ec, provider);

            // 予約済みの場合はエラー
            validatePinReserved(ec, provider);

            // 複数 AIO の設定が必要
            var service = provider.GetService<IActionService>();
            // Any is false for an empty Configs list, so a program with no action configs also
            // gets MULTI_NEED.
            if ( ! service.Configs.Any( c => service.IsMulti( c) ) )
            {
                ec.Add(Location, QCodeErrorId.MULTI_NEED);
            }
        }
        /// <summary>
        /// コード値
        /// </summary>
        public override int Code { get { return 3; } }
    }
}
