/*
 * Models a table lookup step that reads one cell of a named table into a return operand placed in
 * a LOW, MEDIUM or HIGH slot. The compiler drives it through collectInformation, validate,
 * calcRefCount and codegen, with each method pulling what it needs from the provider's services.
 * validate checks that the table exists, that constant indices fit its size, and that the row,
 * column and return operands are constants or registers. codegen emits m_rdtabbydat when both
 * indices are constants and m_rdtabbyvar otherwise, and each command ends with an eight-expression
 * return block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{



	/// <summary>
	/// Picks which of the four page/register pairs in the generated return block receives the
	/// result; see codegen.
	/// </summary>
	internal enum StepSystemFunctionTableReturnType
	{
		LOW,
		MEDIUM,
		HIGH
	}

	internal class StepSystemFunctionTable : StepSystemFunction, IUsageRestrictedStep
	{
		/// <summary>
		/// Filler written into every argument slot that holds no register, so each command keeps a
		/// fixed argument count.
		/// </summary>
		private const int NULL_REGISTER_ID = 1023;

		public StepSystemFunctionTableReturnType ReturnType { get; set; }

		public string TableName { get; set; }

		public Operand Row { get; set; }

		public Operand Col { get; set; }

		public Operand Return { get; set; }

		/// <summary>
		/// Operands start null and ReturnType defaults to LOW until they are set through the
		/// properties.
		/// </summary>
		public StepSystemFunctionTable()
			: base()
		{
			this.Return = null;
			this.Col = null;
			this.Row = null;
			this.ReturnType = StepSystemFunctionTableReturnType.LOW;
		}

		public override void collectInformation(IServiceProvider provider)
		{
			var service = provider.GetService<IOperandService>();
			service.findOperand(this.Row);
			service.findOperand(this.Col);
			service.findOperand(this.Return);
		}

		/// <summary>
		/// Reports P552 and stops when the table is unknown, so the bounds checks below only run
		/// against a table whose size can be read.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IOperandService>();
			var tables = provider.GetService<ITableService>();

			if (!tables.Contains(this.TableName))
			{
				ec.Add(this.Location, QCodeErrorId.P552, this.TableName);
				return;
			}

			if (Row != null)
				service.validateOperand(ec, this.Row);
			if (Col != null)
				service.validateOperand(ec, this.Col);
			if (Return != null)
				service.validateOperand(ec, this.Return);

			// Bounds use zero-based indices: with a table of 4 rows, a constant row of 4 is
			// rejected and the message reports 3 as the largest row.
			if (tables.Contains(this.TableName))
			{
				var table = tables.GetTable(this.TableName);
				if (Row.Type == SymbolType.CONSTANT && Row.NumberValue >= table.Row)
				{
					ec.Add(Row.Location, QCodeErrorId.P479, "row", Convert.ToString(table.Row - 1));
				}
				if (Col.Type == SymbolType.CONSTANT && Col.NumberValue >= table.Col)
				{
					ec.Add(Col.Location, QCodeErrorId.P479, "colume", Convert.ToString(table.Col - 1));
				}
			}

			// Each of Row, Col and Return must be a constant, a single register or a register
			// pair; anything else gives P481 at that operand's location.
			if (Row.Type != SymbolType.CONSTANT && Row.Type != SymbolType.REGISTER
				&& Row.Type != SymbolType.REGISTER2)
			{
				ec.Add(Row.Location, QCodeErrorId.P481);
			}

			if (Col.Type != SymbolType.CONSTANT && Col.Type != SymbolType.REGISTER
				&& Col.Type != SymbolType.REGISTER2)
			{
				ec.Add(Col.Location, QCodeErrorId.P481);
			}

			if (Return.Type != SymbolType.CONSTANT && Return.Type != SymbolType.REGISTER
				&& Return.Type != SymbolType.REGISTER2)
			{
				ec.Add(Return.Location, QCodeErrorId.P481);
			}



			// A constant index mixed with a register index is rejected, so codegen picks the constant
			// form only when both indices are constants.
			if ((Row.Type == SymbolType.CONSTANT || Col.Type == SymbolType.CONSTANT) && Row.Type != Col.Type)
			{
				ec.Add(Row.Location.Merge(Col.Location), QCodeErrorId.P482);
			}

			// A register pair cannot take the MEDIUM slot, which is why codegen's register-pair
			// switch has only LOW and HIGH cases.
			if (Return.Type == SymbolType.REGISTER2 && ReturnType == StepSystemFunctionTableReturnType.MEDIUM)
			{
				ec.Add(Return.Location, QCodeErrorId.P487);
			}
		}

		/// <summary>
		/// After the base count, the referenced table's count is raised once; an unknown table
		/// comes back null here and is skipped.
		/// </summary>
		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
			var tableService = provider.GetService<ITableService>();
			QCodeTable table = tableService.GetTable(this.TableName);
			if (table != null)
				table.AddRefCount();
		}

		/// <summary>
		/// Builds the return block first, then the index arguments, and joins them behind the table
		/// label and the table's column and row sizes.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			var option = provider.GetService<IOptionService>();
			var registers = provider.GetService<IRegisterService>();
			var tables = provider.GetService<ITableService>();

			var table = tables.GetTable(this.TableName);

			List<INyasmExpression> exExpression = new List<INyasmExpression>();

			// A single register fills one of four page/register pairs: LOW the last pair, MEDIUM
			// the third, HIGH the second. The other six slots hold the filler.
			if (this.Return.Type == SymbolType.REGISTER)
			{

				var reg = registers.GetRegisterByName(Return.RegisterValue);
				switch (this.ReturnType)
				{
					case StepSystemFunctionTableReturnType.LOW:
						exExpression.AddRange(new INyasmExpression[]{
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsPageExpression(reg.Page),
								CodegenHelper.AsExpression(Return.RegisterValue)});
						break;
					case StepSystemFunctionTableReturnType.MEDIUM:
						exExpression.AddRange(new INyasmExpression[]{
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsPageExpression(reg.Page),
								CodegenHelper.AsExpression(Return.RegisterValue),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID)});
						break;
					case StepSystemFunctionTableReturnType.HIGH:
						exExpression.AddRange(new INyasmExpression[]{
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsPageExpression(reg.Page),
								CodegenHelper.AsExpression(Return.RegisterValue),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID),
								CodegenHelper.AsExpression(NULL_REGISTER_ID)});
						break;
				}
			}
			else if (this.Return.Type == SymbolType.REGISTER2)
			{
				var rh = registers.GetRegisterByName(Return.RegisterValue + "h");
				var rl = registers.GetRegisterByName(Return.RegisterValue + "l");
				switch (this.ReturnType)
				{
					case StepSystemFunctionTableReturnType.LOW:
						exExpression.AddRange(new INyasmExpression[]{
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                       CodegenHelper.AsPageExpression(rh.Page),
			                        CodegenHelper.AsExpression(Return.RegisterValue+ "h"),
			                        CodegenHelper.AsPageExpression(rl.Page),
			                        CodegenHelper.AsExpression(Return.RegisterValue+ "l")
			                });
						break;
					case StepSystemFunctionTableReturnType.HIGH:
						exExpression.AddRange(new INyasmExpression[]{
			                        CodegenHelper.AsPageExpression(rh.Page),
			                        CodegenHelper.AsExpression(Return.RegisterValue+ "h"),
			                        CodegenHelper.AsPageExpression(rl.Page),
			                        CodegenHelper.AsExpression(Return.RegisterValue+ "l"),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID),
			                        CodegenHelper.AsExpression(NULL_REGISTER_ID)
			                });
						break;
				}
			}

			// Validation lets the indices be both constants or neither, so this test selects the
			// immediate form: label, table column and row counts, then the column and row numbers.
			if (Row.Type == SymbolType.CONSTANT && Col.Type == SymbolType.CONSTANT)
			{

				return new NyasmCommand("m_rdtabbydat",
					 Enumerable.Concat(new INyasmExpression[]{
                            CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX+this.TableName),
                            CodegenHelper.AsExpression(table.Col),
                            CodegenHelper.AsExpression(table.Row),
                            CodegenHelper.AsExpression(this.Col.NumberValue),
                       CodegenHelper.AsExpression(this.Row.NumberValue)},
					                      exExpression));
			}
			else
			{

				// Each index becomes four expressions, column first and then row, and a single
				// register yields two expressions padded in front with two fillers. For example, a
				// register column r and a pair row x give filler, filler, page of r, r, page of
				// xh, xh, page of xl, xl.
				var indexation = new List<INyasmExpression>();
				foreach (var widget in new Operand[] { this.Col, this.Row })
				{
					var arguments = convertRegisterToParameter(widget, provider);
					if (arguments.Count() != 4)
					{
						indexation.Add(CodegenHelper.AsExpression(NULL_REGISTER_ID));
						indexation.Add(CodegenHelper.AsExpression(NULL_REGISTER_ID));
					}
					indexation.AddRange(arguments);
				}

				return new NyasmCommand("m_rdtabbyvar",
					Enumerable.Concat(Enumerable.Concat(new INyasmExpression[]{
                        CodegenHelper.AsExpression(RenderFormat.TABLE_PREFIX+this.TableName),
                            CodegenHelper.AsExpression(table.Col),
                       CodegenHelper.AsExpression(table.Row)},
					indexation),
					exExpression));
			}
		}

		/// <summary>
		/// Maps a single register to its page and name (two expressions); any other operand type is
		/// treated as a pair and expanded to its h and l halves (four expressions).
		/// </summary>
		private IEnumerable<INyasmExpression> convertRegisterToParameter(Operand op, IServiceProvider provider)
		{
			var registers = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			if (op.Type == SymbolType.REGISTER)
			{
				var r = registers.GetRegisterByName(op.RegisterValue);
				return new INyasmExpression[] { CodegenHelper.AsPageExpression(r.Page), CodegenHelper.AsExpression(op.RegisterValue) };
			}
			else
			{
				var rh = registers.GetRegisterByName(op.RegisterValue + "h");
				var rl = registers.GetRegisterByName(op.RegisterValue + "l");
				return new INyasmExpression[] { CodegenHelper.AsPageExpression(rh.Page), CodegenHelper.AsExpression(op.RegisterValue + "h"),
                   CodegenHelper.AsPageExpression(rl.Page), CodegenHelper.AsExpression(op.RegisterValue + "l") };
			}
		}


		/// <summary>
		/// Reports S and OPT as the path types this step is forbidden in.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenPaths
		{
			get
			{
				return new PathType[]{ PathType.S, PathType.OPT};
			}
		}
	}
}
