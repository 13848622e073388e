/*
 * Holds a width and height pair with its source location, printed in WxH form.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class MatrixModel
    {
        public MatrixModel(int width, int height, ITextLocation loc)
        {
            Width = width;
            Height = height;
            Location = loc;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public ITextLocation Location { get; private set; }

        /// <summary>
        /// Width 8 and height 16 print as "8x16".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}x{1}", Width, Height);
        }
    }
}
