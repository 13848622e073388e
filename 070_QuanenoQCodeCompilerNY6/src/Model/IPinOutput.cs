/*
 * Represents an output written to a pin, each kind with a numeric code: a stored low/high value, a
 * signal routed through the Vdx service (code 3), or an unrecognised output type (code -1).
 * CollectInformation records facts into shared services and Validate reports problems into an
 * error collector, both reading their state from services obtained through the provider. The base
 * class supplies two shared checks: the pin exists among the selected body's pins, and the pin is
 * not configured in a reserved mode.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;

#pragma warning disable 1591 // missing XML Document
namespace Quaneno.QCode.Compiler.NY6.Model
{

    /// <summary>
    /// ピンに対して出力を行うための抽象クラス。
    /// </summary>
    internal abstract class PinOutputBase : IPinOutput
    {
        /// <summary>
        /// Numeric code for this output: the stored value for LowHighPinOutput, 0x03 for
        /// VdxPinOutput, -1 for UnknownPinOutput.
        /// </summary>
        public abstract int Code { get; }

        /// <summary>
        /// ポートIDを提供します。
        /// </summary>
        public PinName Pin { get; private set; }

        /// <summary>
        /// Source position attached to every error this output reports.
        /// </summary>
        protected ITextLocation Location { get; private set; }

        /// <summary>
        /// インスタンスの初期化を行います。
        /// </summary>
        public PinOutputBase(PinName pin, ITextLocation location)
        {
            Pin = pin; Location = location;
        }

        #region IPinOutput メンバ

        public virtual void CollectInformation(IServiceProvider provider)
        {
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
        #endregion

        /// <summary>
        /// Requires the option service's Body to be an IMicronMaskRom, because the cast result is
        /// used without a null check; a pin matching on both port and feet passes, otherwise
        /// NY6OutputPinNotFound is reported.
        /// </summary>
        protected void validatePinExists(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var mask = opt.Body as IMicronMaskRom;
            var t = mask.Pins.FirstOrDefault(p => (p.Port == Pin.Port && p.Feet == Pin.Feet));
            if (t != null)
                return;
            ec.Add(Location, QCodeErrorId.NY6OutputPinNotFound, Pin.ToString());
        }

        protected void validatePinReserved(IErrorCollect ec, IServiceProvider provider)
        {
            var pin = provider.GetService<IIoPinService>();
            var info = pin.AsIoInfo();

            var found = info.Pins.FirstOrDefault(o => (o.Port == Pin.Port && o.Feet == Pin.Feet));

            // A pin absent from the I/O configuration is not treated as reserved; whether it
            // exists at all is checked separately by validatePinExists.
            if (found == null)
            {
                return;
            }

            var status = found.Mode;

            // Only the seven Reserved modes produce an error; every other mode passes silently.
            switch (status)
            {
                case PinMode.Reserved0:
                case PinMode.Reserved1:
                case PinMode.Reserved2:
                case PinMode.Reserved3:
                case PinMode.Reserved4:
                case PinMode.Reserved5:
                case PinMode.Reserved6:
                    ec.Add(Location, QCodeErrorId.NY6OutputPinIsReserved, Pin.ToString());
                    break;
            }
        }
    }

    internal class LowHighPinOutput : PinOutputBase
    {
        /// <summary>
        /// Returned unchanged as Code.
        /// </summary>
        private int value;

        public LowHighPinOutput(int value, PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.value = value;
        }

        /// <summary>
        /// A fixed level output registers nothing with any service.
        /// </summary>
        public override void CollectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// 制約チェックを行います。
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);
        }

        public override int Code
        {
            get { return value; }
        }
    }
    internal class VdxPinOutput : PinOutputBase
    {
        string signalName;
        public VdxPinOutput(string signalName, PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.signalName = signalName;
        }

        /// <summary>
        /// Registers the signal with the Vdx service only when the I/O configuration has this pin,
        /// matched by name, in Output mode; otherwise nothing is recorded.
        /// </summary>
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);

            var pin = provider.GetService<IIoPinService>();
            var vdx = provider.GetService<IVdxService>();

            var info = pin.AsIoInfo();

            if (info.Pins.Any(o => o.Mode == PinMode.Output && o.Name == Pin))
            {
                vdx.SetPinSignal(Pin, signalName, Location);
            }
        }

        /// <summary>
        /// 制約チェックを行います。
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);
            var pin = provider.GetService<IIoPinService>();
            var vdx = provider.GetService<IVdxService>();
            var info = pin.AsIoInfo();

            // Here pins are matched by Name rather than by port and feet; a pin missing from the
            // configuration ends the checks with no further errors.
            var p = info.Pins.FirstOrDefault(o => (o.Name == Pin));
            if (p == null)
                return;
            // Vdx routing requires the pin's special usage to be DIRECT_OUTPUT; otherwise one
            // error is added and the remaining checks are skipped.
            if (p.Usage != NY6SpecialUsage.DIRECT_OUTPUT)
            {
                ec.Add(Location, QCodeErrorId.NY6OutputViaVdxNotMatchUsage, Pin.ToString());
                return;
            }

            // The signal name is compared case-insensitively with the first element of each signal
            // the Vdx service reports for the pin.
            if (!vdx.SignalsOnPin(Pin).Any(o => string.Compare(o.Item1, signalName, true) == 0))
            {
                ec.Add(Location, QCodeErrorId.NY6VdxSignalNotFound, signalName);
            }

            // playmode が CPU 起動のアクションから参照されているかを確認する
            var service = provider.GetService<IActionFileService>();

            // Each action file flagged WithActionTable (the flag VdxTarget.TryFind sets) must
            // contain the signal as a label or name, compared case-insensitively; every file
            // lacking it yields its own error naming that file.
            foreach (var actionFile in service.ActionFiles.Where(o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.WithActionTable)))
            {
                if (!actionFile.Item2.Labels.Any(o => string.Compare(o.Label, signalName, true) == 0 || string.Compare(o.Name, signalName, true) == 0))
                {
                    ec.Add(Location, QCodeErrorId.NY6VdxSignalNotUseInVdxActionTable, signalName, actionFile.Item1);
                }
            }
        }
        /// <summary>
        /// Fixed code 3 identifies output driven through the Vdx service.
        /// </summary>
        public override int Code
        {
            get { return 0x03; }
        }
    }
    internal class UnknownPinOutput : PinOutputBase
    {
        QCodeOutputStateValueType type;
        public UnknownPinOutput(QCodeOutputStateValueType type, PinName pin, ITextLocation location)
            : base(pin, location)
        {
            this.type = type;
        }
        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);

        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            // This error is added unconditionally after the existence check, so every
            // UnknownPinOutput produces at least one error.
            ec.Add(Location, QCodeErrorId.NY6UnknownPinOutput, type.QcText());
        }
        public override int Code
        {
            // -1 marks an output that has no valid code.
            get { return -1; }
        }
    }
}
