/*
 * Holds a fixed name and default flag for one push-pull choice. ToString returns Name, so lists
 * show the percentage text.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel
{
    public class PushPullOptionItem
    {
        public PushPullOptionItem(string name, bool isDefault)
        {
            IsDefault = isDefault;
            Name = name;
        }

        public bool IsDefault { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
