namespace Quaneno.Gui.UpdateableResource.Data.Sentence
{
    /// <summary>
    /// One kind of sentence step (file, action, MIDI, mark or mute).
    /// </summary>
    public interface ISection
    {
    }
}
