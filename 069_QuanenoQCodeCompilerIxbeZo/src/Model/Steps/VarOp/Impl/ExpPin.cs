/*
 * Four commands write a data constant to an IO expander target: a single expander pin, a whole
 * expander port, an M-form port given as a register operand, or one bit of such a port. Each class
 * accepts only an assignment between two single-variable operands, checks the target's type and
 * expander membership in Supports, and copies both operands in CreateInstance. CollectInformation
 * records the operands' config ids, and Validate limits the data to one bit for the pin and bit
 * forms or 0 to 63 for the port forms. Codegen asks the IIoExpanderService for the port and reg
 * numbers that open every emitted macro call.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignDataToExpPin : IOperandCommand
    {
        /// <summary>
        /// Lhs holds the expander target and Rhs the data operand; both are assigned only in
        /// CreateInstance.
        /// </summary>
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int port, reg;
            // The pin's Port is mapped to the port and reg values that become the first two macro
            // arguments, followed by the pin's Feet and the data value.
            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PinValue.Port, out port, out reg);
            return new NyasmCommand("M_QCI_BitToEXPxb", 
                CodegenHelper.AsExpression(port),
                CodegenHelper.AsExpression(reg), 
                CodegenHelper.AsExpression(Lhs.PinValue.Feet), 
                CodegenHelper.AsExpression(Rhs.NumberValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Only the target and the data operand contribute config ids here.
            foreach (var configId in new[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }


        public IOperandCommand CreateInstance(IExpression target)
        {
            // Unchecked casts: this relies on Supports having accepted the same expression,
            // otherwise l or r is null and reading Op throws.
            var assignExp = target as AssignExpression;
            var l = assignExp.Lhs as SingleVariableExpression;
            var r = assignExp.Rhs as SingleVariableExpression;
            return new AssignDataToExpPin
            {
                Lhs = l.Op,
                Rhs = r.Op
            };
        }

        public bool Supports(IExpression target)
        {
            var e = target as AssignExpression;
            if (e == null) return false;
            var l = e.Lhs as SingleVariableExpression;
            var r = e.Rhs as SingleVariableExpression;
            if (l == null || r == null) return false;
            // The target needs both the ExpPin type and IoExpanderHelper's confirmation that the
            // pin is on an expander; failing either rejects the expression.
            if (l.Op.Type != SymbolType.ExpPin || IoExpanderHelper.IsExpanderPin(l.Op.PinValue) == false)
                return false;
            if (r.Op.Type != SymbolType.Data) return false;
            return true;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The data must fit in a bit width of 1, since it drives a single pin; any violation
            // is added to ec.
            ParameterRules.OfType(SymbolType.Data).Bitwidth(1).Apply(Rhs).PopulateTo(ec);
        }
    }

    /// <summary>
    /// Writes a data value to a whole expander port named directly by the operand's PortValue.
    /// </summary>
    class AssignDataToExpPort : IOperandCommand
    {
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            int port, reg;
            // Unlike the pin form, the port is read straight from PortValue, and no pin index is
            // passed to the macro.
            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Lhs.PortValue, out port, out reg);
            return new NyasmCommand("M_QCI_DatToEXPx",
                CodegenHelper.AsExpression(port),
                CodegenHelper.AsExpression(reg),
                CodegenHelper.AsExpression(Rhs.NumberValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            foreach (var configId in new[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }


        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var l = assignExp.Lhs as SingleVariableExpression;
            var r = assignExp.Rhs as SingleVariableExpression;
            return new AssignDataToExpPort
            {
                Lhs = l.Op,
                Rhs = r.Op
            };
        }

        public bool Supports(IExpression target)
        {
            var e = target as AssignExpression;
            if (e == null) return false;
            var l = e.Lhs as SingleVariableExpression;
            var r = e.Rhs as SingleVariableExpression;
            if (l == null || r == null) return false;
            // Both the ExpPort type and expander membership of the port are required.
            if (l.Op.Type != SymbolType.ExpPort || IoExpanderHelper.IsExpanderPort(l.Op.PortValue) == false)
                return false;
            if (r.Op.Type != SymbolType.Data) return false;
            return true;
        }
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The data must fall in the range 0 to 63, so a value such as 64 is reported.
            ParameterRules.OfType(SymbolType.Data).Range(0, 63).Apply(Rhs).PopulateTo(ec);
        }
    }


    /// <summary>
    /// Writes a data value to an expander port whose target operand is typed ExpPortM and carries
    /// the port as a register value that has to be converted first.
    /// </summary>
    class AssignDataToExpPortM : IOperandCommand
    {
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ip=provider.GetService<IIoExpanderService>();
            // The same conversion Supports applied, so at this point it has already succeeded for
            // this operand.
            var p = IoExpanderHelper.ConvertExpPxMToPort(Lhs.RegisterValue);
            int port, reg;
            ip.TryGetCodegenParam(p, out port, out reg);
            return new NyasmCommand("M_QCI_DatToEXPxm",
                CodegenHelper.AsExpression(port),
                CodegenHelper.AsExpression(reg),
                CodegenHelper.AsExpression(Rhs.NumberValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            foreach (var configId in new[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }


        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var l = assignExp.Lhs as SingleVariableExpression;
            var r = assignExp.Rhs as SingleVariableExpression;
            return new AssignDataToExpPortM
            {
                Lhs = l.Op,
                Rhs = r.Op
            };
        }

        public bool Supports(IExpression target)
        {
            var e = target as AssignExpression;
            if (e == null) return false;
            var l = e.Lhs as SingleVariableExpression;
            var r = e.Rhs as SingleVariableExpression;
            if (l == null || r == null) return false;
            if (l.Op.Type != SymbolType.ExpPortM) return false;
            // ConvertExpPxMToPort may throw for a register value it cannot map; any exception is
            // treated as no match instead of escaping from matching.
            try
            {
                if (IoExpanderHelper.IsExpanderPort(IoExpanderHelper.ConvertExpPxMToPort(l.Op.RegisterValue)) == false)
                    return false;
            }
            catch
            {
                return false;
            }
            if (r.Op.Type != SymbolType.Data) return false;
            return true;
        }
 
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Same 0 to 63 range as the direct port form.
            ParameterRules.OfType(SymbolType.Data).Range(0, 63).Apply(Rhs).PopulateTo(ec);
        }
    }

    /// <summary>
    /// Writes one data bit to a single bit of an M-form expander port, identified by the operand's
    /// register value and its RegisterBitValue.
    /// </summary>
    class AssignDataToExpPortMBit : IOperandCommand
    {
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ip = provider.GetService<IIoExpanderService>();
            var p = IoExpanderHelper.ConvertExpPxMToPort(Lhs.RegisterValue);
            int port, reg;
            ip.TryGetCodegenParam(p, out port, out reg);
            // The bit position comes from Lhs.RegisterBitValue and sits between the port/reg pair
            // and the data value.
            return new NyasmCommand("M_QCI_BitToEXPxmb",
                CodegenHelper.AsExpression(port),
                CodegenHelper.AsExpression(reg),
                CodegenHelper.AsExpression(Lhs.RegisterBitValue),
                CodegenHelper.AsExpression(Rhs.NumberValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            foreach (var configId in new[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                config.Set(configId);
            }
        }


        public IOperandCommand CreateInstance(IExpression target)
        {
            var assignExp = target as AssignExpression;
            var l = assignExp.Lhs as SingleVariableExpression;
            var r = assignExp.Rhs as SingleVariableExpression;
            return new AssignDataToExpPortMBit
            {
                Lhs = l.Op,
                Rhs = r.Op
            };
        }

        public bool Supports(IExpression target)
        {
            var e = target as AssignExpression;
            if (e == null) return false;
            var l = e.Lhs as SingleVariableExpression;
            var r = e.Rhs as SingleVariableExpression;
            if (l == null || r == null) return false;
            // The target must be typed ExpPortMBit; the port conversion below is the same as in
            // the M-form port command.
            if (l.Op.Type != SymbolType.ExpPortMBit) return false;
            try
            {
                if (IoExpanderHelper.IsExpanderPort(IoExpanderHelper.ConvertExpPxMToPort(l.Op.RegisterValue)) == false)
                    return false;
            }
            catch
            {
                return false;
            }
            if (r.Op.Type != SymbolType.Data) return false;
            return true;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // As in the pin form, the data is limited to a bit width of 1 because only one bit is
            // written.
            ParameterRules.OfType(SymbolType.Data).Bitwidth(1).Apply(Rhs).PopulateTo(ec);
        }
    }
}
