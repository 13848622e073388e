/*
 * Turns an assignment of a numeral to a whole port register named pam through pfm into one
 * assembly command. Supports checks the expression shape and CreateInstance copies both operands
 * into a new instance. CollectInformation records config ids and resolves the register name into
 * targetPort. Validate checks that port and the value range, and Codegen emits the command.
 * Validate and Codegen both read targetPort, so CollectInformation must run on the same instance
 * before them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    //M-QCI-121
    class AssignDataToPxM : IOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Anchored and case-insensitive, so "PAM" and "pfm" match but "pgm" or "xpam" do not; the
        /// letters a to f line up with the six switch cases below.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        #region IOperandCommand Members

        /// <summary>
        /// Left side must be a hardware register whose name matches pxm and right side a numeral;
        /// any other shape returns false.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;
            
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            
            if (!(lhs is SingleVariableExpression))
                return false;
            if (!(rhs is SingleVariableExpression))
                return false;

            if ((rhs as SingleVariableExpression).Op.Type != SymbolType.Numeral)
                return false;

            var y = (lhs as SingleVariableExpression).Op;

            if (y.Type != SymbolType.HardwareRegister)
                return false;

            return pxm.IsMatch(y.RegisterValue);
        }

        /// <summary>
        /// Casts without checks, so it expects an expression that Supports has already accepted.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var rt = new AssignDataToPxM();
            rt.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            rt.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;

            return rt;
        }

        /// <summary>
        /// Holds -1 until CollectInformation matches a port name; a name that no case matches
        /// leaves -1 in place.
        /// </summary>
        MicronPort targetPort = (MicronPort)(-1);
        public void CollectInformation(IServiceProvider provider)
        {
            var conf = provider.GetService<IProgramConfigService>();
            var objs = new Operand[] { SourceOp, TargetOp };
            var config = objs.SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var c in config)
                conf.Set(c);
            
            switch (TargetOp.RegisterValue.ToLower().Trim())
            {
                case "pam":
                    targetPort = MicronPort.Pam;
                    break;

                case "pbm":
                    targetPort = MicronPort.Pbm;
                    break;

                case "pcm":
                    targetPort = MicronPort.Pcm;
                    break;
                
                case "pdm":
                    targetPort = MicronPort.Pdm;
                    break;
                   
                case "pem":
                    targetPort = MicronPort.Pem;
                    break;

                case "pfm":
                    targetPort = MicronPort.Pfm;
                    break;
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioinf = provider.GetService<INY6IoInfo>();
            // Reports an error naming the port when no pin in the IO info belongs to it.
            if (!ioinf.Pins.Any(o => o.Port == targetPort))
                ec.Add(TargetOp.Location, QCodeErrorId.AssignPxmToAnInvalidPort, targetPort);

            // A whole port takes a value from 0 to 15, so a numeral of 16 adds an error to ec.
            ParameterRules.Apply(
                ParameterRules.Range(
                ParameterRules.OfType(SymbolType.Numeral),
                0, 15),
                SourceOp)
                .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The enum name plus "io" forms the port operand, so Pcm gives "Pcmio", followed by
            // the numeral.
            return new NyasmCommand("M_QCI_DatToPxm", CodegenHelper.AsExpression(targetPort + "io"), CodegenHelper.AsExpression(SourceOp.NumberValue));
        }

        #endregion
    }
}
