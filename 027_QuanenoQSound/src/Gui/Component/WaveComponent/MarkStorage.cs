/*
 * Turns cue points into on-screen marks for the visible part of the wave. Calculate clears Marks,
 * then maps each cue's sample offset to a pixel through the shared SampleStorage and subtracts the
 * scroll offset. It keeps only marks that fall inside Bound's width. CuePoints and Bound must be
 * set before calling it, and the mapping depends on the SampleStorage state at that moment.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class MarkStorage
    {
        public MarkStorage(SampleStorage sampleStorage)
        {
            this.SampleStorage = sampleStorage;
        }
        public List<VisualMark> Marks { get; private set; } = new List<VisualMark>();
        private SampleStorage SampleStorage { get; }
        public List<Quaneno.Audio.Wave.WaveCue.WaveCuePoint> CuePoints { get; set; }
        /// <summary>
        /// Negative pixels are dropped in both branches. At max scale, a mark past the right edge
        /// is clamped to Bound.Width instead of dropped: with width 800, pixel 805 becomes 800 when
        /// isMaxScale is true and is discarded otherwise.
        /// </summary>
        public void Calculate(double scale, int startPixel, bool isMaxScale)
        {
            //清空原有计算结果
            Marks.Clear();
            // A null CuePoints list leaves Marks empty.
            if (CuePoints != null)
            {
                foreach (Quaneno.Audio.Wave.WaveCue.WaveCuePoint entry in CuePoints)
                {
                    int pixel = SampleStorage.SampleToPixel((int)entry.SampleOffset, scale) - startPixel;

                    if (isMaxScale)
                    {
                        if (pixel >= 0)
                        {
                            if (pixel > Bound.Width)
                            {
                                pixel = Bound.Width;
                            }
                            Marks.Add(new VisualMark(pixel, entry));
                        }
                    }
                    else
                    {
                        if (pixel >= 0)
                        {
                            if (pixel <= Bound.Width)
                            {
                                Marks.Add(new VisualMark(pixel, entry));
                            }
                        }
                    }
                }
            }
        }
        public Rectangle Bound { get; set; }
    }
    class VisualMark
    {
        public VisualMark(int position, Quaneno.Audio.Wave.WaveCue.WaveCuePoint cue)
        {
            Position = position;
            Cue = cue;
        }
        /// <summary>
        /// Every mark starts with the label "Mark1"; the constructor does not set the text.
        /// </summary>
        public string Text { get; set; } = "Mark1";
        public int Position { get; }
        public Quaneno.Audio.Wave.WaveCue.WaveCuePoint Cue { get; }
    }
}
