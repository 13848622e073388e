using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Builders;
    using System.Linq;

    /// <summary>
    /// PWM IO OptionSpec
    /// </summary>
    internal class PwmIoOption : OptionItem
    {
        /// <summary>
        /// Gets or sets the name location.
        /// </summary>
        public ITextLocation NameLocation { get; set; }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the value location.
        /// </summary>
        public ITextLocation ValueLocation { get; set; }
    }

    /// <summary>
    /// PWM configuration item.
    /// </summary>
    internal class PwmConfigItem
    {
        /// <summary>
        /// Pin.
        /// </summary>
        public PinName Pin { get; set; }
        
        /// <summary>
        /// Location.
        /// </summary>
        public ITextLocation Location { get; set; }

        
        /// <summary>
        /// Checks if the item has output setting.
        /// </summary>
        /// <returns></returns>
        public bool HasOutput()
        {
            // Both the file and the signal must be present; only one of them counts as no output.
            return this.VioFile != null && this.SignalName != null;
        }

        /// <summary>
        /// Gets or sets the vio file.
        /// </summary>
        public NameModel VioFile { get; set; }

        /// <summary>
        /// Gets or sets signal.
        /// </summary>
        public NameModel SignalName { get; set; }

        /// <summary>
        /// Override ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.HasOutput())
            {
                // Rendered as file.signal, for example a file "a" and signal "b" give "a.b".
                return this.VioFile.Text + "." + this.SignalName.Text;
            }
            // Pins with no output print as X.
            return "X";
        }

    }

    /// <summary>
    /// Pwm io model.
    /// </summary>
    internal class PwmIoModel
    {


        /// <summary>
        /// Option map.
        /// </summary>
        public readonly Dictionary<OptionId, PwmIoOption> Options = new Dictionary<OptionId, PwmIoOption>();

        /// <summary>
        /// Pins
        /// </summary>
        public readonly List<PinModel> Pins = new List<PinModel>();

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location { get; set; }

        /// <summary>
        /// PWM configuration items.
        /// </summary>
        public readonly List<PwmConfig> Items = new List<PwmConfig>();

        /// <summary>
        /// Gets or sets the HW PBFrameRate
        /// </summary>
        public PWMFrameRate HwPwmPBFrameRate { get; set; }

        /// <summary>
        /// Gets the HW PDFrameRate.
        /// </summary>
        public PWMFrameRate HwPwmPDFrameRate { get; set; }

        /// <summary>
        /// Gets or sets the SW frame rate.
        /// </summary>
        public PWMFrameRate SwPwmFrameRate { get; set; }

        /// <summary>
        /// Gets the convert mode.
        /// </summary>
        public PioConvertMode ConvertMode { get; set; }

        /// <summary>
        /// Gets the refresh rate.
        /// </summary>
        public int RefreshRateInUs { get; set; }

        /// <summary>
        /// Accept from visitor.
        /// </summary>
        /// <param name="visitor"></param>
        public void Accept(IQCodeModelVisitor visitor)
        {

        }
    }
}
