/*
 * Holds one parsed option entry: an identifier and a converted value fixed at construction, plus
 * settable source locations for the option name and its value.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model {
  using Quaneno.Core;
  using Quaneno.QCode;

  /// <summary>
  /// @optionの1項目に対応する値
  /// </summary>
  internal class OptionItem {
    public OptionId Id { get; private set; }
    public object Value { get; private set; }
    public ITextLocation NameLocation { get; set; }
    public ITextLocation ValueLocation { get; set; }

    public OptionItem(OptionId id, object value) {
      this.Id = id;
      this.Value = value;
    }
  }
}
