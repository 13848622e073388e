/*
 * Checks each table of the program and edits it in place: it resolves non-numeric items, pads
 * short rows, then checks values and size.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators {
	/// <summary>
	/// <see cref="QCodeTable"/> の検査を行います。
	/// </summary>
	class TableValidator : INy6Validator {
		public void Validate( IErrorCollect ec, QCodeProgram prog ) {
			foreach( var e in prog.Tables ) {
				ValidateTable( ec, prog, e.Value );
			}
		}

		void ValidateTable( IErrorCollect ec, QCodeProgram prog, QCodeTable table ) {
			//テーブルのデータが有ることを確かめる
			if( table.Data.Count == 0 ) {
				ec.Add( table.Location, QCodeErrorId.NY6_0478 );
			}
			foreach( var row in table.Data ) {
				foreach( var item in row ) {
					if( item.Type != SymbolType.InnerNumber ) {
						// The type is read again after the lookup; each item that is still not
						// InnerNumber is reported once, at the table location.
						prog.findOperand( item );
						if( item.Type != SymbolType.InnerNumber ) {
							ec.Add( table.Location, QCodeErrorId.NY6_0477 );
						}
					}
				}
			}

			var col = table.Col;

			for( var i = 0; i < table.Data.Count; i++ ) {
				if( table.Data[ i ].Length != col ) {
					// Pads a short row with zero operands up to Col; for example, a two-item row
					// with Col 4 gains two zeros. Padding happens before the range check, and the
					// zeros pass it.
					table.Data[ i ] = table.Data[ i ].Concat( Enumerable.Range( 0, col - table.Data[ i ].Length ).Select( j => new Operand( 0 ) ) ).ToArray();
				}
			}
			
			//個々の値が 0x3FFを越えたらエラー
			var maxValue = 1023; //0x3FF
			foreach( var list in table.Data ) {
				foreach( var o in list ) {
					if( o.Type == SymbolType.InnerNumber ) {
						if( o.NumberValue < 0 || o.NumberValue > maxValue ) {
							ec.Add( table.Location, QCodeErrorId.NY6_0485, "0x3FF" );
						}
					}
				}
			}
			//データが多すぎたらエラー
			if( table.Data.Count > 256 || col > 256 ) {
				ec.Add( table.Location, QCodeErrorId.NY6_0480 );
			}
		}
	}
}
