/*
 * Holds a minimum and maximum index pair; both stay -1 when the parameterless constructor is used.
 */
namespace Quaneno.NorriTec.Gui
{
    public class LimitiedIndex
    {
        public LimitiedIndex()
        {

        }

        public LimitiedIndex(int MinimumValueIndex , int MaximumValueIndex)
        {
            MinimumIndex = MinimumValueIndex;
            MaximumIndex = MaximumValueIndex;
        }

        public int MinimumIndex { get; set; } = -1;
        public int MaximumIndex { get; set; } = -1;
    }

    
}
