namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Kinds of the names a script declares; the visitors check references against them.
    /// </summary>
    public enum SymbolType
    {
        Path,
        BackGround1,
        BackGround2,
        BackGround3,
        Interrupt,
        InputState,
        OutputState,
        QFIDState,
        VRState,
        VoiceFile,
        ActionFile,
        Table,
        WaveMark,
        MelodyMark,
        ActionMark,
        PWMMark,
        NoteOn,
    }

    /// <summary>
    /// A declared name and its kind.
    /// </summary>
    public class Symbol
    {
        public Symbol(string name, SymbolType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public SymbolType Type { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
