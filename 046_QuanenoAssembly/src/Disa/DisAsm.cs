/*
 * Drives a full disassembly of one input file into text. DisAssemble loads the sections, resolves
 * the chip body and mask ROM, then fixes the chip-wide settings before any section is walked: text
 * converter, short-jump width, instruction set, analyzer and byte or word output. DisaSection
 * walks each section's bytes, decoding instructions where the section marks code and data items
 * elsewhere. The shared DisaConfig carries the jump width and addressing mode into each InstData
 * that the output renders.
 */
using System.IO;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Disa.Factorys;
using Quaneno.Assembly.Disa.Outputs;
using Quaneno.Core;
using Quaneno.Assembly.Disa.Insts;

namespace Quaneno.Assembly.Disa
{
    public class DisAsm
    {
        public static void DisAssemble(string filename, TextWriter writer, DisaConfig config = null)
        {
            config = config ?? new DisaConfig();

            var inputSections = Factorys.InputFileFactory.LoadFile(filename, config);
            // A file that yields no sections produces no output at all, not even definitions.
            if (inputSections.Length == 0) return;
            MaskRomId icBody = config.Body;
            // -1 is the DisaConfig default and means no body was forced; the first section's body
            // is then used for every section.
            if (icBody == (MaskRomId)(-1)) icBody = inputSections[0].GetIcBody();
            IMaskRom mask = MaskRomManager.GetBody(icBody);

            var textConverter = (IInstTextConverter)new InstTextConverter();
            if (config.ShowRegisterName)
            {
                // Register names are only substituted for NY8A and NY8B; other families keep the
                // plain converter even when ShowRegisterName is set.
                if (mask.Family == ChipFamily.MICRONNY8A || mask.Family == ChipFamily.MICRONNY8B)
                {
                    //NY8A/NY8Bの場合はレジスタ名を表示するコンバーターを設定
                    textConverter = new NY8InstTextConverter(icBody);
                }
            }
            // Must be set before sections are walked, because InstData reads it when it builds
            // jump-target comments.
            config.ShortJumpBit = ConstDefine.GetShortJumpBit(mask);


            InstSet instset = new InstSet();
            instset.Load(icBody, inputSections[0].GetSectionType());

            IAnalyzer analyzer = AnalyzerFactory.Get(icBody);

            using (var sw = new StringWriter())
            {
                IDisaOutput output;
                // The first section alone decides word or byte mode, and word mode also makes
                // InstData treat addresses as word addresses.
                if (inputSections[0].IsWordMode())
                {
                    output = new WordModeOutput(config, sw, textConverter);
                    config.IsWordAddressing = true;
                }
                else
                {
                    output = new ByteModeOutput(config, sw, textConverter);
                }

                foreach (IInputSection section in inputSections)
                {
                    DisaSection(section, output, instset, analyzer, config);
                }
                if (config.FormatAsAsm)
                {
                    // The body is buffered in sw so that definitions the converter gathers while
                    // lines are rendered can be written ahead of it.
                    writer.Write(textConverter.GetUsedDefinition());
                }
                writer.Write(sw.GetStringBuilder().ToString());
            }
        }

        private static void DisaSection(
            IInputSection input,
            IDisaOutput output,
            InstSet instSet,
            IAnalyzer analyzer,
            DisaConfig config)
        {
            int ptr = 0;
            byte[] data = input.GetCodeData();
            var symtab = input.GetSymbolTable();
            // True means the next emitted line opens a new contiguous run, which gets an org when
            // FormatAsAsm is set; it starts true so the first run gets one.
            var headerOutputed = true;
            while (ptr < data.Length)
            {
                // Labels are printed for every offset reached, even where the bytes at that offset
                // are then skipped.
                if (symtab.TryGetLabel(ptr, out var names))
                {
                    foreach (string name in names)
                    {
                        output.OutLabel(ptr, name);
                    }
                }

                IInst inst;
                if (input.AddrIsInst(ptr))
                {
                    inst = instSet.GetInst(data, ptr);
                }
                else
                {
                    inst = instSet.GetDataInst();
                }
                // Bytes outside code and user data are skipped unless AllowData is set; skipping
                // sets the flag again so the next emitted run gets a fresh org.
                if (config.AllowData || input.AddrIsInst(ptr) || input.AddrIsUserData(ptr))
                {
                    if (headerOutputed)
                    {
                        if (config.FormatAsAsm)
                        {
                            output.AddOrg(ptr);
                        }
                        headerOutputed = false;
                    }
                    output.OutInst(new InstData(inst, data, ptr, symtab));
                    // The analyzer sees every emitted instruction and may hand back a pseudo line,
                    // which is printed right after it.
                    if (analyzer.AddInst(inst, data, ptr, out var pseudo))
                    {
                        output.OutInst(pseudo);
                    }
                }
                else
                {
                    headerOutputed = true;
                }
                // The cursor advances by the decoded item's length for skipped bytes too, so
                // skipping and emitting walk the data in the same steps.
                ptr += inst.GetLength();
            }
        }
    }
}
