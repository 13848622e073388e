/*
 * Models an output pin in FD mode. CollectInformation marks the pin's port as having FD on the
 * shared IProgramConfig, so code that reads those per-port flags must run after this pass.
 * Validate checks that the pin exists and is not reserved, and it requires the
 * Non_Voice_Oriental_product option. The value properties report Io2 and Fd as 1 and the rest as
 * 0.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    class FdPinOutput : PinOutputBase
    {
        public FdPinOutput(PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // Only ports PA through PH set a flag. Any other port matches no case and leaves the
            // config unchanged. Flags are only ever set to true, so three FD pins on PB give the
            // same config as one.
            switch (Pin.Port)
            {
                case MicronPort.PA:
                    config.hasPAFD = true;
                    break;
                case MicronPort.PB:
                    config.hasPBFD = true;
                    break;
                case MicronPort.PC:
                    config.hasPCFD = true;
                    break;
                case MicronPort.PD:
                    config.hasPDFD = true;
                    break;
                case MicronPort.PE:
                    config.hasPEFD = true;
                    break;
                case MicronPort.PF:
                    config.hasPFFD = true;
                    break;
                case MicronPort.PG:
                    config.hasPGFD = true;
                    break;
                case MicronPort.PH:
                    config.hasPHFD = true;
                    break;
            }
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            this.validatePinExists(ec, provider);
            this.validatePinReserved(ec, provider);
            // The option's QcText is passed as the error's argument alongside the pin's location.
            if (!provider.GetService<IOptionService>().IsOptionSet(OptionId.Non_Voice_Oriental_product))
            {
                ec.Add(Location, QCodeErrorId.INVALID_FLAG_FD, OptionId.Non_Voice_Oriental_product.QcText());
            }
        }

        public override int Io1Value
        {
            get { return 0; }
        }

        public override int Io2Value
        {
            get { return 1; }
        }

        public override int FdValue
        {
            get { return 1; }
        }

        public override int QioValue
        {
            get { return 0; }
        }

        public override int VioValue
        {
            get { return 0; }
        }
    }
}
