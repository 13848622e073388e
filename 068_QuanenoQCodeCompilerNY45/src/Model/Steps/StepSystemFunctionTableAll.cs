/*
 * Models a table lookup that reads one cell of a named table into up to three return operands,
 * given in high, middle and low order, whose bit widths must add up to 12 or 16. It follows the
 * same service-driven sequence and builds the same m_rdtabbydat and m_rdtabbyvar command shapes as
 * the single-return table step. The difference is that its return block is assembled from
 * whichever return operands are set, instead of from a fixed slot choice.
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

	internal class StepSystemFunctionTableAll : StepSystemFunction, IUsageRestrictedStep
	{
		private const int NULL_REGISTER_ID = 1023;

		public string TableName { get; set; }

		public Operand Row { get; set; }

		public Operand Col { get; set; }

		public Operand ReturnL { get; set; }

		public Operand ReturnM { get; set; }

		public Operand ReturnH { get; set; }

		public StepSystemFunctionTableAll()
			: base()
		{
			this.ReturnH = null;
			this.ReturnM = null;
			this.ReturnL = null;
			this.Col = null;
			this.Row = null;
		}

		/// <summary>
		/// Only non-null operands are passed to findOperand, because any of the three returns may
		/// be absent.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var service = provider.GetService<IOperandService>();
			if (Row != null)
				service.findOperand(this.Row);
			if (Col != null)
				service.findOperand(this.Col);
			if (ReturnL != null)
				service.findOperand(this.ReturnL);
			if (ReturnM != null)
				service.findOperand(this.ReturnM);
			if (ReturnH != null)
				service.findOperand(this.ReturnH);
		}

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
			if (ReturnL != null)
				service.validateOperand(ec, this.ReturnL);
			if (ReturnM != null)
				service.validateOperand(ec, this.ReturnM);
			if (ReturnH != null)
				service.validateOperand(ec, this.ReturnH);

			// Row and Col must each be a constant, a single register or a register pair; errors
			// here are reported at the step's location rather than at the operand.
			if (Row.Type != SymbolType.CONSTANT && Row.Type != SymbolType.REGISTER
				&& Row.Type != SymbolType.REGISTER2)
			{
				ec.Add(Location, QCodeErrorId.P481);
			}

			if (Col.Type != SymbolType.CONSTANT && Col.Type != SymbolType.REGISTER
				&& Col.Type != SymbolType.REGISTER2)
			{
				ec.Add(Location, QCodeErrorId.P481);
			}

			// A constant index paired with a non-constant one is rejected so codegen never mixes the
			// constant and register forms.
			if ((Row.Type == SymbolType.CONSTANT || Col.Type == SymbolType.CONSTANT) && Row.Type != Col.Type)
			{
				ec.Add(Location, QCodeErrorId.P482);
			}

			// Present returns are summed by BitWidth, and only totals of 12 or 16 pass. Otherwise
			// P481 covers the span from the first to the last present return.
			var allReturn = new Operand[] { ReturnH, ReturnM, ReturnL }.Where(o => o != null);
			int allReturnSize = allReturn.Sum(o => o.BitWidth);
			switch (allReturnSize)
			{
				case 12:
					break;
				case 16:
					break;
				default:
					ec.Add(allReturn.First().Location.Merge(allReturn.Last().Location), QCodeErrorId.P481);
					break;
			}

			if (tables.Contains(this.TableName))
			{
				var table = tables.GetTable(this.TableName);
				// Indices are zero-based: a constant column equal to table.Col is rejected, and
				// the message gives table.Col - 1 as the maximum.
				if (Row.Type == SymbolType.CONSTANT && Row.NumberValue >= table.Row)
				{
					ec.Add(Location, QCodeErrorId.P479, "row", Convert.ToString(table.Row - 1));
				}
				if (Col.Type == SymbolType.CONSTANT && Col.NumberValue >= table.Col)
				{
					ec.Add(Location, QCodeErrorId.P479, "colume", Convert.ToString(table.Col - 1));
				}
			}
		}

		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
			var tableService = provider.GetService<ITableService>();
			QCodeTable table = tableService.GetTable(this.TableName);
			if (table != null)
				table.AddRefCount();
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var registers = provider.GetService<IRegisterService>();
			var option = provider.GetService<IOptionService>();
			var tables = provider.GetService<ITableService>();

			var table = tables.GetTable(this.TableName);

			// Returns are expanded from high to low, and if they yield fewer than eight
			// expressions, two fillers go at the front. For example, three single registers give
			// six expressions and become filler, filler and then the three page/name pairs; two
			// register pairs give eight and are left as they are.
			List<INyasmExpression> exExpression = new List<INyasmExpression>();

			foreach (var widget in new Operand[] { ReturnH, ReturnM, ReturnL}.Where(o => o != null))
			{
				exExpression.AddRange(convertRegisterToParameter(widget, provider));
			}
			if (exExpression.Count < 8)
			{
				exExpression.Insert(0, CodegenHelper.AsExpression(NULL_REGISTER_ID));
				exExpression.Insert(1, CodegenHelper.AsExpression(NULL_REGISTER_ID));
			}

			// Both-constant indices use the immediate form, since validation has already rejected
			// a constant mixed with a register.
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

				// Each index contributes four expressions, column then row, with two leading
				// fillers when it is a single register.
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
		/// Gives two expressions for a single register, and four (h half, then l half) for any
		/// other operand type.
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
