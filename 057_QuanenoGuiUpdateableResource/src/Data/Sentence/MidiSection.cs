/*
 * A step section carrying a Name string, which is null until assigned.
 */
namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

class MidiSection : ISection
{
    public string Name { get; set; } = null!;
}
