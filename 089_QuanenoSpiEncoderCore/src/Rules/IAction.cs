/*
 * Declares an action contract holding input Values and a Result, run through Excuse.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{

    public interface IAction 
    {
        object Result { get; set; }
        object[] Values { get; set; }
        void Excuse(params object[] values);
    }
}
