/*
 * Walks the whole program model with a nested walker and checks the pin of each PWM I/O step.
 * Pause and resume steps go through their own methods, which both end in the shared pin check;
 * other IPwmIoStep steps go straight to it. Validate stores the provider in a field before walking
 * because every check resolves its services from it. A pin on the I/O expander must be on an
 * enabled expander and support hardware PWM. Any other pin must appear, by port and feet, in the
 * chip body's pin list when that body is an IMicronMaskRom.
 */
using System;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class PwmStepValidator : IIxbeZoValidator
    {
        class StepVisitor : QCodeModelWalker
        {
            PwmStepValidator validator;

            public StepVisitor(PwmStepValidator validator)
            {
                this.validator = validator;
            }

            public override void VisitStep(IQCodeStep step)
            {
                // The pause and resume tests come before the general IPwmIoStep test, so those
                // steps are routed to their own methods rather than the general branch.
                if (step is Model.Steps.StepSystemFunctionPausePWM)
                {
                    validator.validatePausePin(step as IPwmIoStep);
                }
                else if (step is StepSystemFunctionResumePWM)
                {
                    validator.validateResumePin(step as IPwmIoStep);
                }
                else if (step is IPwmIoStep)
                {
                    validator.validatePin(step as IPwmIoStep);
                }
            }
        }

        /// <summary>
        /// Assigned at the start of Validate and read by every check during the walk.
        /// </summary>
        IServiceProvider provider;

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            this.provider = provider;
            StepVisitor visitor = new StepVisitor(this);
            provider.
            GetService<Model.QCodeProgram>().
            Accept(visitor);
        }

        private void validatePin(IPwmIoStep step)
        {
            // A step without a pin produces no errors.
            if (step.Pin == null)
                return;

            // Errors go to the collector resolved from the provider, not the one passed to
            // Validate.
            var errors = provider.GetService<IErrorCollect>();

            //same validation as sentence validation
            if (IoExpanderHelper.IsExpanderPin(step.Pin))
            {
                var iosvc = provider.GetService<Services.IIoExpanderService>();
                // The expander port is mapped to a software id, which is what the expander service
                // is asked about.
                int sw_id = IoExpanderHelper.GetExpanderSwId(step.Pin.PinValue.Port);
                if (!iosvc.IsEnabled(sw_id))
                {
                    //this port is not enabled.
                    errors.Add(step.Pin.Location, QCodeErrorId.MM_IO_PORT_NOT_ENABLED, "IO Expander");
                }
                else
                {
                    // Hardware-PWM support is checked only on an enabled expander, so a disabled
                    // port yields one error rather than two.
                    if (!IoExpanderHelper.PinSupportsHwPwm(step.Pin.PinValue))
                    {
                        errors.Add(step.Pin.Location, QCodeErrorId.MM_XP_PIN_NOT_SUPPORTED, step.Pin.PinValue);
                    }
                }
            }
            else
            {
                var service = provider.GetService<Services.IOptionService>();
                // When the body is not an IMicronMaskRom, a non-expander pin gets no check at all.
                if (service.Body is Quaneno.Core.IMicronMaskRom)
                {
                    var pin = (service.Body as Quaneno.Core.IMicronMaskRom).Pins.FirstOrDefault(o => o.Port == step.Pin.PinValue.Port && o.Feet == step.Pin.PinValue.Feet);
                    if (pin == null)
                    {
                        errors.Add(step.Pin.Location, QCodeErrorId.PIN_NOT_ALLOWED, step.Pin.PinValue.ToString());
                        return;
                    }
                }
            }
        }

        private void validatePausePin(IPwmIoStep step)
        {
            // Pause steps receive the same shared pin check as other PWM steps.
            validatePin(step);
            var service = provider.GetService<Services.IPwmIoService>();
            var ec = provider.GetService<IErrorCollect>();
        }

        private void validateResumePin(IPwmIoStep step)
        {
            validatePin(step);
        }
    }
}
