/*
 * An immutable pair of a trim offset text and a flag marking the default entry, both set only by
 * the constructor.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class TrimOffsetItem
    {
        public TrimOffsetItem(string trimOffset, bool isDefault = false)
        {
            TrimOffset = trimOffset;
            IsDefault = isDefault;
        }

        public string TrimOffset { get; }
        public bool IsDefault { get; }
    }
}
