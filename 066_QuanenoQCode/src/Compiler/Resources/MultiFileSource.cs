/*
 * Groups source files under labels and counts the set up to date only when every file is. Two sets
 * compare equal when they hold the same label and file pairs, whatever order the files were added
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// Several source files by their label, converted together; labels are compared without regard
    /// to case.
    /// </summary>
    class MultiFileSource : Quaneno.Resources.Resource
    {
        private readonly Dictionary<string, SingleFileResource> files = new Dictionary<string, SingleFileResource>(StringComparer.OrdinalIgnoreCase);

        public void Add(string label, string fileName)
        {
            // A label already present, in any letter case, has its file replaced.
            this.files[label] = new SingleFileResource(fileName);
        }

        /// <summary>
        /// The file name of the given label.
        /// </summary>
        public string this[string label]
        {
            get { return this.files[label].SourceFileName; }
        }

        public override bool IsUpToDate(IServiceProvider provider, CancellationToken cancel)
        {
            // An empty set counts as up to date, since All is true when there are no items.
            return this.files.Values.All(f => f.IsUpToDate(provider, cancel));
        }

        public override bool Equals(object obj)
        {
            var other = obj as MultiFileSource;
            if (other == null || other.files.Count != this.files.Count) { return false; }
            foreach (var kvp in this.files)
            {
                SingleFileResource file;
                if (!other.files.TryGetValue(kvp.Key, out file) || !file.Equals(kvp.Value)) { return false; }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // XOR ignores order, as Equals does, and keys hash case-insensitively, so labels that
            // compare equal also hash alike.
            return this.files.Aggregate("MultiFileSource".GetHashCode(),
                (hash, kvp) => hash ^ StringComparer.OrdinalIgnoreCase.GetHashCode(kvp.Key) ^ kvp.Value.GetHashCode());
        }
    }
}
