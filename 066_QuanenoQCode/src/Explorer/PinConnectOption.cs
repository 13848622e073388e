/*
 * Wraps a connect type as a pin option that compares and hashes by that value, renders as QC text
 * with a "Connect: " prefix, and leaves the pin unchanged on Apply.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.Tools;
using Quaneno.Util;
using System.Xml.Serialization;

namespace Quaneno.QCode.Explorer {
  internal class PinConnectOption : QCodePinOption {
    readonly PinConnectType _value;

    public override PinOptionId OptionId { get { return PinOptionId.OUTPUT_CONNECT; } }

    public PinConnectOption(PinConnectType value) {
      _value = value;
    }

    public override string ValueText {
      get { return _value.GetDescription(); }
    }

    public override bool Equals(object obj) {
      var other = obj as PinConnectOption;
      if (other==null) return false;
      return _value.Equals(other._value);
    }

    public override int GetHashCode() {
      // Mixes the option id with the value, so equal options always give equal hashes, as Equals
      // requires.
      return (((int)OptionId)*29)^(((int)_value)*7);
    }

    internal override void Apply(Pin pin) {
    }

    internal override string ToQcText() {
      return "Connect: " + ValueText;
    }
  }
}
