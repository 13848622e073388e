/*
 * Section kinds General, CublicSpline and Flashing, implicitly valued 0 to 2.
 */
namespace Quaneno.NorriTec.Gui
{
    public enum SectionType
    {
        General,
        CublicSpline,
        Flashing
    }
}
