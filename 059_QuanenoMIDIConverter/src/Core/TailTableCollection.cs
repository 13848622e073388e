/*
 * Keeps tail tables in the order they were added and gives each one its position as an index.
 */
namespace Quaneno.MIDIConverter.Core
{
    class TailTableCollection<T> : EnumerableCollection<AbstractTailTable<T>> where T: AbstractQMidiConfig
    {
        internal void Add(AbstractTailTable<T> item)
        {
            this.InnerList.Add(item);
            // The index is set after appending, so the first table gets 0 and the third gets 2.
            item.Index = this.InnerList.Count - 1;
        }
    }
}
