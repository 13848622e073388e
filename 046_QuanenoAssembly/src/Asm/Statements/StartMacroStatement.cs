/*
 * Begins a macro definition. It creates a Macro with its parameter names and pushes a
 * MacroDefineState that collects the following lines. It then registers the macro unless an
 * existing symbol blocks it, and tells the listing writer a definition has started. A macro start
 * inside a definition is recorded into the enclosing macro instead.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class StartMacroStatement : AbstractStatement
	{
		protected readonly string Name;
		protected readonly IList<string> Parameters;

		protected abstract void OutputListing(IAssemblingContext context);

		public StartMacroStatement(ISrcLoc location, string name, IList<string> parameters)
			: base(location)
		{
			this.Name = name;

			// A null parameter list becomes an empty array; a non-null list is kept as given.
			if (parameters == null) {
				this.Parameters = new string[0];
			} else {
				this.Parameters = parameters;
			}
		}

		protected StartMacroStatement(ISrcLoc srcLoc, IToken name, IdListNode parameters)
			: base(srcLoc)
		{
			this.Name = name.Text;

			if (parameters == null) {
				this.Parameters = new string[0];
			} else {
				this.Parameters = new List<string>();
				foreach (var item in parameters.IdList) {
					this.Parameters.Add(item.Text);
				}
			}
		}

		#region IStatement

		public sealed override void Process(StateStack stack, IAssemblingContext context)
		{
			if (stack.IsCurrentlyInMacroDefine) {
				OutputListing(context);
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
				// The extra state carries the outer Macro, so the following lines still go to the
				// outer macro while the stack gains a level for the nested definition.
				var dummyState = new MacroDefineState(stack.CurrentState, this.Location);
				dummyState.Macro = stack.CurrentMacroDefineState.Macro;
				stack.PushState(dummyState);
			} else {
				Macro macro;
				macro = CreateMacro(this.Name);
				macro.AddParameters(this.Parameters.ToArray());
            
				var macroState = new MacroDefineState(stack.CurrentState, this.Location);
				macroState.Macro = macro;
				stack.PushState(macroState);

				OutputListing(context);
			 
				var symbolService = context.ServiceProvider.GetService<ISymbolService>();
				if (!CheckOldSymbol(context)) {
					symbolService.AddSymbol(this.Location, macro);
				}

				context.ListingWriter.EnterMacroDefine();
			}
		}

		protected virtual Macro CreateMacro(string name)
		{
			return new Macro(this.Location, name);
		}

		#endregion

		/// <summary>
		/// Returns true when the new macro must not be registered. An existing undefined macro is
		/// marked defined. A defined macro or label reports E11006, plus a second message at the
		/// earlier definition. Unknown names and undefined non-macro symbols return false. A
		/// defined DefinitionSymbol reports E11006 and E11004 yet returns false, so the macro is
		/// still added, and any other defined symbol reports E11006 and returns false.
		/// </summary>
		bool CheckOldSymbol(IAssemblingContext context)
		{
			ISymbol sym;
			if (context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, this.Name, out sym)) {
				var macro = sym as Macro;
				if (macro != null) {
					if (!macro.IsDefined) {
						macro.IsDefined = true;
						return true;
					} else {
						context.AddMessage(this.Location, MessageCode.E11006, this.Name);

						context.AddMessage(macro.DefineLocation, MessageCode.E11006, this.Name);
						return true;
					}
				} else if (sym.IsDefined == false) {
					return false;
				}
				context.AddMessage(this.Location, MessageCode.E11006, this.Name);

				var label = sym as Label;
				if (label != null) {
					context.AddMessage(label.DefineLocation, MessageCode.E11005, this.Name);
					return true;
				}

				var defsym = sym as DefinitionSymbol;
				if (defsym != null) {
					context.AddMessage(defsym.DefineLocation, MessageCode.E11004, this.Name);
					return false;
				}
			}
			return false;
		}

	}
}
