/*
 * Checks every symbol of the program: its name must not clash with a reserved name or, ignoring
 * case, with a register name. A symbol of one of the four register-valued types must also name a
 * known symbol or built-in register. That last check builds a throwaway operand from the register
 * value and passes it to the operand service for its own register checks.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators {
	//symbolの値が範囲内に収まっているかの検査
	class SymbolValidator : INy6Validator {
		public void Validate( IErrorCollect ec, QCodeProgram prog ) {
			foreach( var e in prog.Symbols ) {
				ValidateSymbol( ec, prog, e.Value );
			}			
		}
		
		public void ValidateSymbol( IErrorCollect ec, QCodeProgram prog, QCodeSymbol sym ) {
			//registerの名前と被ってたらアウト 
			if( QCodeReservedNames.Exists( sym.Name ) ) {
				ec.Add( sym.Location, QCodeErrorId.NY6_0210, sym.Name );
			}
			// The break limits the register clash to one report per symbol even if several
			// registers match. The three NY6_0210 checks report separately, so one symbol can get
			// up to three.
			foreach( var r in prog.Registers ) {
				//case insensitive
				if( string.Compare( r.Name, sym.Name, StringComparison.OrdinalIgnoreCase ) == 0 ) {
					ec.Add( sym.Location, QCodeErrorId.NY6_0210, sym.Name );
					break;
				}
			}
			//RWLの値がレジスタ名なのが確定していた場合の値のチェック あらかじめ未定義のレジスタならエラー 
			if( sym.Check_IS_REGISTER ) {
				ec.Add( sym.Location, QCodeErrorId.NY6_0210, sym.Name );
			}
			switch( sym.Type ) {
				case SymbolType.REG16MUTABLE:
				case SymbolType.REG16MI8REG:
				case SymbolType.REG16MI16REG:
				case SymbolType.REG8MUTABLE:
					this.checkSymRegister( ec, prog.Context.ServiceProvider, sym );
					break;
			}
		}
		//registerというラベルで指定されたシンボルの値がレジスタであることの確認	
		void checkSymRegister( IErrorCollect ec, IServiceProvider provider, QCodeSymbol sym ) {
			//シンボルが有効か<->それがない場合、決め打ちのレジスタ名か
			if( !provider.GetService<ISymbolService>().Exists( sym.RegisterValue ) && !BuiltinRegisterNameChecker.CheckIsRegister( sym.RegisterValue ) ) {
				ec.Add( sym.Location, QCodeErrorId.NY6_0502, sym.RegisterValue );
			}
			//レジスタとして有効か
			var svc = provider.GetService<IOperandService>();
			// Runs even after NY6_0502 is reported. ValidateSymbol calls this only for the four
			// types createTempOperand accepts, so its exception is not reached from here.
			var temp = createTempOperand( sym );
			svc.ValidateOperand( temp ); //チェックデータは投げた 
		}
		//レジスタとして利用できるかのチェック用に OPERAND を作る
		Operand createTempOperand( QCodeSymbol sym ) {
			// Only the four register-valued types build an operand; any other type throws
			// ArgumentException.
			switch( sym.Type ) {
				case SymbolType.REG16MUTABLE:
				case SymbolType.REG16MI8REG:
				case SymbolType.REG16MI16REG:
				case SymbolType.REG8MUTABLE:
					return new Operand( sym.RegisterValue ) { Type = sym.Type, Location = sym.Location };
				default:
					throw new ArgumentException( "not register type symbol" );
			}
		}
	}
}
