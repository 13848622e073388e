using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Refactor
{
    /// <summary>
    /// The signal lists of a PWM-IO or Action section: the pins the multi-pin groups drive
    /// ("Multi_Pins = [PA.0, PA.1]") and each group as one signal per pin ("label = [file.signal,
    /// X]", X for no signal).
    /// </summary>
    public class MultiSignalCodeGen
    {
        readonly List<KeyValuePair<string, IList<string>>> groups = new List<KeyValuePair<string, IList<string>>>();

        public List<string> Pins { get; } = new List<string>();

        public void Add(string label, IList<string> signals)
        {
            groups.Add(new KeyValuePair<string, IList<string>>(label, signals));
        }

        internal void Generate(CodeSection section)
        {
            if (Pins.Count > 0)
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_PWM.PINS, "[" + string.Join(", ", Pins) + "]"));
            }
            foreach (var group in groups)
            {
                section.Statements.Add(CodeGenerator.CreateOption(group.Key, "[" + string.Join(", ", group.Value) + "]"));
            }
        }
    }

    /// <summary>
    /// The single-pin signals of a section, each "label = file.signal".
    /// </summary>
    public class SingleSignalCodeGen
    {
        readonly List<KeyValuePair<string, string>> signals = new List<KeyValuePair<string, string>>();

        public void Add(string label, string signal)
        {
            signals.Add(new KeyValuePair<string, string>(label, signal));
        }

        internal void Generate(CodeSection section)
        {
            foreach (var signal in signals)
            {
                section.Statements.Add(CodeGenerator.CreateOption(signal.Key, signal.Value));
            }
        }
    }

    /// <summary>
    /// The "[Action]" section of IxbeZo chips: compression and frame rate of the action data, then
    /// the multi-pin and single-pin action signals.
    /// </summary>
    public class CodeGen_Action
    {
        public const string SECTION = "Action";

        public ActionOptionCodeGen Option { get; } = new ActionOptionCodeGen();

        public MultiSignalCodeGen Multi { get; } = new MultiSignalCodeGen();

        public SingleSignalCodeGen Single { get; } = new SingleSignalCodeGen();

        public CodeSection Generate()
        {
            var section = CodeGenerator.CreateSection(SECTION);
            section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.Compress, Option.Compression ? "Enable" : "Disable"));
            section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.FrameRate, Option.FrameRate.ToString(CultureInfo.InvariantCulture)));
            Multi.Generate(section);
            Single.Generate(section);
            return section;
        }

        public class ActionOptionCodeGen
        {
            public bool Compression { get; set; }

            public int FrameRate { get; set; }
        }
    }
}
