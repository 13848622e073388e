/*
 * Wraps a pin direction as a pin option that compares and hashes by that direction, changes
 * nothing on Apply, and renders as QC text with a "direction: " prefix.
 */
using System;
using Quaneno.Tools;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Explorer {
  internal class PinDirectionOption : QCodePinOption {
    readonly PinMode _value;

    public override PinOptionId OptionId { get { return PinOptionId.DIRECTION; } }

    public override string ValueText {
      get {
        if (_value == PinMode.INPUT) return "input";
        if (_value == PinMode.OUTPUT) return "output";
        if (_value == PinMode.INPUT_OUTPUT) return "input_output";
        // Any other mode yields an empty value, so ToQcText then gives just "direction: ".
        return "";
      }
    }

    public PinDirectionOption(PinMode mode) {
      _value = mode;
    }

    public override bool Equals(object obj) {
      // The as-cast gives null for any other type, including other pin options, so only a
      // direction option can be equal.
      var other = obj as PinDirectionOption;
      if (other == null) return false;
      return _value.Equals(other._value);
    }

    public override int GetHashCode() {
      return (((int)OptionId) * 29) ^ (((int)_value) * 7);
    }

    internal override void Apply(Pin pin) {
      // nothing to do
    }

    internal override string ToQcText() {
      return "direction: " + ValueText;
    }
  }
}
