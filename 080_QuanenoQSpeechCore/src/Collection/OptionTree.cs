using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Collection {
  class OptionTree : Dictionary<ItemType, object[]> {
    /// <summary>
    /// The pin output types the NY3 bodies with a DB-style option block offer (as the NY3DB, NY3PD
    /// and NY3PE trees list them); a tree that assigns this shares the one array.
    /// </summary>
    internal static readonly object[] PinOutputTypes = new object[] { PinOutputType.PushPull, PinOutputType.SinkStandard, PinOutputType.SinkHigh, PinOutputType.SinkHighhd, PinOutputType.High, PinOutputType.Low, PinOutputType.PWM, PinOutputType.H_Bridge };

    /// <summary>
    /// The encoding factors of the same bodies, from 16 bits down to 4 bits.
    /// </summary>
    internal static readonly object[] Factors = new object[] { VoiceEncodingFactor.Bit16, VoiceEncodingFactor.Bit15, VoiceEncodingFactor.Bit14, VoiceEncodingFactor.Bit13, VoiceEncodingFactor.Bit12, VoiceEncodingFactor.Bit11, VoiceEncodingFactor.Bit10, VoiceEncodingFactor.Bit9, VoiceEncodingFactor.Bit8, VoiceEncodingFactor.Bit7, VoiceEncodingFactor.Bit6, VoiceEncodingFactor.Bit5, VoiceEncodingFactor.Bit4 };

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
