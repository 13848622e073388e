/*
 * Emits NYASM routines for IR or serial receive, from the receive paths and options that Collect
 * pulls from the service provider. Each receive path becomes a routine labelled @@RX_CODE{Id}. A
 * single dispatcher routine starts at @@IR_RX_OK and splits each path Id into 4-bit nibbles. It
 * then emits tables of XCAJE entries, one level per nibble, that lead to the matching @@RX_CODE
 * label, with @@main as the fall-through at every level. Collect must run before Routines is read,
 * because Routines exposes only what Collect has added to the list.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Collects the IR receive code as a list of routines for the NYASM output; Collect fills the
    /// list and Routines exposes it.
    /// </summary>
    internal class IrPathCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect and never cleared, so each call appends to the routines already
        /// held.
        /// </summary>
        private readonly List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
        public IEnumerable<INyasmCodeCollection> Routines { get { return routines; } }

        /// <summary>
        /// Decides from options whether any IR receive code is needed. It then emits one routine
        /// per receive path, followed by either a stub or a size-specific dispatcher, and puts a
        /// header comment first.
        /// </summary>
        public void Collect(System.IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // IRIgnore is the default when the IR option is unset, so by default nothing is
            // emitted unless serial receive applies.
            var ir = IR.IRIgnore;
            if (optionService.IsOptionSet(OptionId.IR))
                ir = (IR) optionService.GetValue(OptionId.IR);

            // With IR ignored or remote, code is still produced when IrSerial is set and the
            // serial control mode is ReceiveMaster; otherwise Collect returns with no routines
            // added.
            if (ir == IR.IRIgnore || ir == IR.IRRemote)
            {
                if (!optionService.IsOptionSet(OptionId.IrSerial) ||
                    !SerialControlMode.ReceiveMaster.Equals(optionService.SerialControlMode))
                    return;
            }
            var irReceivePathService = provider.GetService<IIrReceivePathService>();
            var receivePaths = irReceivePathService.Paths;
            var programConfig = provider.GetService<IProgramConfig>();
            var pathService = provider.GetService<IPathService>();

            // Every receive path gets its own routine, including one with Id -1; the dispatchers
            // skip Id -1, so no XCAJE entry targets that routine.
            foreach (var receivePath in receivePaths)
            {
                var pathCollection = collectSinglePath(receivePath, provider);
                routines.Add(pathCollection);
            }

            // IrBitSize is read without an IsOptionSet check, and the value is cast straight to
            // IrBit.
            var irSize = (IrBit) optionService.GetValue(OptionId.IrBitSize);

            // The foreground IR receive path, when present, supplies the steps placed right after
            // the @@IR_RX_OK label in the dispatcher.
            QCodePath irRxPath = null;
            if (pathService.ContainsFgPath(PathType.IrReceive.QcText()))
                irRxPath = pathService.GetFgPath(PathType.IrReceive.QcText());

            // Serial ReceiveMaster forces the 16-bit dispatcher whatever IrBitSize says. It also
            // swaps in the foreground serial receive path when one exists.
            if (SerialControlMode.ReceiveMaster.Equals(optionService.SerialControlMode))
            {
                irSize = IrBit.IrBit16;
                if (pathService.ContainsFgPath(PathType.SerialReceive.QcText()))
                    irRxPath = pathService.GetFgPath(PathType.SerialReceive.QcText());
            }

            // True only in ReceiveMaster mode with a foreground serial receive path, so serial
            // reception alone can keep the full dispatcher below.
            var receiveSerial = SerialControlMode.ReceiveMaster.Equals(optionService.SerialControlMode) &&
                   pathService.ContainsFgPath(PathType.SerialReceive.QcText());

            // With no IR RX configured, no IR receive foreground path and no serial receive, only
            // a stub is needed: @@IR_RX_OK jumps straight to @@main, so the label still exists for
            // any code that targets it.
            if (!programConfig.hasIrRx && !pathService.ContainsFgPath(PathType.IrReceive.QcText()) && !receiveSerial)
            {
                routines.Add(new NyasmCodeCollection()
                    .AddCode(new NyasmLabel("@@IR_RX_OK"))
                    .AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                    .AddCode(NyasmLineSeparator.Instance));
            }
            else
            {
                // IrBit values other than these four add no dispatcher, and @@IR_RX_OK is then not
                // emitted.
                switch (irSize)
                {
                    case IrBit.IrBit4:
                        routines.Add(collectDispatcher4bit(receivePaths, irRxPath, provider));
                        break;

                    case IrBit.IrBit8:
                        routines.Add(collectDispatcher8bit(receivePaths, irRxPath, provider));
                        break;

                    case IrBit.IrBit12:
                        routines.Add(collectDispatcher12bit(receivePaths, irRxPath, provider));
                        break;

                    case IrBit.IrBit16:
                        routines.Add(collectDispatcher16bit(receivePaths, irRxPath, provider));
                        break;
                }
            }
            // The header goes first only when something was emitted, so an early return or an
            // unmatched bit size leaves no empty header.
            if (routines.Count > 0)
            {
                routines.Insert(
                    0,
                    new NyasmCodeCollection()
                        .AddCode(NyasmBeginBlockComment.Instance)
                        .AddCode(new NyasmComment("IR Receive"))
                        .AddCode(NyasmEndBlockComment.Instance)
                    );
            }            
        }

        private INyasmCodeCollection collectSinglePath(QCodeIrReceivePath path, System.IServiceProvider provider)
        {
            var pathCode = new NyasmCodeCollection()
                .AddCode(new NyasmLabel("@@RX_CODE" + path.Id));
            foreach (var step in path.StepsImpl)
            {
                pathCode.AddCode(step.codegen(provider));
            }

            // When the path ends in a StepPath, that step is left to finish the routine; in every
            // other case, including an empty path, a jump to @@main is appended.
            if (path.StepsImpl.Count == 0 ||
                !(path.StepsImpl.Last() is StepPath))
                pathCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()));

            return pathCode
                .AddCode(NyasmLineSeparator.Instance);
        }

        /// <summary>
        /// Dispatches on one nibble: after the foreground receive steps, it selects IR_RX_PAGE,
        /// does MVMA of RX_L1 and adds one XCAJE per path on the low nibble of its Id.
        /// </summary>
        private INyasmCodeCollection collectDispatcher4bit(IEnumerable<QCodeIrReceivePath> paths, QCodePath irRxPath,
            System.IServiceProvider provider)
        {
            var irCode = new NyasmCodeCollection();

            irCode.AddCode(new NyasmLabel("@@IR_RX_OK"));
            if (irRxPath != null)
            {
                foreach (var step in irRxPath.StepsImpl)
                {
                    irCode.AddCode(step.codegen(provider));
                }
                irCode.AddCode(NyasmLineSeparator.Instance);
            }

            // Any() counts paths with Id -1 too, so when only such paths exist the page select and
            // MVMA are emitted with no XCAJE entries after them.
            if (paths.Any())
            {
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.IR_RX_PAGE.AsExpression()))
                       .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L1.AsExpression()));
                // Only Id & 0x0f is used here. For Id 42 (0x2A), the entry is XCAJE 10 with target
                // @@RX_CODE42.
                foreach (var path in paths.Where(o => o.Id != -1))
                {
                    var pathCode = path.Id;
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        (pathCode & 0x0f).AsExpression(),
                        string.Format("@@RX_CODE{0}", pathCode).AsExpression()
                        ));
                }
            }

            irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                   .AddCode(NyasmLineSeparator.Instance);
            return irCode;
        }

        private INyasmCodeCollection collectDispatcher8bit(IEnumerable<QCodeIrReceivePath> paths, QCodePath irRxPath,
            System.IServiceProvider provider)
        {
            var irCode = new NyasmCodeCollection();

            // Distinct values of bits 8-11, kept in first-seen order; labels and entries below
            // follow this order.
            var high = new List<int>();
            foreach (var path in paths.Where(o => o.Id != -1))
            {
                if (!high.Contains(((path.Id >> 8) & 0x0f)))
                    high.Add((path.Id >> 8) & 0x0f);
            }
            for (var hid = 0; hid < high.Count; hid++)
            {
                // Distinct middle nibbles among the paths that share the current high nibble,
                // again in first-seen order.
                var middle = new List<int>();
                foreach (var path in paths.Where(o => o.Id != -1))
                {
                    if (((path.Id >> 8) & 0x0f) != high[hid]) continue;
                    var idHmid = (path.Id >> 4) & 0x0f;
                    if (!middle.Contains(idHmid))
                    {
                        middle.Add(idHmid);
                    }
                }
                for (var mid = 0; mid < middle.Count; mid++)
                {
                    // For Id 92 (0x5C): the high nibble is 0, the middle is 5 and the low is 12.
                    // The label is @@IR_RX_HIGH0_MIDDLE5, with the entry XCAJE 12 targeting
                    // @@RX_CODE92.
                    irCode
                        .AddCode(new NyasmLabel(
                            string.Format("@@IR_RX_HIGH{0}_MIDDLE{1}",
                                high[hid], middle[mid]
                                )
                            ))
                        .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L1.AsExpression()));
                    foreach (var path in paths.Where(o => o.Id != -1))
                    {
                        var id = path.Id;
                        var idH = (id >> 8) & 0x0f;
                        var idM = (id >> 4) & 0x0f;
                        if (idH != high[hid] || idM != middle[mid]) continue;
                        irCode.AddCode(new NyasmCommand(
                            AsmCommandNY45.XCAJE,
                            (id & 0x0f).AsExpression(),
                            string.Format("@@RX_CODE{0}", id).AsExpression()
                            ));
                    }
                    irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()));
                }
                irCode.AddCode(NyasmLineSeparator.Instance);

                // This label and the table after it are written once for each distinct high
                // nibble, inside the loop, after that group's sub-tables.
                irCode.AddCode(new NyasmLabel("@@IR_RX_OK"));
                if (irRxPath != null)
                {
                    foreach (var step in irRxPath.StepsImpl)
                    {
                        irCode.AddCode(step.codegen(provider));
                    }
                    irCode.AddCode(NyasmLineSeparator.Instance);
                }

                // Entry level: MVMA of RX_L2, then XCAJE on each middle nibble of this high group.
                // For the example above, that is XCAJE 5 targeting @@IR_RX_HIGH0_MIDDLE5. The
                // sub-tables issue no MPG of their own, so they rely on the page selected here.
                irCode
                    .AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.IR_RX_PAGE.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L2.AsExpression()));
                for (var mid = 0; mid < middle.Count; mid++)
                {
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        middle[mid].AsExpression(),
                        string.Format("@@IR_RX_HIGH{0}_MIDDLE{1}",
                            high[hid], middle[mid]
                            ).AsExpression()
                        ));
                }
                irCode
                    .AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()));
            }

            // An empty collection means no path had an Id other than -1 and the loop never ran, so
            // a plain @@IR_RX_OK is still emitted: it runs the foreground steps, then jumps to
            // @@main.
            if (irCode.CodeCount == 0)
            {
                irCode.AddCode(new NyasmLabel("@@IR_RX_OK"));
                if (irRxPath != null)
                {
                    foreach (var step in irRxPath.StepsImpl)
                    {
                        irCode.AddCode(step.codegen(provider));
                    }
                }
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()));
            }

            irCode.AddCode(NyasmLineSeparator.Instance);
            return irCode;
        }

        private INyasmCodeCollection collectDispatcher12bit(IEnumerable<QCodeIrReceivePath> paths, QCodePath irRxPath,
            System.IServiceProvider provider)
        {
            var irCode = new NyasmCodeCollection();

            var high = new List<int>();
            foreach (var path in paths.Where(o => o.Id != -1))
            {
                if (!high.Contains(((path.Id >> 8) & 0x0f)))
                    high.Add((path.Id >> 8) & 0x0f);
            }
            for (var hid = 0; hid < high.Count; hid++)
            {
                var middle = new List<int>();
                foreach (var path in paths.Where(o => o.Id != -1))
                {
                    if (((path.Id >> 8) & 0x0f) != high[hid]) continue;
                    var idHmid = (path.Id >> 4) & 0x0f;
                    if (!middle.Contains(idHmid))
                    {
                        middle.Add(idHmid);
                    }
                }
                // Worked case, Id 935 (0x3A7): high 3, middle 10, low 7. The label is
                // @@IR_RX_HIGH3_MIDDLE10, with XCAJE 7 targeting @@RX_CODE935, since 3*256 + 10*16
                // + 7 = 935.
                for (var mid = 0; mid < middle.Count; mid++)
                {
                    irCode
                        .AddCode(new NyasmLabel("@@IR_RX_HIGH" + high[hid] + "_MIDDLE" + middle[mid]))
                        .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L1.AsExpression()));
                    foreach (var path in paths.Where(o => o.Id != -1))
                    {
                        var id = path.Id;
                        var idH = (id >> 8) & 0x0f;
                        var idM = (id >> 4) & 0x0f;
                        if (idH != high[hid] || idM != middle[mid]) continue;
                        irCode.AddCode(new NyasmCommand(
                            AsmCommandNY45.XCAJE,
                            (id & 0x0f).AsExpression(),
                            string.Format("@@RX_CODE{0}", id).AsExpression()
                            ));
                    }
                    irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()));
                }
                irCode.AddCode(NyasmLineSeparator.Instance);

                // Second level for one high nibble: MVMA of RX_L2, then XCAJE on each middle
                // nibble. In the example, XCAJE 10 targets @@IR_RX_HIGH3_MIDDLE10.
                irCode.AddCode(new NyasmLabel("@@IR_RX_HIGH" + high[hid]))
                     .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L2.AsExpression()));
                for (var mid = 0; mid < middle.Count; mid++)
                {
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        middle[mid].AsExpression(),
                        string.Format("@@IR_RX_HIGH{0}_MIDDLE{1}",
                            high[hid], middle[mid]
                            ).AsExpression()
                        )
                        );
                }
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                     .AddCode(NyasmLineSeparator.Instance);
            }

            // Only one @@IR_RX_OK is emitted here, after all the group tables, and it is the only
            // place that selects IR_RX_PAGE for the levels below it.
            irCode.AddCode(new NyasmLabel("@@IR_RX_OK"));
            if (irRxPath != null)
            {
                foreach (var step in irRxPath.StepsImpl)
                {
                    irCode.AddCode(step.codegen(provider));
                }
                irCode.AddCode(NyasmLineSeparator.Instance);
            }

            // Top level: MVMA of RX_H1, then XCAJE on each distinct high nibble. In the example,
            // XCAJE 3 targets @@IR_RX_HIGH3. With no usable Ids, control falls through to the jump
            // to @@main.
            if (paths.Any())
            {
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.IR_RX_PAGE.AsExpression()))
                       .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_H1.AsExpression()));
                for (var hid = 0; hid < high.Count; hid++)
                {
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        high[hid].AsExpression(),
                        string.Format("@@IR_RX_HIGH{0}", high[hid]).AsExpression()
                        ));
                }
            }

            irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                   .AddCode(NyasmLineSeparator.Instance);
            return irCode;
        }

        /// <summary>
        /// Dispatches on four nibbles, using the registers RX_H2, RX_H1, RX_L2 and RX_L1 from the
        /// most significant nibble down. Unlike the 8- and 12-bit versions, the nibble groups are
        /// kept in sorted dictionaries, so labels and entries come out in ascending numeric order.
        /// </summary>
        private INyasmCodeCollection collectDispatcher16bit(IEnumerable<QCodeIrReceivePath> paths, QCodePath irRxPath,
            System.IServiceProvider provider)
        {
            var irCode = new NyasmCodeCollection();
            // Keys are bits 12-15, 8-11 and 4-7; the innermost list holds the distinct values of
            // bits 0-3, in first-seen order.
            var routes = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();
            foreach (var path in paths.Where(o => o.Id != -1))
            {
                var highHigh = (path.Id >> 12) & 0x0f;
                var highMid = (path.Id >> 8) & 0x0f;
                var midHigh = (path.Id >> 4) & 0x0f;
                var midMid = path.Id & 0x0f;
                if (!routes.ContainsKey(highHigh))
                    routes[highHigh] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();
                if (!routes[highHigh].ContainsKey(highMid))
                    routes[highHigh][highMid] = new SortedDictionary<int, List<int>>();
                if (!routes[highHigh][highMid].ContainsKey(midHigh))
                    routes[highHigh][highMid][midHigh] = new List<int>();
                if (!routes[highHigh][highMid][midHigh].Contains(midMid))
                    routes[highHigh][highMid][midHigh].Add(midMid);
            }

            foreach (var hh in routes)
            {
                foreach (var hm in hh.Value)
                {
                    foreach (var mh in hm.Value)
                    {
                        // Innermost tables come first, one per prefix of three nibbles. Each does
                        // MVMA of RX_L1, then XCAJE on the low nibble.
                        irCode
                            .AddCode(new NyasmLabel(string.Format(
                                "@@IR_RX_{0}_{1}_{2}", hh.Key, hm.Key, mh.Key
                                )))
                            .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L1.AsExpression()));
                        foreach (var path in mh.Value)
                        {
                            // The target Id is rebuilt from the four nibbles, so it equals Id &
                            // 0xFFFF. For Id 4660 (0x1234): (1<<12)+(2<<8)+(3<<4)+4 =
                            // 4096+512+48+4 = 4660, which gives @@RX_CODE4660 under label
                            // @@IR_RX_1_2_3.
                            irCode.AddCode(new NyasmCommand(
                                AsmCommandNY45.XCAJE,
                                (path.AsExpression()),
                                (string.Format("@@RX_CODE{0}", ((hh.Key << 12) + (hm.Key << 8) + (mh.Key << 4) + path))
                                .AsExpression())
                                ));
                        }
                        irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                            .AddCode(NyasmLineSeparator.Instance);
                    }
                }
            }

            // Tables keyed by the top two nibbles, such as @@IR_RX_1_2, do MVMA of RX_L2 and route
            // on the third nibble. For 4660, XCAJE 3 targets @@IR_RX_1_2_3.
            foreach (var hh in routes)
            {
                foreach (var hm in hh.Value)
                {
                    irCode.AddCode(new NyasmLabel(string.Format(
                            "@@IR_RX_{0}_{1}", hh.Key, hm.Key
                        )))
                         .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_L2.AsExpression()));
                    foreach (var mh in hm.Value)
                    {
                        irCode.AddCode(new NyasmCommand(
                            AsmCommandNY45.XCAJE,
                            mh.Key.AsExpression(),
                            string.Format("@@IR_RX_{0}_{1}_{2}", hh.Key, hm.Key, mh.Key)
                                .AsExpression()
                        ));
                    }
                    irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                            .AddCode(NyasmLineSeparator.Instance);
                }
            }

            // Tables keyed by the top nibble, such as @@IR_RX_1, do MVMA of RX_H1 and route on the
            // second nibble. For 4660, XCAJE 2 targets @@IR_RX_1_2.
            foreach (var hh in routes)
            {
                irCode.AddCode(new NyasmLabel(string.Format("@@IR_RX_{0}", hh.Key)))
                     .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_H1.AsExpression()));
                foreach (var hm in hh.Value)
                {
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        hm.Key.AsExpression(),
                        string.Format("@@IR_RX_{0}_{1}", hh.Key, hm.Key).AsExpression()
                    ));
                }
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                       .AddCode(NyasmLineSeparator.Instance);
            }

            // Entry point, emitted last. The foreground receive steps run first here, with no
            // separator after them, unlike in the 4- and 12-bit versions.
            irCode.AddCode(new NyasmLabel("@@IR_RX_OK"));
            if (irRxPath != null)
            {
                foreach (var step in irRxPath.StepsImpl)
                {
                    irCode.AddCode(step.codegen(provider));
                }
            }

            // Top level: select IR_RX_PAGE, do MVMA of RX_H2, then XCAJE on each distinct top
            // nibble. For 4660, XCAJE 1 targets @@IR_RX_1. The lower tables rely on this page
            // selection.
            if (paths.Any())
            {
                irCode.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.IR_RX_PAGE.AsExpression()))
                       .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.RX_H2.AsExpression()));
                foreach (var hh in routes)
                {
                    irCode.AddCode(new NyasmCommand(
                        AsmCommandNY45.XCAJE,
                        hh.Key.AsExpression(),
                        string.Format("@@IR_RX_{0}", hh.Key).AsExpression()
                    ));
                }                
            }

            irCode.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, "@@main".AsExpression()))
                   .AddCode(NyasmLineSeparator.Instance);

            return irCode;
        }
    }
}
