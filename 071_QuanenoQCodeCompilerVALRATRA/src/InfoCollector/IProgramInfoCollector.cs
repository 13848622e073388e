using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Diagnostics;
using Quaneno.QCode.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector
{
    /// <summary>
    /// Walks the program to gather information before code generation.
    /// </summary>
    interface IProgramInfoCollector
    {
        /// <summary>
        /// Set this before calling CollectInfo so that progress can be reported.
        /// </summary>
        IProgressHandler ProgressHandler { get; set; }

        void CollectInfo();
    }
}
