/*
 * Holds editable default encode options for an algorithm whose value is assigned from outside,
 * because Algorithm here is a plain settable property, unlike the fixed CELP and PCM option
 * models. Each option setter stores the value and raises PropertyChanged under its own name. There
 * are no range checks and no updates between properties.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.AudioOption
{
    public class AdpcmDefaultOptionModel : ObservableObject, IAlgorithmDefaultOption
    {
        /// <summary>
        /// The defaults are noise filter on, the +0 (Positive0) optimizer and factor 10.
        /// </summary>
        private bool _isNoiseFilter = true;
        private OptimizerType _optimizer = OptimizerType.Positive0;
        private FactorType _factor = FactorType.F10;
        /// <summary>
        /// The QIO number, loop, mark, alignment flag and padding start at their type defaults: the
        /// enum's zero value, false, or 0.
        /// </summary>
        private QioNumberType _qioNumber;
        private bool _loop;
        private bool _mark;
        private bool _isAlignment;
        private int _padding;

        /// <summary>
        /// Algorithm is an auto-property with no notification, so a view bound to it does not
        /// refresh if it is reassigned after binding.
        /// </summary>
        public AlgorithmType Algorithm { get; set; }

        public bool IsNoiseFilter
        {
            get => _isNoiseFilter;
            set
            {
                _isNoiseFilter = value;
                RaisePropertyChanged("IsNoiseFilter");
            }
        }

        public OptimizerType Optimizer
        {
            get=> _optimizer;
            set
            {
                _optimizer = value;
                RaisePropertyChanged("Optimizer");
            }
        }

        public FactorType Factor
        {
            get => _factor;
            set
            {
                _factor = value;
                RaisePropertyChanged("Factor");
            }
        }

        public QioNumberType QioNumber
        {
            get => _qioNumber;
            set
            {
                _qioNumber = value;
                RaisePropertyChanged("QioNumber");
            }
        }

        public bool Loop
        {
            get => _loop;
            set
            {
                _loop= value;
                RaisePropertyChanged("Loop");
            }
        }

        public bool Mark
        {
            get=> _mark;
            set
            {
                _mark = value;
                RaisePropertyChanged("Mark");
            }
        }

        /// <summary>
        /// Unlike the section models, IsAlignment here only stores the flag. No Alignment value is
        /// derived, and Padding is kept when the flag is turned off.
        /// </summary>
        public bool IsAlignment 
        {
            get=> _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged("IsAlignment");
            }
        }

        public int Padding 
        {
            get=> _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }
    }
}
