/*
 * Bindable option model for the subband algorithm. Every property except Algorithm stores its
 * value in a backing field and then calls RaisePropertyChanged with no explicit name. Bound views
 * therefore refresh after any assignment to those properties.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.AudioOption;

/// <summary>
/// Default option set for the subband algorithm; each setter raises change notification
/// unconditionally, even when the value is unchanged. Initial defaults: noise filter on, +0
/// optimizer, 4.0 kHz bandwidth, factor 10.
/// </summary>
public class SubbandDefaultOptionModel : ObservableObject, IAlgorithmDefaultOption
{

    private bool _isNoiseFilter = true;

    private OptimizerType _optimizer = OptimizerType.Positive0;

    private BandwidthType _bandwidth = BandwidthType.K4000;

    private FactorType _factor = FactorType.F10;

    /// <summary>
    /// QioNumber and the fields below start at their type defaults: the enum's zero value, false,
    /// and 0.
    /// </summary>
    private QioNumberType _qioNumber;

    private bool _loop;

    private bool _mark;

    private bool _isAlignment;

    private int _padding;

    /// <summary>
    /// An auto-property with no notification, unlike the rest, so bindings do not see later changes
    /// to it.
    /// </summary>
    public AlgorithmType Algorithm { get; set; }

    public bool IsNoiseFilter
    {
        get => _isNoiseFilter;
        set
        {
            _isNoiseFilter = value;
            // The field is assigned before notifying, so listeners that read the property see the
            // new value.
            RaisePropertyChanged();
        }
    }

    public OptimizerType Optimizer
    {
        get => _optimizer;
        set
        {
            _optimizer = value;
            RaisePropertyChanged();
        }
    }

    public BandwidthType Bandwidth
    {
        get => _bandwidth;
        set
        {
            _bandwidth = value;
            RaisePropertyChanged();
        }
    }

    public FactorType Factor
    {
        get => _factor;
        set
        {
            _factor = value;
            RaisePropertyChanged();
        }
    }

    public QioNumberType QioNumber
    {
        get => _qioNumber;
        set
        {
            _qioNumber = value;
            RaisePropertyChanged();
        }
    }

    public bool Loop
    {
        get => _loop;
        set
        {
            _loop = value;
            RaisePropertyChanged();
        }
    }

    public bool Mark
    {
        get => _mark;
        set
        {
            _mark = value;
            RaisePropertyChanged();
        }
    }

    public bool IsAlignment
    {
        get => _isAlignment;
        set
        {
            _isAlignment = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Any int is stored, including negative values; the setter has no range check.
    /// </summary>
    public int Padding
    {
        get => _padding;
        set
        {
            _padding = value;
            RaisePropertyChanged();
        }
    }
}
