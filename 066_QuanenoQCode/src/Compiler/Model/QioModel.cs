namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Builders;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Specify the QIO option.
    /// </summary>
    internal class QioOptionItem  
    {
        /// <summary>
        /// Gets the option value
        /// </summary>
        public object Value;

        /// <summary>
        /// Where the option was written, used to place messages about its value.
        /// </summary>
        public ITextLocation Location;
    }

    /// <summary>
    /// Specify the Qio pin mapping.
    /// </summary>
    internal class QioPinMapping 
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public NumberModel Index;

        /// <summary>
        /// Gets or sets the pin mode.
        /// </summary>
        public PinModel Pin;
    }

    /// <summary>
    /// Specify the Qio setting.
    /// </summary>
    internal class QioSetting
    {
        /// <summary>
        /// The name.
        /// </summary>
        public NameModel Name;

        /// <summary>
        /// Pin mapping collection.
        /// </summary>
        public readonly List<QioPinMapping> Mappings = new List<QioPinMapping>();
    }

    /// <summary>
    /// IOModel.
    /// </summary>
    internal class QioModel
    {
        /// <summary>
        /// Gets or sets the timer model.
        /// </summary>
        public Timer Timer { get; set; }

        
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location;

        /// <summary>
        /// Quality setting.
        /// </summary>
        public readonly List<QioSetting> Settings = new List<QioSetting>();

        /// <summary>
        /// Gets or sets the HW PBFrameRate
        /// </summary>
        public PWMFrameRate HwPwmPBFrameRate { get; set; }

        /// <summary>
        /// Gets the HW PDFrameRate.
        /// </summary>
        public PWMFrameRate HwPwmPDFrameRate { get; set; }

        /// <summary>
        /// Gets or sets the pin settings.
        /// </summary>
        public PinsModel HwPwmPins { get; set; }


        /// <summary>
        /// All option value.
        /// </summary>
        public readonly Dictionary<OptionId, QioOptionItem> Options = new Dictionary<OptionId, QioOptionItem>();
    }
}
