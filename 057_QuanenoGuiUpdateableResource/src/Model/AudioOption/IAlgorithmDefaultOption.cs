/*
 * Gives a read-only set of algorithm, noise filter, optimizer, alignment and padding settings. Its
 * algorithm and optimizer types come from Quaneno.Bin.UpdateableResource.Enum.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Gui.UpdateableResource.Model.AudioOption
{
    public interface IAlgorithmDefaultOption
    {
        AlgorithmType Algorithm { get; }
        bool IsNoiseFilter { get; }
        OptimizerType Optimizer { get; }
        bool IsAlignment { get; }
        int Padding { get; }
    }
}
