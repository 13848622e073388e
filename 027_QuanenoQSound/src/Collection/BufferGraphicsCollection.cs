using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Collection
{
    /// <summary>
    /// バッファグラフィックスコレクション
    /// </summary>
    internal class BufferGraphicsCollection
    {
        /// <summary>
        /// 最上位のBufferedGraphics
        /// </summary>
        public BufferedGraphics Top
        {
            get
            {
                // The last buffer is the top layer; this throws if the count was zero.
                return Buffers[Buffers.Length - 1];
            }
        }

        /// <summary>
        /// BufferedGraphicsコレクション
        /// </summary>
        public BufferedGraphics[] Buffers { get; private set; }

        public BufferGraphicsCollection(int count)
        {
            Buffers = new BufferedGraphics[count];
        }

        public void Resize(Control control)
        {
            for (int i = 0; i < Buffers.Length; i++)
            {
                if (Buffers[i] != null)
                {
                    Buffers[i].Dispose();
                }
                // Every buffer is reallocated for the new control size after the old one is
                // disposed.
                Buffers[i] = BufferedGraphicsManager.Current.Allocate(control.CreateGraphics(), control.DisplayRectangle);
            }
        }

        /// <summary>
        /// レイヤー下の階層にある描画物を表示する
        /// </summary>
        public Graphics GetGraphics(int index)
        {
            if (index > -1 && index < Buffers.Length)
            {
                BufferedGraphics buffer = Buffers[index];
                if (index > 0)
                {
                    // The layer below is copied unflipped: Mono renders a buffer through the
                    // target's transform, which a Draw method left set on this layer last time.
                    buffer.Graphics.ResetTransform();
                    Buffers[index - 1].Render(buffer.Graphics);
                }

                return buffer.Graphics;
            }

            return null;
        }
    }
}
