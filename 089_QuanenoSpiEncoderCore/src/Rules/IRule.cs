/*
 * Declares a rule contract whose single member, Excuse, takes no arguments.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{

    public interface IRule 
    {
        void Excuse();
    }
}
