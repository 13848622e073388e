/*
 * Pairs a SectionType tag with its section object; nothing here checks that the two agree.
 */
using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Gui.UpdateableResource.Data.Sentence;

public class StepData
{
    public SectionType Type { get; set; }

    public ISection Section { get; set; } = null!;
}
