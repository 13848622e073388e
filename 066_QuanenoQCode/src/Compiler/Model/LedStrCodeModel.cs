namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using System.Collections.Generic;

    /// <summary>
    /// LedStrCode operator model. 
    /// </summary>
    internal class LedStrCodeModel
    {
        /// <summary>
        /// Added specified code part.
        /// </summary>
        /// <param name="part"></param>
        public void Add(LedStrCodePartModel part)
        {
            // Parts keep insertion order, which is the order the high and low timings were
            // written.
            this.parts.Add(part);
        }

        /// <summary>
        /// Gets the all code part.
        /// </summary>
        public IEnumerable<LedStrCodePartModel> Parts { get { return this.parts; } }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Backing store for parts field.
        /// </summary>
        private List<LedStrCodePartModel> parts = new List<LedStrCodePartModel>(); 
    }
}
