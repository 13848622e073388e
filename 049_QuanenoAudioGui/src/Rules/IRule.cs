/*
 * Rule contract with one parameterless method, Excuse, returning nothing.
 */
namespace Quaneno.Audio.Gui.Rules
{
    public interface IRule
    {
        void Excuse();
    }
}
