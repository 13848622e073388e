namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Syntax;
    using System.Collections.Generic;

    /// <summary>
    /// General QCode input state.
    /// </summary>
    internal class QCodeInputState : IQCodeInputState
    {
        /// <summary>
        /// Gets or sets id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets all state paths.
        /// </summary>
        public List<IQCodeInputStatePath> Paths { get; } = new List<IQCodeInputStatePath>();

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public NameModel Name { get; set; }

        /// <summary>
        /// Gets the reference count.
        /// </summary>
        public int RefCount { get; private set; }

        /// <summary>
        /// Adds a reference. The provider is taken like the paths' own count; an input state
        /// counts only itself, since its key paths are counted as paths.
        /// </summary>
        public void AddRefCount(System.IServiceProvider provider)
        {
            ++this.RefCount;
        }
    }

    /// <summary>
    /// General output statet.
    /// </summary>
    internal class QCodeOutputState : IQCodeOutputState,IReferenceable
    {
        /// <summary>
        /// Gets or set id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets name.
        /// </summary>
        public string Name { get; set; } 

        /// <summary>
        /// Gets or sets location.
        /// </summary>
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Gets the paths.
        /// </summary>
        public List<QCodeOutputStateValue> Paths { get; } = new List<QCodeOutputStateValue>();

        /// <summary>
        /// Gets or sets reference count.
        /// </summary>
        public int RefCount { get; set; }

        /// <summary>
        /// Adds the reference count.
        /// </summary>
        public void AddRefCount()
        {
            // Pre-increment and += behave the same here; only the new count matters.
            ++this.RefCount;
        }
    }

    /// <summary>
    /// Input-style state carrying a name and paths; location defaults to no location so it is never
    /// null when left unset.
    /// </summary>
    internal class QCodeQfidState : IQCodeQfidState
    {
        /// <summary>
        /// Gets the assigned id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location { get; set; } = Quaneno.QCode.Syntax.Location.NO_LOCATION;

        /// <summary>
        /// Gets or sets state name.
        /// </summary>
        public NameModel Name { get; set; }

        /// <summary>
        /// Gets paths.
        /// </summary>
        public List<IQCodeInputStatePath> Paths { get { return this.paths; } }

        /// <summary>
        /// Backing store for paths.
        /// </summary>
        private List<IQCodeInputStatePath> paths = new List<IQCodeInputStatePath>();
    }
}
