/*
 * Compiles an assignment of a port register named pam through pfm (any case) to a symbol into a
 * firmware macro call that reads that port into the target variable. Supports filters the
 * expression shape, and CreateInstance copies the two operands into a fresh instance.
 * CollectInformation records config ids and resolves the port letter into an instance field.
 * Validate checks that the device has pins on that port, and Codegen emits the call. Because the
 * port is kept in the field, CollectInformation must run before Validate and Codegen.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    internal class AssignPxMToReg : IOperandCommand
    {
        /// <summary>
        /// Anchored and case-insensitive, so "PBM" matches but "pbm1" or "pgm" do not.
        /// </summary>
        private static Regex pxm = new Regex("^p[a-f]m$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Means no port resolved yet; it keeps this value if the register name matches none of the
        /// switch cases.
        /// </summary>
        private MicronPort sourcePort = (MicronPort)(-1);

        public Operand SourceOp { get; set; }

        public Operand TargetOp { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression)) return false;
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.Symbol) return false;
            if (!(rhs is SingleVariableExpression)) return false;
            var op = (rhs as SingleVariableExpression).Op;
            if (op.Type != SymbolType.RegisterValue) return false;

            return pxm.IsMatch(op.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignPxMToReg
                       {
                           TargetOp = ((((ex as AssignExpression).Lhs) as SingleVariableExpression).Op),
                           SourceOp = ((((ex as AssignExpression).Rhs) as SingleVariableExpression).Op),
                       };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            foreach (var item in new[] { SourceOp, TargetOp }.SelectMany((o) => o.GetConfigId()))
            {
                cfg.Set(item);
            }

            // Lower-casing mirrors the case-insensitive regex, so "PCM" becomes "pcm" and selects
            // port C.
            switch (SourceOp.RegisterValue.ToLower().Trim())
            {
                case "pam": sourcePort = MicronPort.A;
                    break;
                case "pbm": sourcePort = MicronPort.B;
                    break;
                case "pcm": sourcePort = MicronPort.C;
                    break;
                case "pdm": sourcePort = MicronPort.D;
                    break;
                case "pem": sourcePort = MicronPort.E;
                    break;
                case "pfm": sourcePort = MicronPort.F;
                    break;
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Adds error 406 when no pin in the device IO info belongs to the resolved port.
            if (!provider.GetService<INY6IoInfo>().Pins.Any((o) => o.Port == sourcePort))
                ec.Add(SourceOp.Location, QCodeErrorId.Err406_PORT_NOT_AVAILABLE, sourcePort);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();

            var reg = register.GetRegisterByName(TargetOp.RegisterValue);
            // The page comes from the target register. The port argument is the enum name with
            // "IO" appended, so port D gives "DIO".
            return new NyasmCommand("M_QCI_PxmToVar", reg.Page.AsExpression(),
                                    new NyasmIdentifierExpression(TargetOp.RegisterValue), new NyasmIdentifierExpression(sourcePort + "IO"));
        }

    }
}
