using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Processors;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Gives the build steps of a full build; a caller that wants another mode registers its own
    /// provider through the compile config's service instances.
    /// </summary>
    class ProcessorProvider : IProcessorProvider
    {
        public IEnumerable<IProcessor> Items
        {
            get { return ProcessorCollection.NormalCollection.Items; }
        }
    }
}
