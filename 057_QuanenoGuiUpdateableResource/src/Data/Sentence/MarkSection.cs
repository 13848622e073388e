/*
 * A step section that carries a single integer Number.
 */
namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

class MarkSection : ISection
{
    public int Number { get; set; }
}
