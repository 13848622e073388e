/*
 * Plain TCollection of IEventCodeState with nothing added; M5XFile keeps its states in it.
 */
namespace Quaneno.Md2FileConverter
{
    class EventCodeStateCollection : TCollection<IEventCodeState>
    {
    }
}
