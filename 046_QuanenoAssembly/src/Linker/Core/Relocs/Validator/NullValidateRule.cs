/*
 * A rule whose check does nothing; placed in a chain, it only passes each call on to the next
 * rule.
 */
namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NullValidateRule : ValidateRule
    {
        public NullValidateRule(LinkContext context)
            : base(context)
        {
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
        }
    }
}
