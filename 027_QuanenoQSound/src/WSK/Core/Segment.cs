/*
 * Groups the sections of one segment. DataCount reads Data.Length, so null Data throws.
 */
namespace Quaneno.QSound.WSK.Core;

public class Segment {
    public Segment() {
        Data = [];
    }

    public Segment(Section[] data) {
        Data = data;
    }

    public Section[] Data { get; set; }

    public int DataCount { get { return Data.Length; } }
}
