/*
 * Compiles a melody-play step that names its melody by label. collectInformation records which of
 * the BG1, BG2 or FG PlayM flags the program needs. validate checks the label against the melody
 * database entries. codegen emits a seven-operand M_QCI_PlayM or M_QCI_PlayMS command that carries
 * the label. Labels are matched without regard to case in both validate and codegen, and codegen
 * rewrites melodyName to the database spelling before emitting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPlayM : StepSystemFunctionPlayMBase
    {
        /// <summary>
        /// Starts as an empty string, so validate and codegen compare and format a string rather
        /// than null when no label was assigned.
        /// </summary>
        private string melodyName = "";

        public StepSystemFunctionPlayM(bool sMode)
            : base(sMode)
        {
        }

        public string MelodyName
        {
            get
            {
                return melodyName;
            }
            set
            {
                melodyName = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            var melodyDatabase = provider.GetService<IMelodyDatabaseService>();
            var result = provider.GetService<IConvertedResultService>();
            base.collectInformation(provider);
            // The else-if chain sets at most one flag. If IsBg1 holds, the BG2 and FG checks are
            // skipped even when they would also be true.
            if (IsBg1)
            {
                programConfig.Set(ConfigId.BG1_PLAYM);
            }
            else if (IsBg2)
            {
                programConfig.Set(ConfigId.BG2_PLAYM);
            }
            else if (IsFg)
            {
                programConfig.Set(ConfigId.FG_PLAYM);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();
            var option = provider.GetService<IOptionService>();
            var melodyDatabase = provider.GetService<IMelodyDatabaseService>();
            var result = provider.GetService<IConvertedResultService>();
            base.validate(provider);
            // The entries are searched only when a database is included. The error for a missing
            // database comes from the base validate.
            if (melodyDatabase.Included())
            {
                var info = result.GetMdbInfo();
                if (info != null)
                {
                    // The comparison passes ignoreCase true, so a step written as intro finds an
                    // entry labelled INTRO. A label with no match reports E544 with the name as
                    // the step wrote it.
                    var isMelodyExisted = info.Entries.Select(o => o.Value)
                        .FirstOrDefault(o => string.Compare(o.Label, melodyName, true) == 0) != null;
                    if(melodyDatabase.Included() && isMelodyExisted == false)
                    {
                        error.Add(Location, QCodeErrorId.E544_MdbFileEntryNotFound, melodyName);
                    }
                }
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var melodyDatabase = provider.GetService<IMelodyDatabaseService>();
            var result = provider.GetService<IConvertedResultService>();
            List<INyasmExpression> operlist;
            if (melodyDatabase.Included())
            {
                // This is the same case-insensitive lookup as in validate. On a match the field is
                // overwritten with the entry's own label, so intro is emitted as INTRO. Without a
                // match the name is emitted as written.
                var entry = result.GetMdbInfo().Entries.Select(o => o.Value)
                    .FirstOrDefault(o => string.Compare(o.Label, melodyName, true) == 0);
                if (entry != null)
                {
                    melodyName = entry.Label;
                }
            }

            // The operands are, in order, FBG, the constant 1, the formatted melody label, three
            // unused RAM slots and a final 0, seven in all. PlayMR fills the same command with 0
            // in the second slot and registers in place of the label.
            operlist = new List<INyasmExpression>();
            operlist.Add(FBG);
            operlist.Add(1.AsExpression());
            operlist.Add(RenderFormat.FormatMelodyLabel(melodyName).AsExpression());
            operlist.Add(FirmwareApi.RamNoUsed);
            operlist.Add(FirmwareApi.RamNoUsed);
            operlist.Add(FirmwareApi.RamNoUsed);
            operlist.Add(0.AsExpression());
            // SMode is fixed by the constructor and picks the S variant of the macro. The operand
            // list is the same for both variants.
            if (SMode)
            {
                return new NyasmCommand("M_QCI_PlayMS", operlist);
            }
            else
            {
                return new NyasmCommand("M_QCI_PlayM", operlist);
            }
        }
    }
}
