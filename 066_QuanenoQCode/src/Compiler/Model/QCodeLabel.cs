/*
 * Holds a named label together with its source location and the path that contains it, all set
 * through the constructor.
 */
namespace Quaneno.QCode.Compiler.Model
{
    internal class QCodeLabel
    {
        /// <summary>
        /// Text
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Parent path.
        /// </summary>
        public readonly IQCodePath ParentPath;

        /// <summary>
        /// Location.
        /// </summary>
        public Quaneno.Core.ITextLocation Location;
        /// <summary>
        /// Name and ParentPath are readonly, so only Location can be reassigned after construction.
        /// </summary>
        public QCodeLabel(Quaneno.Core.ITextLocation loc, string name, IQCodePath parent)
        {
            this.Location = loc;
            this.Name = name;
            this.ParentPath = parent;
        }
    }
}
