/*
 * Linker message collector: errors are added by code with string arguments or as ROM-located
 * messages, read back, and have source locations resolved through a line resolver.
 */
namespace Quaneno.Assembly.Linker
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Linker.Core;

    internal interface ILinkerErrorCollect
    {
        bool HasError { get; }

        void AddError(MessageCode id, params string[] objs);

        void AddError(RomLocationMessage msg);

        IList<LinkerMessage> GetErrors();

        void ResolveSourceLocation(ILineNumberResolver resolver);
    }
}
