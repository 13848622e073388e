/*
 * A single-action rule contract: implementers do their work in Excuse, which takes no input and
 * returns nothing.
 */
namespace Quaneno.QSpeech.Core.Rules
{
    public interface IRule
    {
        void Excuse();
    }
}
