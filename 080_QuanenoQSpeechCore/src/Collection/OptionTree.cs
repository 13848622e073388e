using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  class OptionTree : Dictionary<ItemType, object[]> {
    /// <summary>
    /// Returns null, not an empty array, when the type is absent. Each element is cast to T and
    /// throws InvalidCastException on a mismatch.
    /// </summary>
    public T[] GetItems<T>(ItemType type) {
      if (ContainsKey(type)) {
        var items = new T[this[type].Length];
        for (int index = 0; index < this[type].Length; index++) {
          items[index] = (T)this[type][index];
        }
        return items;
      }
      return null;
    }
  }
}
