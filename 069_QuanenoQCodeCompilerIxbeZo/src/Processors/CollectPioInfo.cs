using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Registers the pins of the PWM IO section with the PWM service: a pin that can pulse in
    /// hardware is driven by hardware PWM, any other one by software PWM, as for PwmOut.
    /// </summary>
    internal class CollectPioInfo : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var pio = provider.GetService<IPioService>();
            if (!pio.Configs.Any())
            {
                return;
            }
            var pwm = provider.GetService<IPwmIoService>();
            var config = provider.GetService<IProgramConfigService>();
            var body = provider.GetService<IOptionService>().Body as IMicronMaskRom;
            foreach (var pin in pio.Pins.Select(p => p.Name).Where(n => n != null))
            {
                var bodyPin = body == null ? null : body.Pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                if (bodyPin != null && bodyPin.Supports(MicronPinFunction.Pulse))
                {
                    pwm.AddHw(pin, false);
                    config.Set(ConfigId.PWM_HW);
                }
                else
                {
                    pwm.AddSw(pin, false);
                    config.Set(ConfigId.PWM_SW);
                }
            }
        }
    }

    /// <summary>
    /// Marks the QIO features the program uses: QIO when the QIO section sets pins up, and the
    /// user's own QIO routine when the program gives one.
    /// </summary>
    internal class CollectQioInfo : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var config = provider.GetService<IProgramConfigService>();
            if (!provider.GetService<IQioService>().IsDefaultSetting)
            {
                config.Set(ConfigId.QIO);
            }
            if (provider.GetService<IQioCustomService>().Exists)
            {
                config.Set(ConfigId.QIO_CUSTOM);
            }
        }
    }

    /// <summary>
    /// Marks what the encoded resources put on SPI flash: the melody database.
    /// </summary>
    internal class CollectResourceInfo : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            if (provider.GetService<IMelodyDatabaseService>().QmdOnSpi)
            {
                provider.GetService<IProgramConfigService>().Set(ConfigId.SPI_MIDI);
            }
        }
    }
}
