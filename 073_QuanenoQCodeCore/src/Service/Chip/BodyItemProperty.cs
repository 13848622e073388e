using System.Collections.Generic;

namespace Quaneno.QCode.Core.Service.Chip
{
    /// <summary>
    /// Names of the editor and parser resources a group of chips shares.
    /// </summary>
    public class TemplateProperty
    {
        /// <summary>
        /// Name of the section visitor map (Visitor.{Parser}.xml).
        /// </summary>
        public string Parser { get; set; }

        /// <summary>
        /// Name of the syntax highlighting definition.
        /// </summary>
        public string Highlight { get; set; }

        /// <summary>
        /// Class name of the project exporter.
        /// </summary>
        public string Exporter { get; set; }

        /// <summary>
        /// Name of the section list of the editor.
        /// </summary>
        public string ListBar { get; set; }
    }

    public class NoteOnProperty
    {
        /// <summary>
        /// Channels a note-on mark can watch.
        /// </summary>
        public IList<int> CHs { get; } = new List<int>();
    }

    public class RangeProperty
    {
        public int Min { get; set; }

        public int Max { get; set; }
    }

    public class ScrollingTextProperty
    {
        /// <summary>
        /// Most characters of a scrolling text.
        /// </summary>
        public int Max { get; set; }
    }

    public class LEDStripProperty
    {
        public ScrollingTextProperty ScrollingText { get; } = new ScrollingTextProperty();
    }

    /// <summary>
    /// What the Q-Code tools allow for a group of chips, beyond what the mask ROM describes.
    /// </summary>
    public class BodyItemProperty
    {
        public TemplateProperty Template { get; } = new TemplateProperty();

        public QCodeFunction Capability { get; set; }

        public int MaximumWaveMark { get; set; }

        public int MaximumActionMark { get; set; }

        public int MaximumMelodyMark { get; set; }

        public int MaximumRandom { get; set; }

        public int MaximumQFIDGroup { get; set; }

        public bool Support_0_25ms { get; set; }

        public NoteOnProperty NoteOn { get; } = new NoteOnProperty();

        /// <summary>
        /// Range of a [Table] value.
        /// </summary>
        public RangeProperty Table { get; } = new RangeProperty();

        public LEDStripProperty LEDStrip { get; } = new LEDStripProperty();
    }
}
