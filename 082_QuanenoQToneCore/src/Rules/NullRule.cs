/*
 * Implements IRule with an Excuse method that does nothing when called.
 */
namespace Quaneno.QTone.Core.Rules
{
    class NullRule:IRule
    {
        #region IRule 成员

        public void Excuse()
        {
            
        }

        #endregion
    }
}
