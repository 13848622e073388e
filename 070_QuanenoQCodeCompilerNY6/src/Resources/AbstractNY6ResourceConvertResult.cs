/*
 * Holds the outcome of one NY6 resource conversion: a success flag, a size in words, error
 * messages gathered on demand and the ResourceSlot whose directory holds the converted files.
 * Disposing the result deletes that directory, so any output path it reports must be read before
 * Dispose.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.Resources;
    using System;
    using System.Collections.Generic;

    abstract class AbstractNY6ResourceConvertResult : IResourceConvertResult, IDisposable
    {
        private List<string> msgs;

        public AbstractNY6ResourceConvertResult(ResourceSlot slot)
        {
            this.WorkingSlot = slot;
        }

        /// <summary>
        /// Creates the list on first use and returns this result, so a call can be chained onto an
        /// object initializer, as the converters do.
        /// </summary>
        public AbstractNY6ResourceConvertResult AddMessage(string message)
        {
            if (this.msgs == null)
            {
                this.msgs = new List<string>();
            }

            this.msgs.Add(message);
            return this;
        }

        internal ResourceSlot WorkingSlot { get;private set; }

        public IEnumerable<string> ErrorMessages
        {
            get
            {
                if (this.msgs == null)
                {
                    return new string[0];
                }

                return this.msgs;
            }
        }

        public int RomSizeInWord { get;internal set; }

        public bool Success { get;internal set; }

        public virtual void Dispose()
        {
            if (this.WorkingSlot != null)
            {
                IOUtils.SafeDeleteDirectory(this.WorkingSlot.Path);
            }
        }

        public abstract bool OutputExists();
    }
}
