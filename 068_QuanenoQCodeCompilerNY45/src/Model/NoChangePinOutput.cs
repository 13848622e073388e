/*
 * Two output-pin models for a pin that is left unchanged share one set of values: Io2Value is 1,
 * and Io1, Fd, Qio and Vio are 0. Neither adds anything to the base information pass. They differ
 * only in validation. NoChangePinOutput checks that the pin exists, while
 * NoChangeOnNonexistPinOutput runs only the base checks.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    class NoChangePinOutput : PinOutputBase
    {
        public NoChangePinOutput(PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            // Unlike the FD, QIO and AIO outputs, this class does not call validatePinReserved.
            this.validatePinExists(ec, provider);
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
            get { return 0; }
        }

        public override int VioValue
        {
            get { return 0; }
        }
    }

    class NoChangeOnNonexistPinOutput : PinOutputBase
    {
        public NoChangeOnNonexistPinOutput(PinName pin, ITextLocation location)
            : base(pin, location)
        {
        }
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }
        /// <summary>
        /// This skips validatePinExists, so a pin that check would reject raises no error from this
        /// class. The output values are the same as those of NoChangePinOutput.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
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
            get { return 0; }
        }

        public override int VioValue
        {
            get { return 0; }
        }
    }
}
