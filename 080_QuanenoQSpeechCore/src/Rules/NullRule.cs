/*
 * IRule implementation whose Excuse does nothing.
 */
namespace Quaneno.QSpeech.Core.Rules
{
    class NullRule : IRule
    {
        public void Excuse()
        {
            
        }
    }
}
