/*
 * Models an output pin in QIO mode. CollectInformation sets hasQio and hasOutputQio on the shared
 * IProgramConfig and passes the pin to the QIO service. Validate checks that the pin exists and is
 * not reserved, and it requires at least one voice file that supports QIO. QioValue and Io2Value
 * are 1, and the others are 0.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    class QioPinOutput : PinOutputBase
    {
        public QioPinOutput(PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
            IProgramConfig config = provider.GetService<IProgramConfig>();
            config.hasQio = true;
            config.hasOutputQio = true;
            // Each QioPinOutput passes its own pin here during the information pass, after the
            // config flags are already set.
            provider.GetService<IQioService>().UseQioPin(this.Pin);
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            this.validatePinExists(ec, provider);
            this.validatePinReserved(ec, provider);
            IVoiceFileService service = provider.GetService<IVoiceFileService>();
            var vfConfig = service.AllVoiceFile;
            // An empty voice-file list also raises INVALID_FLAG_QIO. A single supporting file is
            // enough for every QIO output to pass this check.
            if (!vfConfig.Any(v=>v.SupportQIO))
            {
                ec.Add(Location, QCodeErrorId.INVALID_FLAG_QIO);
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
            get { return 0; }
        }

        public override int QioValue
        {
            get { return 1; }
        }

        public override int VioValue
        {
            get { return 0; }
        }
    }
}
