/*
 * Builds the assembler routines that dispatch a register-selected voice play, emitting only the
 * variants the program configuration calls for. Collect reads the PlayV and PlayVS flags from
 * IProgramConfig, adds one collection per needed variant to the routines list, and puts a block
 * comment header in front once any of them holds code. The R2 variant sorts every voice file's
 * RegisterPlayIndex into a tree keyed by its four low nibbles. It then emits a jump tree that
 * narrows from the highest nibble down to one play entry per voice, and every path ends at a
 * shared return label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class RegisterPlayVCodeCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect appends to this list without clearing it, so a second call on the same instance
        /// adds every routine again.
        /// </summary>
        private List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return routines; }
        }

        public void Collect(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();
            // Any R1 PlayV or PlayVS flag on the fg, bg1 or bg2 channel selects the R1 variant.
            if (pc.hasFgPlayVR1 || pc.hasBg1PlayVR1 || pc.hasBg2PlayVR1 || pc.hasFgPlayVSR1 || pc.hasBg1PlayVSR1 || pc.hasBg2PlayVSR1)
            {
                routines.Add(renderRegisterPlayVR1(provider));
            }
            // R3 flags also select R2, so an R3 program gets both the R2 and R3 collections.
            if (pc.hasFgPlayVR2 || pc.hasBg1PlayVR2 || pc.hasBg2PlayVR2 ||
                pc.hasFgPlayVSR2 || pc.hasBg1PlayVSR2 || pc.hasBg2PlayVSR2 ||
                pc.hasFgPlayVR3 || pc.hasBg1PlayVR3 || pc.hasBg2PlayVR3 ||
                pc.hasFgPlayVSR3 || pc.hasBg1PlayVSR3 || pc.hasBg2PlayVSR3)
            {
                routines.Add(renderRegisterPlayVR2(provider));
            }
            if (pc.hasFgPlayVR3 || pc.hasBg1PlayVR3 || pc.hasBg2PlayVR3 ||
                pc.hasFgPlayVSR3 || pc.hasBg1PlayVSR3 || pc.hasBg2PlayVSR3
                )
            {
                routines.Add(renderRegisterPlayVR3(provider));
            }

            // Collections with no code stay in the list, but the header is inserted only when at
            // least one routine emitted code.
            if (routines.Sum(o => o.CodeCount) > 0)
            {
                routines.Insert(0, new NyasmCodeCollection()
                    .AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Register PlayV"))
                    .AddCode(NyasmEndBlockComment.Instance)
                );    
            }

        }

        private INyasmCodeCollection renderRegisterPlayVR1(IServiceProvider provider)
        {
            return new NyasmCodeCollection();
        }
        private INyasmCodeCollection renderRegisterPlayVR2(IServiceProvider provider)
        {
            var nasms = new NyasmCodeCollection();
            var vs = provider.GetService<IVoiceFileService>();
            // Levels are keyed by highest, second and third nibble, with a list of lowest nibbles
            // at the bottom; the sorted levels keep every emitted comparison list in ascending
            // order.
            var pvs = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();
            foreach (var iPlayvTable in vs.AllVoiceFile)
            {
                // Example: index 0x1234 (4660) splits into b3 = 1, b2 = 2, b1 = 3, b0 = 4, and the
                // loop files it as pvs[1][2][3] containing 4. Only the low 16 bits are used.
                var b3 = (((iPlayvTable).RegisterPlayIndex) >> 12) & 0x0F;
                var b2 = (((iPlayvTable).RegisterPlayIndex) >> 8) & 0x0F;
                var b1 = (((iPlayvTable).RegisterPlayIndex) >> 4) & 0x0F;
                var b0 = ((iPlayvTable).RegisterPlayIndex) & 0x0F;
                if (!pvs.ContainsKey(b3))
                {
                    pvs[b3] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();
                }
                if (!pvs[b3].ContainsKey(b2))
                {
                    pvs[b3][b2] = new SortedDictionary<int, List<int>>();
                }
                if (!pvs[b3][b2].ContainsKey(b1))
                {
                    pvs[b3][b2][b1] = new List<int>();
                }
                // A repeated lowest nibble is skipped, so each index gets one comparison.
                if (!pvs[b3][b2][b1].Contains(b0))
                {
                    pvs[b3][b2][b1].Add(b0);
                }
            }

            //start of PlayVSR2
            nasms.AddCode(new NyasmLabel("@@CHECK_PLAYVS_R_RET"));
            // Every branch of the tree jumps to this shared return block, whether or not an entry
            // matched; the block runs two return macros and then jumps to @@main.
            nasms.AddCode(new NyasmCommand("LOAD_TEMP_TO_SAMPLE_RATE"));
            nasms.AddCode(new NyasmCommand("CHECK_REGISTER_PLAYVS_RET"));
            nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@main")));
            nasms.AddCode(NyasmLineSeparator.Instance);
            //table entries
            foreach (var iPlayvTable in vs.AllVoiceFile)
            {
                // The label uses the decimal index, for example @@PLAYV_R2_PLAYV4660 for 0x1234,
                // which matches the sum rebuilt in the lowest-level compares.
                nasms.AddCode(new NyasmLabel(string.Format("@@PLAYV_R2_PLAYV{0}", iPlayvTable.RegisterPlayIndex)));
                // The QIO table is loaded before PLAY_VOICE only for voice files that support it.
                if (iPlayvTable.SupportQIO)
                {
                    nasms.AddCode(new NyasmCommand("Load_QIO_Table", CodegenHelper.AsExpression(RenderFormat.FormatVoiceQioLabel(iPlayvTable.Label))));
                }
                // After playing, each entry passes its converted sample rate to
                // LOAD_SAMPLE_RATE_TO_TEMP and jumps to the shared return label.
                nasms.AddCode(new NyasmCommand("PLAY_VOICE", CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(iPlayvTable.Label))))
                    .AddCode(new NyasmCommand("LOAD_SAMPLE_RATE_TO_TEMP", CodegenHelper.AsExpression(Utility.convertSampleRate(iPlayvTable.SampleRate))))
                    .AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@CHECK_PLAYVS_R_RET")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            //lowest nibble compare
            foreach (var v3 in pvs)
            {
                foreach (var v2 in v3.Value)
                {
                    foreach (var v1 in v2.Value)
                    {
                        // Each (b3, b2, b1) group gets one block, labelled with decimal nibbles
                        // such as @@PLAYV_R2_1_2_3. The block reads _TEMP1 and compares it with
                        // each stored lowest nibble.
                        nasms.AddCode(new NyasmLabel(string.Format("@@PLAYV_R2_{0}_{1}_{2}", v3.Key, v2.Key, v1.Key)));
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP1_PAGE)));
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP1)));
                        foreach (var v0 in v1.Value)
                        {
                            // The target rebuilds the full index: (1 << 12) + (2 << 8) + (3 << 4)
                            // + 4 = 4660, giving @@PLAYV_R2_PLAYV4660.
                            nasms.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(v0), CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_PLAYV{0}", (v3.Key << 12) + (v2.Key << 8) + (v1.Key << 4) + v0))));
                        }
                        // This is reached when no lowest nibble matched, so an unknown index ends
                        // at the return label without playing.
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@CHECK_PLAYVS_R_RET")));
                        nasms.AddCode(NyasmLineSeparator.Instance);
                    }
                }
            }
            //second nibble compare
            foreach (var v3 in pvs)
            {
                foreach (var v2 in v3.Value)
                {
                    // c counts the third-nibble groups under this second nibble and equals
                    // v2.Value.Count.
                    var c = 0;
                    foreach (var v1 in v2.Value)
                    {
                        ++c;
                    }
                    nasms.AddCode(new NyasmLabel(string.Format("@@PLAYV_R2_{0}_{1}", v3.Key, v2.Key)));
                    // With a single child there is nothing to choose, so the block jumps straight
                    // to it without reading _TEMP2, and the nibble at this level is not compared.
                    if (c > 1)
                    {
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP2_PAGE)));
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP2)));
                        foreach (var v1 in v2.Value)
                        {
                            nasms.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(v1.Key), CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_{0}_{1}_{2}", v3.Key, v2.Key, v1.Key))));
                        }
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@CHECK_PLAYVS_R_RET")));
                    }
                    else
                    {
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_{0}_{1}_{2}", v3.Key, v2.Key, v2.Value.First().Key))));
                    }
                    nasms.AddCode(NyasmLineSeparator.Instance);
                }

            }

            //third nibble compare
            foreach (var v3 in pvs)
            {
                // Like the second level, but this counts the second-nibble groups under one
                // highest nibble, which are compared against _TEMP6 when there is more than one.
                var c = 0;
                foreach (var v2 in v3.Value)
                {
                    ++c;
                }
                nasms.AddCode(new NyasmLabel(string.Format("@@PLAYV_R2_{0}", v3.Key)));
                if (c > 1)
                {
                    nasms.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP6_PAGE)));
                    nasms.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP6)));
                    foreach (var v2 in v3.Value)
                    {
                        nasms.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(v2.Key), CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_{0}_{1}", v3.Key, v2.Key))));
                    }
                    nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@CHECK_PLAYVS_R_RET")));
                }
                else
                {
                    nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_{0}_{1}", v3.Key, v3.Value.First().Key))));
                }
                nasms.AddCode(NyasmLineSeparator.Instance);
            }

            //highest nibble compare
            nasms.AddCode(new NyasmLabel("@@PLAYV_R_TABLE"));
            var count = pvs.Count();
            // The entry label @@PLAYV_R_TABLE compares _TEMP7 only when the voices span several
            // highest-nibble values.
            if (count > 1)
            {
                nasms.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP7_PAGE)));
                nasms.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP7)));
                foreach (var v3 in pvs)
                {
                    nasms.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(v3.Key), CodegenHelper.AsExpression(string.Format("@@PLAYV_R2_{0}", v3.Key))));
                }
                nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@CHECK_PLAYVS_R_RET")));
            }
            else
            {
                // With one highest nibble the table jumps straight to its block; with no voice
                // files it jumps directly to the return label.
                nasms.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression(count == 1 ? string.Format("@@PLAYV_R2_{0}", pvs.First().Key) : "@@CHECK_PLAYVS_R_RET")));
            }

            nasms.AddCode(NyasmLineSeparator.Instance);
            //end of PlayVSR2
            return nasms;
        }
        private INyasmCodeCollection renderRegisterPlayVR3(IServiceProvider provider)
        {
            return new NyasmCodeCollection();
        }
    }
}
