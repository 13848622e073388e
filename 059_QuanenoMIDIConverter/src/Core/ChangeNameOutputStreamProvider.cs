/*
 * Wraps another output stream provider so that every Open call opens the single fixed Name,
 * whatever file name is requested.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System.IO;
    using Quaneno.Core;

    internal class ChangeNameOutputStreamProvider : IOutputStreamProvider
    {
        protected internal string Name { get; }
        protected IOutputStreamProvider OutputStreamProvider { get; }

        internal ChangeNameOutputStreamProvider(string name, IOutputStreamProvider outputStreamProvider)
        {
            this.Name = name;
            this.OutputStreamProvider = outputStreamProvider;
        }

        public virtual Stream Open(string fileName)
        {
            // The fileName argument is ignored, and Name is passed on in its place.
            return this.OutputStreamProvider.Open(this.Name);
        }
    }
}
