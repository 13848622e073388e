/*
 * Models a step that pulls in a named assembly block held by the asm service. validate reports
 * AsmFunctionNotFound when the service has no block under the step's Name. calcRefCount bumps that
 * block's reference count. codegen either copies the block's lines inline or emits one command
 * that refers to it. calcRefCount and codegen call Get without an Exists check, so they depend on
 * the name being known to the service.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// The step inserts a block of assembly code.
    /// </summary>
    internal class StepAsm : Step, INY4plusStep
    {
        /// <summary>
        /// dedault constructor
        /// </summary>
        public StepAsm()
            : base()
        {
            Type = StepType.ASM;
        }

        /// <summary>
        /// The getter returns true with no condition, so this step is always offered for the
        /// NY4plus target.
        /// </summary>
        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Nothing to gather for this step in the information pass.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var asmService = provider.GetService<IAsmService>();
            if (!asmService.Exists(this.Name))
            {
                ec.Add(
                    this.Location,
                    QCodeErrorId.AsmFunctionNotFound,
                    this.Name);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            asmService.Get(Name).AddRefCount();
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            
            // Inside a QCode path named interrupt the block is copied inline rather than
            // referenced. The name is compared case-insensitively, so INTERRUPT or Interrupt also
            // match.
            if (ParentPath is QCodePath && String.Compare("interrupt", ParentPath.Name, true)==0)
            {
                var qasm = asmService.Get(Name);
                var nyasm = new NyasmCodeCollection();
                // Each source line yields a location record followed by its raw original text, so
                // every emitted line keeps a link back to where it was written.
                foreach (var line in qasm.Lines)
                {
                    nyasm.AddCode(new NyasmRecordLocation(line.Location))
                         .AddCode(new NyasmRawLine(line.OriginalText));
                         
                }
                return nyasm;
            }
            else
            {
                var qasm = asmService.Get(Name);
                // Outside the interrupt path the step becomes a single command whose name is the
                // asm prefix followed by the block name.
                return new NyasmCommand(RenderFormat.ASM_PREFIX + Name);
            }                
        }
    }
}
