/*
 * Public contract whose one member, Excuse, takes and returns nothing.
 */
namespace Quaneno.QTone.Core.Rules
{
    public interface IRule
    {
        void Excuse();
    }

}
