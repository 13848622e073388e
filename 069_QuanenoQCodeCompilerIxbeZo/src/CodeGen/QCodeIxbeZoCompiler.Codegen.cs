/*
 * Writes the final assembler source for a compiled program and then the accompanying Cb file. The
 * constructor wraps the output writer in a line-recording bridge and has every collector from
 * CodegenCollectors gather its content up front, so Render only formats what was already
 * collected. renderMain emits fixed directives and includes, then one section per provider
 * interface in a set order, then the extra codegen routines, embedded files and a closing end
 * directive. Render splits progress so that the assembler source covers 0 to 95 and the Cb file
 * covers 95 to 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    /// <summary>
    /// 出力、ROM書き込み用データ生成
    /// </summary>
    internal class Renderer
    {
        private System.IO.TextWriter output;
        private QCodeProgram prog;
        private IRenderBridge brg;
        private System.IServiceProvider provider;
        private IEnumerable<INyasmContentProvider> collectors;

        public Renderer(IQCodeProgram program, IServiceProvider provider, System.IO.TextWriter output)
        {
            this.prog = program as QCodeProgram;
            this.output = output;
            this.provider = provider;

            // 出力行と対応行の対比、記録するラッパーでDefault出力をラップ
            var recorder = provider.GetService<ICodegenLineNumberMapping>();
            // All later text must go through brg rather than output directly, or it bypasses the
            // line number recorder.
            this.brg = new LineRecordingRenderBridge(new DefaultRenderBridge(output), recorder);
            // 生成側で用いる要素を集める
            collectors = new CodegenCollectors().GetCollectors();
            //  集めた要素を情報として記録
            foreach (var collector in collectors)
            {
                // Collection happens once, here in the constructor. Sections later filter
                // collectors by interface, so a collector that implements several provider
                // interfaces contributes to each matching section.
                collector.Collect(provider);
            }
        }

        /// <summary>
        /// データを出力します
        /// </summary>
        /// <param name="handler"></param>
        public void Render(IProgressHandler handler)
        {
            // renderCb runs even when renderMain has caught an exception and returned, because
            // renderMain reports failure only through prog.Messages.
            renderMain(new RangeProgressHandler(handler, 0, 95));
            renderCb(new RangeProgressHandler(handler, 95, 100));
        }

        private void renderMain(IProgressHandler progress)
        {
            var msg = provider.GetService<IMessageProvider>();
            int progValue = 0;
            try
            {
                var formatter = new NyasmFormatterProvider();
                var optionService = provider.GetService<IOptionService>();
                // The p value of the list directive is the description text of the body id
                // selected in the options.
                brg.OutputDirective(string.Format("list p={0},c=off,m=y", Quaneno.Util.EnumEx.GetDescription(optionService.Body.Id)));
                brg.OutputBlankLine();

                brg.OutputDirective("#include \"Header\\IxbeZo.h\"");
                brg.OutputDirective(string.Format("#include \"UserRam.h\""));
                brg.OutputBlankLine();
            
                // 定義ファイル出力
                {
                    // 定義ファイル類を検出し、取り出し
                    var fileDefinitions = collectors.OfType<INyasmDefinitionProvider>().SelectMany(o => o.Definitions);

                    foreach (var elem in fileDefinitions)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                    brg.OutputBlankLine();
                }
            
                // ヘッダ出力
                {
                    // ヘッダファイル類を検出し、取り出し
                    var fileHeaders = collectors.OfType<INyasmExtraHeaderProvider>().SelectMany(o => o.IncludeFiles);
                    // ヘッダファイル出力
                    foreach (var elem in fileHeaders)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                    // The module include is written after the extra headers, so their contents
                    // come first in the output.
                    brg.OutputDirective("#include \"IxbeZo_QC_Module.asm\"");
                    brg.OutputBlankLine();
                }

                // マクロ出力

                {
                    // マクロファイル類を検出し、取り出し
                    var macros = collectors.OfType<INyasmMacroProvider>().SelectMany(o => o.Macros);
                    // マクロ出力
                    foreach (var elem in macros)
                    {
                        // Macros are written before routines, so blocks turned into macros by
                        // AsmAsMacroCodeCollector appear ahead of the routines from
                        // ExtraAsmCodeCollector.
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                }

                // 動作ルーチン出力
                {
                    // 動作ルーチンファイル類を検出し、取り出し
                    var routines = collectors.OfType<INyasmRoutineProvider>().SelectMany(o => o.Routines);
                    // 動作ルーチン出力
                    foreach (var elem in routines)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                }

                // テーブル出力

                {
                    // テーブルファイル類を検出し、取り出し
                    var tables = collectors.OfType<INyasmTableProvider>().SelectMany(o => o.Tables);
                    // テーブル出力
                    foreach (var elem in tables)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                }

                // コード出力
                {
                    // This section's code comes from the IExtraCodegenRoutineCollector service
                    // rather than from the collectors list.
                    var routineService = provider.GetService<IExtraCodegenRoutineCollector>();
                    foreach (var elem in routineService.Codes)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                }
                brg.OutputBlankLine();

                // ファイル出力
                {
                    // 埋め込みファイル類を検出し、取り出し
                    var files = collectors.OfType<INyasmFileProvider>().SelectMany(o => o.Files);
                    // 埋め込みファイルメソッド出力
                    foreach (var elem in files)
                    {
                        foreach (var line in formatter.Format(elem))
                        {
                            brg.Output(line);
                        }
                    }
                }
                // The end directive is written only after every section succeeds. An exception in
                // any section skips it along with all later sections.
                brg.OutputDirective("end");
                // This is reached only when every section was written; the catch path returns
                // before any progress is reported.
                progValue = 100;
            }
            catch (Exception e)
            {
                Logger.Logger.Error(e.StackTrace);
                // The failure is recorded as an internal compiler error with no source location,
                // using the stack trace as its text.
                prog.Messages.Add(Location.NO_LOCATION, QCodeErrorId.INTERNALCOMPILER_ERROR, e.StackTrace);
                // Progress reads 100 with the succeeded message on success; a failure reports no
                // progress.
                return;
            }

            if (progress != null)
            {
                progress.ProgressChange(progValue, msg.GetMessage(QCodeLogId.RENDER_SUCCEEDED));
            }
        }

        private void renderCb(IProgressHandler progress)
        {
            // The Cb content comes from the program profile, while the writer and options are
            // looked up from the same provider used for the assembler source.
            var cbResult = prog.Profile.GenerateOption(provider);
            var cbwriter = provider.GetService<ICbFileWriter>();
            var option = provider.GetService<IOptionService>();
            var info = new CbFileAdditionalInfo();
            // Package test fields are filled only in package test mode, and otherwise info keeps
            // its defaults. The pin values are read from Info, not from the option service.
            if (option.PackageTestMode)
            {
                info.PackageTestEnable = option.PackageTestMode;
                info.PackageTestInput = Info.PackageTestInputPin;
                info.PackageTestOutput = Info.PackageTestOutputPin;
            }
            // The body id here is read from the program, while renderMain's list directive reads
            // it from the option service.
            cbwriter.Write(prog.Body.Id, cbResult, info, provider);
        }
    }
}
