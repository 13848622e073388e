/*
 * One piece of audio in a wave file. Offset -1 marks an unset position, and ToString shows the
 * file name.
 */
using Quaneno.Audio.Nyw;

namespace Quaneno.QSound.WSK.Core;
public class Section {
    public Section() {
        FileName = string.Empty;
        Length = 0;
        Offset = -1;
        Type = SectionType.Voice;
    }

    public SectionType Type { get; set; }

    public int Offset { get; set; }

    public int Length { get; set; }

    public string FileName { get; set; }

    public override string ToString() {
        return FileName;
    }
}
