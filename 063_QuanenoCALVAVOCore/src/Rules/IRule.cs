/*
 * Declares a rule contract with one parameterless Excuse check returning bool.
 */
namespace Quaneno.CALVAVO.Core.Rules
{
    public interface IRule
    {
        bool Excuse();
    }
}
