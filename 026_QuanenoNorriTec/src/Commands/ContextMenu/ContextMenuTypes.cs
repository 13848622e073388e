/*
 * Chooses which item set the two context-menu factories build.
 */
namespace Quaneno.NorriTec.Commands.ContextMenu
{
    public enum ContextMenuTypes
    {
        ActionEditContextMenu,
        SectionContextMenu
    }
}
