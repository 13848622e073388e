/*
 * Contract for gathering program information, with a settable progress handler to report through.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector
{
    interface IProgramInfoCollector
    {
        IProgressHandler ProgressHandler { get; set; }

        void CollectInfo();
    }
}
