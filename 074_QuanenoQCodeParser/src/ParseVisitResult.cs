using System.Collections.Generic;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// What a section visitor hands back: the errors it collected on its own handler.
    /// </summary>
    public class ParseVisitResult
    {
        /// <summary>
        /// Get or set errors.
        /// </summary>
        public List<Error> Errors { get; set; } = new List<Error>();
    }
}
