/*
 * A pause step whose Length, in milliseconds, Codegen prints as DELAY.
 */
namespace Quaneno.QCode.Explorer.Models
{
    public class MuteStep : ILedStep
    {
        public readonly int Length;
        public MuteStep(int length)
        {
            this.Length = length;
        }
    }
}
