/*
 * A step section that carries one integer Time value.
 */
namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

class MuteSection : ISection
{
    public int Time { get; set; }
}
