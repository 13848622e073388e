/*
 * Forwarding base for IAsmStream: each stream property and Dispose go to the wrapped stream set,
 * so a subclass overrides only what it changes. Disposing the adapter disposes the wrapped set.
 */
using System.IO;

namespace Quaneno.Assembly.Asm.Configs
{
    internal abstract class AsmStreamAdapter : IAsmStream
    {
        private readonly IAsmStream _target;

        protected AsmStreamAdapter(IAsmStream target)
        {
            _target = target;
        }

        public virtual void Dispose()
        {
            _target.Dispose();
        }

        public virtual Stream InputStream
        {
            get { return _target.InputStream; }
        }

        public virtual Stream OutputStream
        {
            get { return _target.OutputStream; }
        }

        public virtual Stream ListStream
        {
            get { return _target.ListStream; }
        }

        /// <summary>
        /// Not virtual, unlike the other streams, so subclasses cannot replace it.
        /// </summary>
        public Stream RomUsageStream
        {
            get { return _target.RomUsageStream; }
        }
    }
}
