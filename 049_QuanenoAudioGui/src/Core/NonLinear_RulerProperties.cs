/*
 * Describes a non-linear ruler by its list of scale values in ValueScales. Maximum, Minimum and
 * Range are computed from that list on every read, give 0 for an empty list, and raise no
 * notifications of their own.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System.Collections.ObjectModel;
    using System.Linq;

    internal class NonLinear_RulerProperties : Abstract_RulerProperties
    {
        public int Maximum
        {
            get { return ValueScales.Value.Count == 0 ? 0 : ValueScales.Value.Max(); }
        }

        public int Minimum
        {
            get { return ValueScales.Value.Count == 0 ? 0 : ValueScales.Value.Min(); }
        }

        public int Range
        {
            get { return Maximum - Minimum; }
        }

        public BaseOption<ObservableCollection<int>> ValueScales { get; } = new BaseOption<ObservableCollection<int>>(new ObservableCollection<int>(), true);
    }
}
