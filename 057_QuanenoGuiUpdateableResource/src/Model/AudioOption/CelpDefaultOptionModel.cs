/*
 * Holds the editable default options for CELP audio: noise filter, optimizer, an alignment flag
 * and padding. Algorithm is fixed to CELP, and each setter stores its value and raises
 * PropertyChanged without validation.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.AudioOption
{
    public class CelpDefaultOptionModel : ObservableObject, IAlgorithmDefaultOption
    {
        /// <summary>
        /// Noise filter is on and the +0 (Positive0) optimizer is used by default.
        /// </summary>
        private bool _isNoiseFilter = true;
        private OptimizerType _optimizer = OptimizerType.Positive0;
        private bool _isAlignment;
        private int _padding;

        /// <summary>
        /// Algorithm has no setter, so this model always reports CELP.
        /// </summary>
        public AlgorithmType Algorithm => AlgorithmType.CELP;

        public bool IsNoiseFilter 
        {
            get=> _isNoiseFilter;
            set
            {
                _isNoiseFilter = value;
                RaisePropertyChanged("IsNoiseFilter");
            }
        }

        public OptimizerType Optimizer 
        {
            get => _optimizer;
            set
            {
                _optimizer = value;
                RaisePropertyChanged("Optimizer");
            }
        }

        /// <summary>
        /// Only the flag is stored here. Turning it off leaves Padding unchanged, unlike the
        /// section models, which reset it.
        /// </summary>
        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged("IsAlignment");
            }
        }

        public int Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }
    }
}
