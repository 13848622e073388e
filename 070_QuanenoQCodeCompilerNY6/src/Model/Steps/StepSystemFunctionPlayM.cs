/*
 * Plays a melody chosen by its label. collectInformation sets the PLAYM flag for each path the
 * step can run in: BG1, BG2, FG, or every path a subroutine is used in. It adds the matching
 * PLAYMS flag in S mode, or when a wait flag for that path is already set. validate looks the
 * label up case-insensitively in the converted melody database. codegen swaps in the database's
 * spelling and emits M_QCI_PlayMS or M_QCI_PlayM. codegenForSentence emits M_STC_PlayMid instead.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    //M_QCI_PlayM
    class StepSystemFunctionPlayM : StepSystemFunctionPlayMBase
    {
        /// <summary>
        /// Starts out empty. codegen may replace it with the database's casing, and
        /// codegenForSentence uses whatever value is stored at the time it runs.
        /// </summary>
        private string melodyName = "";

        /// <summary>
        /// Ctor
        /// </summary>
        public StepSystemFunctionPlayM(bool sMode)
            : base(sMode) { }

        public string MelodyName
        {
            get { return this.melodyName; }
            set { this.melodyName = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var procSvc = provider.GetService<IProgramConfigService>();
            var spropSvc = provider.GetService<IMelodyDatabaseService>();
            var infoSvc = provider.GetService<IConvertedResultService>();

            // Base collection runs before any path flags are set here.
            base.collectInformation(provider);

            if (this.IsBg1)
            {
                procSvc.Set(ConfigId.BG1_PLAYM);

                if (this.SMode)
                {
                    procSvc.Set(ConfigId.BG1_PLAYMS);
                }
                else
                {
                    // Outside S mode, PLAYMS is still set when a BG1 wait flag is set. IsAnySet
                    // sees only flags set before this call, so a wait flag set afterwards does not
                    // count.
                    if (procSvc.IsAnySet(ConfigId.BG1_WAITA_N) ||
                        procSvc.IsAnySet(ConfigId.BG1_WAITD_N) ||
                        procSvc.IsAnySet(ConfigId.BG1_WAITM_N) ||
                        procSvc.IsAnySet(ConfigId.BG1_WAITV_N))
                    {
                        procSvc.Set(ConfigId.BG1_PLAYMS);
                    }
                }
            }
            else if (this.IsBg2)
            {
                procSvc.Set(ConfigId.BG2_PLAYM);

                if (this.SMode)
                {
                    procSvc.Set(ConfigId.BG2_PLAYMS);
                }
                else
                {
                    if (procSvc.IsAnySet(ConfigId.BG2_WAITA_N) ||
                        procSvc.IsAnySet(ConfigId.BG2_WAITD_N) ||
                        procSvc.IsAnySet(ConfigId.BG2_WAITM_N) ||
                        procSvc.IsAnySet(ConfigId.BG2_WAITV_N))
                    {
                        procSvc.Set(ConfigId.BG2_PLAYMS);
                    }
                }
            }
            else if (FgPath is QCodeSubroutine)
            {
                var subr = FgPath as QCodeSubroutine;
                if (subr.UsedInBg1)
                {
                    procSvc.Set(ConfigId.BG1_PLAYM);

                    if (this.SMode)
                    {
                        procSvc.Set(ConfigId.BG1_PLAYMS);
                    }
                    else
                    {
                        if (procSvc.IsAnySet(ConfigId.BG1_WAITA_N) ||
                            procSvc.IsAnySet(ConfigId.BG1_WAITD_N) ||
                            procSvc.IsAnySet(ConfigId.BG1_WAITM_N) ||
                            procSvc.IsAnySet(ConfigId.BG1_WAITV_N))
                        {
                            procSvc.Set(ConfigId.BG1_PLAYMS);
                        }
                    }
                }

                if (subr.UsedInBg2)
                {
                    procSvc.Set(ConfigId.BG2_PLAYM);

                    if (this.SMode)
                    {
                        procSvc.Set(ConfigId.BG2_PLAYMS);
                    }
                    else
                    {
                        if (procSvc.IsAnySet(ConfigId.BG2_WAITA_N) ||
                            procSvc.IsAnySet(ConfigId.BG2_WAITD_N) ||
                            procSvc.IsAnySet(ConfigId.BG2_WAITM_N) ||
                            procSvc.IsAnySet(ConfigId.BG2_WAITV_N))
                        {
                            procSvc.Set(ConfigId.BG2_PLAYMS);
                        }
                    }
                }

                if (subr.UsedInFg)
                {
                    procSvc.Set(ConfigId.FG_PLAYM);

                    if (this.SMode)
                    {
                        procSvc.Set(ConfigId.FG_PLAYMS);
                    }
                    else
                    {
                        if (procSvc.IsAnySet(ConfigId.FG_WAITA_N) ||
                            procSvc.IsAnySet(ConfigId.FG_WAITD_N) ||
                            procSvc.IsAnySet(ConfigId.FG_WAITM_N) ||
                            procSvc.IsAnySet(ConfigId.FG_WAITV_N))
                        {
                            procSvc.Set(ConfigId.FG_PLAYMS);
                        }
                    }
                }
            }
            else //FG
            {
                procSvc.Set(ConfigId.FG_PLAYM);

                if (this.SMode)
                {
                    procSvc.Set(ConfigId.FG_PLAYMS);
                }
                else
                {
                    if (procSvc.IsAnySet(ConfigId.FG_WAITA_N) ||
                        procSvc.IsAnySet(ConfigId.FG_WAITD_N) ||
                        procSvc.IsAnySet(ConfigId.FG_WAITM_N) ||
                        procSvc.IsAnySet(ConfigId.FG_WAITV_N))
                    {
                        procSvc.Set(ConfigId.FG_PLAYMS);
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optSvc = provider.GetService<IOptionService>();
            var spropSvc = provider.GetService<IMelodyDatabaseService>();
            var infoSvc = provider.GetService<IConvertedResultService>();

            // The base validation already reports a missing database. This method adds only the
            // check that the label exists.
            base.validate(ec, provider);

            if (spropSvc.Exists())
            {
                var md3 = infoSvc[spropSvc.AsMd3()];
                if (md3 != null)
                {
                    // The match ignores case and takes the first hit, so "intro" matches an entry
                    // labelled "INTRO".
                    var found = md3.Entries.Select(o => o.Value).FirstOrDefault(o => string.Compare(o.Label, this.melodyName, true) == 0);

                    if (spropSvc.Exists() && found == null)
                    {
                        // The error shows the name as the user wrote it, not a database spelling.
                        ec.Add(this.Location, QCodeErrorId.NotExists, this.melodyName);
                    }
                }
            }
        }

        public override bool SupportsSentence
        {
            get
            {
                return true;
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var spropSvc = provider.GetService<IMelodyDatabaseService>();
            var infoSvc = provider.GetService<IConvertedResultService>();

            if (spropSvc.Exists())
            {
                var md3 = infoSvc[spropSvc.AsMd3()];
                // When the converted data is absent, p stays null and the name is left as written.
                var p = md3 == null ? null : md3
                    .Entries
                    .Select(o => o.Value)
                    .FirstOrDefault(o => string.Compare(o.Label, melodyName, true) == 0);

                if (p != null)
                {
                    // The database's casing is stored, so "intro" written against an entry "Intro"
                    // is rendered as "Intro".
                    this.melodyName = p.Label;
                }
            }

            //再生準備
            var pop = new NyasmCommand(
                this.SMode ? "M_QCI_PlayMS" : "M_QCI_PlayM",
                this.FBG,
                CodegenHelper.AsExpression(6),
                CodegenHelper.AsExpression(RenderFormat.FormatMelodyLabel(this.melodyName)),
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                CodegenHelper.AsExpression(0));
            // Parameters are FBG, the constant 6, the formatted label, three unused page/RAM pairs
            // and a trailing 0. Only the command name depends on SMode.
            return pop;
        }

        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            // The sentence form passes the label plus a flag that is 0 in S mode and 1 otherwise.
            // It uses melodyName as stored, so the database casing appears only if codegen ran
            // first.
            var nyasm = new NyasmCommand(
                "M_STC_PlayMid",
                CodegenHelper.AsExpression(RenderFormat.FormatMelodyLabel(this.melodyName)),
                this.SMode ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));
            return nyasm;
        }
    }
}
