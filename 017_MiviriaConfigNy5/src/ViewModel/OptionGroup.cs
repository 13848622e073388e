/*
 * Holds the per-pin option sets. EmptyOptionGroup has no settings, and LargeSinkOptionGroup only
 * has a flag. FloatingOptionGroup holds an Option that defaults to Floating. OpenDrainOptionGroup
 * adds LargeSink and defaults Option to OpenDrain, and LowHighOptionGroup inherits both and
 * defaults Option to Low. Base constructors run first, so each group ends with its most-derived
 * default. Code that checks groups with "as" must test the most-derived type first.
 */
using Miviria.Config.Core;

namespace Miviria.Config.Ny5.ViewModel
{
    class OptionGroup : ViewModelBase
    {
    }

    class EmptyOptionGroup : OptionGroup
    {
    }

    class LargeSinkOptionGroup : OptionGroup
    {
        private bool _largeSink;

        public bool LargeSink
        {
            get { return _largeSink; }
            set
            {
                if (_largeSink != value)
                {
                    _largeSink = value;
                    OnPropertyChanged("LargeSink");
                }
            }
        }
    }

    class FloatingOptionGroup : OptionGroup
    {
        private OptionEnum _option;

        public FloatingOptionGroup()
        {
            // Setting through the property raises a change notification, which no listener can
            // have yet during construction.
            Option = OptionEnum.Floating;
        }

        public OptionEnum Option
        {
            get { return _option; }
            set
            {
                if (_option != value)
                {
                    _option = value;
                    OnPropertyChanged("Option");
                }
            }
        }
    }

    class OpenDrainOptionGroup : FloatingOptionGroup
    {
        private bool _largeSink;

        public OpenDrainOptionGroup()
        {
            Option = OptionEnum.OpenDrain;
        }

        public bool LargeSink
        {
            get { return _largeSink; }
            set
            {
                if (_largeSink != value)
                {
                    _largeSink = value;
                    OnPropertyChanged("LargeSink");
                }
            }
        }
    }

    /// <summary>
    /// This group inherits LargeSink and the notifying Option from its bases, so output pins get
    /// both settings.
    /// </summary>
    class LowHighOptionGroup : OpenDrainOptionGroup
    {
        public LowHighOptionGroup()
        {
            Option = OptionEnum.Low;
        }
    }

}
