/*
 * Defines an output pin whose code is 2, adding nothing to information collection. Beyond the base
 * validation it checks only that the pin exists, leaving out the reservation check that the AIO
 * and FD outputs make.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal class NoChangePinOutput : PinOutputBase
    {
        public NoChangePinOutput(Quaneno.QCode.PinName pin, ITextLocation location)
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
        }
        /// <summary>
        /// コード値
        /// </summary>
        public override int Code { get { return 2; } }
    }
}
