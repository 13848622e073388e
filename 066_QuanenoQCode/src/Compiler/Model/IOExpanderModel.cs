namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Builders;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IoExpender model;
    /// </summary>
    internal class IoExpanderModel
    {
        /// <summary>
        /// Expander 0 field.
        /// </summary>
        public bool Expander0;

        /// <summary>
        /// Expander0 id.
        /// </summary>
        public int Expander0Id = 0;

        /// <summary>
        /// Expander 1 field.
        /// </summary>
        public bool Expander1;

        /// <summary>
        /// Expander1 id
        /// </summary>
        public int Expander1Id = 1;

        /// <summary>
        /// Expander 2 field.
        /// </summary>
        public bool Expander2;

        /// <summary>
        /// Expander 3 field.
        /// </summary>
        public bool Expander3;

        /// <summary>
        /// Expander2 id.
        /// </summary>
        public int Expander2Id = 2;

        /// <summary>
        /// Expander3 id.
        /// </summary>
        public int Expander3Id = 3;

        /// <summary>
        /// Direct debounce in milliseconds.
        /// </summary>
        public int DirectDebounceInMs;

        /// <summary>
        /// Matrix debounce in milliseconds.
        /// </summary>
        public int MatrixDebounceInMs;

        /// <summary>
        /// I2C master data pin.
        /// </summary>
        public PinName SDA;

        /// <summary>
        /// I2C master clock pin.
        /// </summary>
        public PinName SCL;

        /// <summary>
        /// HW PWM0 FrameRateSetting
        /// </summary>
        public PWMFrameRate HwFrameRate0;

        /// <summary>
        ///  HW PWM1 FrameRateSetting
        /// </summary>
        public PWMFrameRate HwFrameRate1;

        /// <summary>
        /// HW PWM2 FrameRateSetting
        /// </summary>
        public PWMFrameRate HwFrameRate2;

        /// <summary>
        /// HW PWM3 FrameRateSetting
        /// </summary>
        public PWMFrameRate HwFrameRate3;

        /// <summary>
        /// Direct power on trigger 0.
        /// </summary>
        public bool DirectPowerOnTrigger0;

        /// <summary>
        /// Direct power on trigger 1.
        /// </summary>
        public bool DirectPowerOnTrigger1;

        /// <summary>
        /// Direct power on trigger 2.
        /// </summary>
        public bool DirectPowerOnTrigger2;

        /// <summary>
        /// Direct power on trigger 3.
        /// </summary>
        public bool DirectPowerOnTrigger3;

        /// <summary>
        /// Matrix power on trigger.
        /// </summary>
        public bool MatrixPowerOnTrigger;

        /// <summary>
        /// All option values.
        /// </summary>
        public readonly Dictionary<OptionId, IoExpOption> OptionMap = new Dictionary<OptionId, IoExpOption>();

        /// <summary>
        /// Pin settings.
        /// </summary>
        private Dictionary<PinName, IoExpPinSettingCollection> pinSettings = new Dictionary<PinName, IoExpPinSettingCollection>();

        /// <summary>
        /// Expander0 pin mapping.
        /// </summary>
        private IoExpanderPinMapping exp0Mapping = new IoExpanderPinMapping();

        /// <summary>
        /// Expander1 pin mapping
        /// </summary>
        private IoExpanderPinMapping exp1Mapping = new IoExpanderPinMapping();

        /// <summary>
        /// Expander2 pin mapping.
        /// </summary>
        private IoExpanderPinMapping exp2Mapping = new IoExpanderPinMapping();

        /// <summary>
        /// Expander 3 pin mapping.
        /// </summary>
        private IoExpanderPinMapping exp3Mapping = new IoExpanderPinMapping();


        /// <summary>
        /// Matrix mapping collection
        /// </summary>
        private Dictionary<int, IoExpMatrixOptionValue> matrixMappings = new Dictionary<int, IoExpMatrixOptionValue>();

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <returns></returns>
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Checks if option is set.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsOptionSet(OptionId id)
        {
            // Keys are added by unshown builders, so presence here means the option was written in
            // the source, not that its value is valid.
            return this.OptionMap.ContainsKey(id);
        }

        /// <summary>
        /// Gets the option value location.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ITextLocation GetOptionLocation(OptionId id)
        {
            // Throws KeyNotFoundException when the option was never set, so callers must check
            // IsOptionSet first, unlike the led strip model which falls back to no location.
            return this.OptionMap[id].NameLocation;
        }

        /// <summary>
        /// Checks if io expander is available
        /// </summary>
        public bool Enable
        {
            get
            {
                // True when any one of the four expanders is switched on, so one enabled expander
                // is enough to treat the block as active.
                return this.Expander0 || Expander1 || this.Expander2 || this.Expander3;
            }
        }

        /// <summary>
        /// Checks if io expander is enable
        /// </summary>
        /// <param name="exp_id"></param>
        /// <returns></returns>
        public bool IsEnable(int exp_id)
        {
            // Only ids 0 to 3 exist; any other id reads as disabled instead of throwing, unlike
            // GetPinMapping.
            switch (exp_id)
            {
                case 0:
                    return this.Expander0;
                case 1:
                    return this.Expander1;
                case 2:
                    return this.Expander2;
                case 3:
                    return this.Expander3;
                default:
                    return false;

            }
        }

        /// <summary>
        /// Pin setting exist
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public bool PinSettingExists(PinName pin)
        {
            // Keyed by pin name, so each pin can hold at most one settings block.
            return this.pinSettings.ContainsKey(pin);
        }

        /// <summary>
        /// Gets the collection of pin settings.
        /// </summary>
        public IEnumerable<KeyValuePair<PinName, IoExpPinSettingCollection>> PinSettings
        {
            // Exposes the dictionary itself, so callers see later additions but should not cast it
            // back to change it.
            get { return this.pinSettings; }
        }

        /// <summary>
        /// Gets the specified pin settings
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public IoExpPinSettingCollection GetPinSettings(PinName pin)
        {
            // Returns null for an unknown pin rather than throwing, so callers must null check.
            if (this.pinSettings.ContainsKey(pin))
            {
                return this.pinSettings[pin];
            }
            return null;
        }
        
        /// <summary>
        /// Adds the pin setting
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="pin"></param>
        /// <param name="items"></param>
        public void AddPinSetting(IErrorCollect ec, PinModel pin, IEnumerable<IoExpPinSettingItem> items)
        {
            // A second settings block for the same pin is reported as a duplicate and dropped, so
            // the first one written always wins.
            if (this.pinSettings.ContainsKey(pin.Name))
            {
                ec.Add(pin.Location, QCodeErrorId.CONFIG_DUPLICATE_STATEMENT);
                return;
            }

            // The collection takes the pin's location so later errors about the whole block point
            // at the pin name.
            var setting = new IoExpPinSettingCollection();
            setting.Location =  pin.Location;
            foreach(var item in items)
            {
                setting.Add(item);
            }
            // Indexer assignment is safe here because the duplicate check above guarantees the key
            // is new.
            this.pinSettings[pin.Name] = setting;
        }

        /// <summary>
        /// Gets the pin mapping
        /// </summary>
        /// <param name="exp_id"></param>
        /// <returns></returns>
        public IoExpanderPinMapping GetPinMapping(int exp_id)
        {
            // Each id maps to a fixed mapping object created with the model, so the same instance
            // comes back on every call.
            switch (exp_id)
            {
                case 0:
                    return this.exp0Mapping;
                case 1:
                    return this.exp1Mapping;
                case 2:
                    return this.exp2Mapping;
                case 3:
                    return this.exp3Mapping;
                default:
                    // Unlike IsEnable, an id outside 0 to 3 throws, so callers must stay in that
                    // range.
                    throw new ArgumentException("io expander " + exp_id.ToString() + " not supported");
            }
        }

        /// <summary>
        /// Gets the flag to indicate if matrix is exists.
        /// </summary>
        /// <param name="exp_id"></param>
        /// <returns></returns>
        public bool MatrixExists(int exp_id)
        {
            // Use this before GetMatrixMapping, which throws for an id that was never added.
            return this.matrixMappings.ContainsKey(exp_id);
        }

        /// <summary>
        /// Adds the matrix mapping.
        /// </summary>
        /// <param name="exp_id"></param>
        /// <param name="value"></param>
        public void AddMatrixMapping(int exp_id, IoExpMatrixOptionValue value)
        {
            // Dictionary.Add throws on a second mapping for the same id, so callers must check
            // MatrixExists first.
            this.matrixMappings.Add(exp_id, value);
        }

        /// <summary>
        /// Gets the matrix mapping.
        /// </summary>
        /// <param name="exp_id"></param>
        /// <returns></returns>
        public IoExpMatrixOptionValue GetMatrixMapping(int exp_id)
        {
            // Throws KeyNotFoundException when no matrix was added for this id.
            return this.matrixMappings[exp_id];
        }
    }
}
