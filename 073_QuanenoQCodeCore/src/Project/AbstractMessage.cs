/*
 * Abstract base that stores a message string from its constructor and exposes it through Content.
 */
using System;

namespace Quaneno.QCode.Core.Project
{
    public abstract class AbstractMessage
    {
        public string content;
        /// <summary>
        /// Reads the public field directly, so any later write to content shows here.
        /// </summary>
        public String Content { get { return this.content; } }

        public AbstractMessage(string content)
        {
            this.content = content;
        }
    }
}
