/*
 * Option setters capture one parsed option, its type and its value, and apply it to any ISetable
 * target through Set. OptionSetterList applies a group in insertion order, so a later setter for
 * the same option overwrites an earlier one. The typed subclasses only restrict the value type
 * their constructors accept.
 */
using System.Collections.Generic;
using QUT.Gppg;

namespace Quaneno.Assembly.Linker.Script {
	interface IOptionSetter { void Apply(ISetable target); }
	abstract class AbstractOptionSetter : IOptionSetter {
		readonly LexLocation _srcLoc;
		readonly ScriptOptionType _type;
		readonly object _value;

		protected AbstractOptionSetter(LexLocation srcLoc, ScriptOptionType type, object value) {
			this._srcLoc = srcLoc;
			this._type = type;
			this._value = value;
		}

		public void Apply(ISetable target) {
			target.Set(_type, _value);
		}
	}
	class OptionSetterList : List<IOptionSetter>, IOptionSetter {
		/// <summary>
		/// Because the list is itself an IOptionSetter, lists can nest, and inner lists are applied
		/// in place.
		/// </summary>
		public void Apply(ISetable target) { foreach (var o in this) o.Apply(target); }
	}
	class BooleanOption : AbstractOptionSetter { public BooleanOption(LexLocation srcLoc, ScriptOptionType type, bool value) : base(srcLoc, type, value) { } }
	class MemTypeOption : AbstractOptionSetter { public MemTypeOption(LexLocation srcLoc, ScriptOptionType type, ScriptMemType value) : base(srcLoc, type, value) { } }
	class StringOption : AbstractOptionSetter { public StringOption(LexLocation srcLoc, ScriptOptionType type, string value) : base(srcLoc, type, value) { } }
	class IntOption : AbstractOptionSetter { public IntOption(LexLocation srcLoc, ScriptOptionType type, int value) : base(srcLoc, type, value) { } }
	class AddrSizeOption : AbstractOptionSetter { public AddrSizeOption(LexLocation srcLoc, ScriptOptionType type, ScriptAddrSize value) : base(srcLoc, type, value) { } }
	class SymTypeOption : AbstractOptionSetter { public SymTypeOption(LexLocation srcLoc, ScriptOptionType type, ScriptSymType value) : base(srcLoc, type, value) { } }
}
