using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// The chunks of one RIFF level, in stream order, looked up by id.
    /// </summary>
    public class RiffChunkCollection : ReadOnlyCollection<RiffChunk>
    {
        public RiffChunkCollection(IEnumerable<RiffChunk> chunks)
            : base((chunks ?? Enumerable.Empty<RiffChunk>()).ToList())
        {
        }

        /// <summary>
        /// Every chunk with the given id, in stream order; empty when there is none.
        /// </summary>
        public List<RiffChunk> this[string id]
        {
            get { return this.Where(item => item.IdentifierAsString == id).ToList(); }
        }

        /// <summary>
        /// The last chunk with the given id; false when there is none.
        /// </summary>
        public bool TryGetChunk(string id, out RiffChunk chunk)
        {
            chunk = this.LastOrDefault(item => item.IdentifierAsString == id);
            return chunk != null;
        }

        /// <summary>
        /// Every chunk with the given id, in stream order; null and false when there is none.
        /// </summary>
        public bool TryGetChunks(string id, out List<RiffChunk> chunks)
        {
            chunks = this.Where(item => item.IdentifierAsString == id).ToList();
            if (chunks.Count == 0)
            {
                chunks = null;
                return false;
            }
            return true;
        }
    }
}
