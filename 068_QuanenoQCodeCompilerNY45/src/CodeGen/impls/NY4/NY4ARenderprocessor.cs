/*
 * Renders the NY4A program header: NY4A defines, a reset block at address 0 that sets up port A,
 * the base config block, and the NY4B library includes at 0x800. Port A's initial value comes from
 * a PA_Initial symbol when the assembly source defines one. Otherwise it uses the value that
 * NY4OldIoDefinitionCollector computes from the service provider. Voice file rendering is turned
 * off by an empty override.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Model;
using System.IO;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls.NY4
{
    internal class NY4ARenderProcessor : NY4RenderProcessor
    {
        /// <summary>
        /// Service provider taken from the build context, needed by the IO definition collector in
        /// RenderBody.
        /// </summary>
        private IServiceProvider provider;
        
        public NY4ARenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg, BuildEnvironmentOld context)
            : base(prog, output, brg, context)
        {
            this.provider = context.ServiceProvider;
        }

        protected override void renderSpecialDefinition()
        {
            this.brg.OutputDirective("#define NY4A");
            // The OSC alias is added only when the program's OscMode option equals Rc.
            if (Quaneno.Core.OscMode.Rc.Equals(this.prog.Option.GetValue(OptionId.OscMode)))
            {
                this.brg.OutputAlias("OSC", "b'1000'", "OSC pin assign to");
            }
        }

        public override void RenderBody()
        {
            this.brg.OutputBlockComment("CONFIG BLOCK");
            this.brg.OutputDirective("org 0x00000");
            this.brg.OutputBlankLine();

            int value = 0;
            int value_x = 0;

            // Sets one bit per port A pin whose mode is an output-type mode. For example, output
            // pins on feet 0 and 3 give 0b1001 = 9.
            foreach (Pin pin in this.prog.IOPinMapping.Pins)
            {
                if (pin.Mode == PinMode.OutputHead || pin.Mode == PinMode.OutputBody
                || pin.Mode == PinMode.NMos || pin.Mode == PinMode.BlueColor)
                {
                    if (pin.Port == Quaneno.Core.MicronPort.A)
                    {
                        value |= 1 << pin.Feet;
                    }
                    else if (pin.Port == Quaneno.Core.MicronPort.B)
                    {
                        value_x |= 1 << pin.Feet;
                    }
                }
            }

            var paValue = 0;


            var pa = new NY4OldIoDefinitionCollector();
            pa.Collect(provider);
            paValue = pa.PAInitial;

            // The page select for PA_PAGE comes first, ahead of the writes to the port A
            // registers.
            brg.OutputCommand(AsmCommandNY45.MPG, "PA_PAGE");
            this.brg.OutputDirective("ifdef PA_Initial");
            this.brg.OutputCommand(AsmCommandNY45.MVLA, "PA_Initial");
            this.brg.OutputDirective("else");
            // This fallback is used only when the assembler finds no PA_Initial symbol.
            this.brg.OutputCommand(AsmCommandNY45.MVLA, paValue);
            this.brg.OutputDirective("endif");
            this.brg.OutputCommand(AsmCommandNY45.MVAM, Quaneno.Core.MicronPort.A);
            this.brg.OutputCommand(AsmCommandNY45.MVAM, "PA_STATE");

            this.brg.OutputBlankLine();
            // The output-pin mask is written to both PAIO and PAM.
            this.brg.OutputCommand(AsmCommandNY45.MVLA, value);
            this.brg.OutputCommand(AsmCommandNY45.MVAM, "PAIO");
            this.brg.OutputCommand(AsmCommandNY45.MVAM, "PAM");
            // The jump to @@START skips the config block that follows at these low addresses.
            this.brg.OutputCommand(AsmCommandNY45.JMP, "@@START");
            this.brg.OutputBlankLine();

            this.renderConfigBlock();
            this.brg.OutputBlankLine();

            this.brg.OutputDirective("org 0x00800");

            this.brg.IncludeFile("_NY4B_RAM.h");
            this.brg.IncludeFile("_NY4B_COMMAND.m");
            this.brg.IncludeFile("_NY4B_FUNCTION.m");
            this.brg.IncludeFile("_NY4B.asm");
            this.brg.OutputBlankLine();
        }

        /// <summary>
        /// Empty on purpose: no voice file section is emitted for this chip.
        /// </summary>
        protected override void renderVoiceFiles()
        {
        }
    }
}
