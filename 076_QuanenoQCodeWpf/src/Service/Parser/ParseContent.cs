/*
 * Holds a name and text pair. Both setters are private, so only code inside this class can assign
 * them.
 */
using Quaneno.Completion;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Utils;

namespace Quaneno.QCode.Wpf.Service.Parser
{
    class ParseContent
    {
        public string Name { get; private set; }
        public string Text { get; private set; }
    }
}
