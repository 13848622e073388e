/*
 * Serial-transmit step whose operand may be a number, a register, an 8-bit register pair or a
 * register set. collectInformation runs the base mode resolution and then resolves the operand
 * symbol if needed, so validate and codegen see its final type. A number compiles to Sc_TX_DATA
 * like the data step. The register forms compile to SC_TX_XI, with TargetMode followed by page and
 * name pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal class StepSystemFunctionScTxRegister : StepSystemFunctionScTxBase
  {
    public StepSystemFunctionScTxRegister()
    {
    }

    public NY9TOperand Registers { get; set; }

    public override void collectInformation(IServiceProvider provider)
    {
      base.collectInformation(provider);
      if(Registers != null && Registers.NeedsResolve)
      {
        NY9TOperand.Resolve(provider, Registers);
      }
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.validate(ec, provider);
      ParameterRules.Apply(NY9TParameterRules.OfNY9TType(ParameterRules.Or(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 65535, "")), NY9TSymbolType.REGISTER, NY9TSymbolType.REGISTER8, NY9TSymbolType.REGISTER_SET), Registers).PopulateTo(ec);
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      var reg_service = provider.GetService<IRegisterService>();
      var option = provider.GetService<IOptionService>();
      if(Registers.NY9TType == NY9TSymbolType.NUMBER)
      {
        // number
        return new NyasmCommand("Sc_TX_DATA", CodegenHelper.AsExpression(TargetMode), CodegenHelper.AsExpression(Registers.NumberValue));
      }
      else if(Registers.NY9TType == NY9TSymbolType.REGISTER || Registers.NY9TType == NY9TSymbolType.REGISTER8 || Registers.NY9TType == NY9TSymbolType.REGISTER_SET)
      {
        // The list starts with TargetMode, then one page expression and one register name per
        // register, highest register first.
        List<INyasmExpression> expressions = new List<INyasmExpression>();

        expressions.Add(CodegenHelper.AsExpression(TargetMode));

        if(Registers.NY9TType == NY9TSymbolType.REGISTER)
        {
          Register reg = reg_service.GetRegisterByName(Registers.RegisterValue);
          expressions.Add(CodegenHelper.AsPageExpression(reg.Page));
          expressions.Add(CodegenHelper.AsExpression(Registers.RegisterValue));
        }
        else if(Registers.NY9TType == NY9TSymbolType.REGISTER8)
        {
          // A REGISTER8 name expands to its h and l halves, and the high half is emitted first.
          Register regl = reg_service.GetRegisterByName(Registers.RegisterValue + "l");
          Register regh = reg_service.GetRegisterByName(Registers.RegisterValue + "h");
          expressions.Add(CodegenHelper.AsPageExpression(regh.Page));
          expressions.Add(CodegenHelper.AsExpression(Registers.RegisterValue + "h"));
          expressions.Add(CodegenHelper.AsPageExpression(regl.Page));
          expressions.Add(CodegenHelper.AsExpression(Registers.RegisterValue + "l"));
        }
        else if(Registers.NY9TType == NY9TSymbolType.REGISTER_SET)
        {
          // Nested register sets are flattened one level, and each inner set is also taken high to
          // low. Other identifier types add nothing.
          foreach(var ident in Registers.IdentifiersHighToLow)
          {
            if(ident.NY9TType == NY9TSymbolType.REGISTER)
            {
              Register reg = reg_service.GetRegisterByName(ident.RegisterValue);
              expressions.Add(CodegenHelper.AsPageExpression(reg.Page));
              expressions.Add(CodegenHelper.AsExpression(ident.RegisterValue));
            }
            else if(ident.NY9TType == NY9TSymbolType.REGISTER_SET)
            {
              foreach(var identl in ident.IdentifiersHighToLow)
              {
                Register reg = reg_service.GetRegisterByName(identl.RegisterValue);
                expressions.Add(CodegenHelper.AsPageExpression(reg.Page));
                expressions.Add(CodegenHelper.AsExpression(identl.RegisterValue));
              }
            }
          }
        }
        // Pads to nine entries by inserting zero pairs right after TargetMode, so the register
        // pairs sit at the end. A single register gives three entries and gets three zero pairs:
        // mode, six zeros, page, name. A list already at nine or more entries is left as is.
        // Because the count is always odd, padding stops at exactly nine.
        while(expressions.Count < 9)
        {
          expressions.Insert(1, CodegenHelper.AsExpression(0));
          expressions.Insert(1, CodegenHelper.AsExpression(0));
        }
        return new NyasmCommand("SC_TX_XI", expressions);
      }
      // Any other operand type yields an empty code collection.
      return new NyasmCodeCollection();
    }
  }
}
