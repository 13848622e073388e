/*
 * Compiles an assignment of a plain variable into one of the port registers pam through pfm into
 * one M_QCI_VarToPxm macro call. A shared instance answers Supports, and CreateInstance builds a
 * new step that holds the two operands. That step then runs CollectInformation, which records
 * temp-register config ids and sets targetPort. Validate and Codegen both read targetPort, so they
 * must run after CollectInformation; before it, targetPort is still ALL.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignRegToPxM : IOperandCommand {
        /// <summary>
        /// Stays ALL until CollectInformation maps the target register name to a port. Each matched
        /// expression gets its own instance, so this value belongs to one step.
        /// </summary>
        private MicronPort targetPort = MicronPort.ALL;
        /// <summary>
        /// Anchored and case-insensitive, so PAM and pcm match but pgm or xpam do not.
        /// </summary>
        private static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        public bool Supports(IExpression expr) {
            if (!(expr is AssignExpression)) return false;

            IExpression left = ((expr as AssignExpression).Lhs);
            IExpression right = ((expr as AssignExpression).Rhs);

            if (!(left is SingleVariableExpression)) return false;
            if (!(right is SingleVariableExpression)) return false;
            if ((right as SingleVariableExpression).Op.Type != SymbolType.VAR) return false;

            Operand op = (left as SingleVariableExpression).Op;

            if (op.Type != SymbolType.REG) return false;

            return pxm.IsMatch(op.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression ex) {
            // Assumes Supports accepted ex. With any other shape, the as casts yield null and the
            // property access throws.
            return new AssignRegToPxM {
                TargetOp = (((ex as AssignExpression).Lhs) as SingleVariableExpression).Op,
                SourceOp = (((ex as AssignExpression).Rhs) as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var cs = provider.GetService<IProgramConfigService>();

            // Each operand may give zero or more config ids from TempRegisterHelper, and every one
            // of them is set in the program config.
            foreach (var cfgId in (new Operand[] { SourceOp, TargetOp }).SelectMany(o => TempRegisterHelper.GetConfigId(o))) {
                cs.Set(cfgId);
            }

            // The name is lower-cased because Supports matched it case-insensitively. For example,
            // PCM becomes pcm and selects MicronPort.C.
            switch (TargetOp.RegisterValue.ToLower().Trim())
            {
                case "pam":
                    targetPort = MicronPort.A;
                    break;
                case "pbm":
                    targetPort = MicronPort.B;
                    break;
                case "pcm":
                    targetPort = MicronPort.C;
                    break;
                case "pdm":
                    targetPort = MicronPort.D;
                    break;
                case "pem":
                    targetPort = MicronPort.E;
                    break;
                case "pfm":
                    targetPort = MicronPort.F;
                    break;
                default:
                    break;
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Adds an error when no pin in the chip's pin table is on targetPort, for example when
            // the body has no port F but pfm is written.
            if (!provider.GetService<INY6IoInfo>().Pins.Any(o=> o.Port == targetPort))
            {
                ec.Add(this.TargetOp.Location, QCodeErrorId.CANT_ASSIGN_REG_TO_NONEXIST_PIN, targetPort);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider) {
            var regService = provider.GetService<IRegisterService>();
            var optService = provider.GetService<IOptionService>();

            Register r = regService.GetRegisterByName(SourceOp.RegisterValue);

            // The arguments are targetPort's string form followed by IO, then the page of the
            // source variable's register, then the source variable's name.
            return new NyasmCommand("M_QCI_VarToPxm",
                new[]{
                CodegenHelper.AsExpression(targetPort.ToString() +"IO"),
                CodegenHelper.AsExpression(r.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            });


        }
    }
}
