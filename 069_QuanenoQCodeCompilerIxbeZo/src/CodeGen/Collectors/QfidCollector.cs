/*
 * Produces the QFID assembler definitions and its state table. Collect first fills the definitions
 * from the IQfidService settings, turning each pin into a bit mask, a data port and a matching
 * control name. It then writes the state table, which pairs an up and a down path entry for each
 * tag group. Both outputs live in the defs and tables fields declared at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    partial class QfidCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #region -- INyasmTableProvider --

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return new[]{tables}; }
        }
        #endregion
        
        #region -- Implementation --
        
        public void Collect(IServiceProvider provider)
        {
            var qfidService          = provider.GetService<IQfidService>();
            var pathService          = provider.GetService<IPathService>();

            collectDefs(qfidService);
            collectStates(qfidService, pathService);
        }

        private void collectDefs(IQfidService options)
        {
            // Each flag is FirmwareApi.Enable or Disable; QFID_Slow depends only on whether a slow
            // pin is set.
            defs.Add(new NyasmDefinition{ Name = "QFID", Value = options.Enable ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition{ Name = "QFID_Slow", Value = options.SlowPin != null ? FirmwareApi.Enable : FirmwareApi.Disable });

            var vid = 0;
            var pid = 0;

            // Vid and Pid count as given when either differs from -1, and then both are copied as
            // they are. With Vid 5 and Pid -1, QFID_VPID is enabled and D_QFID_PID is -1.
            var hasvpid = options.Vid != -1 || options.Pid != -1;

            if (hasvpid)
            {
                vid = options.Vid;
                pid = options.Pid;
            }
            defs.Add(new NyasmDefinition { Name = "QFID_VPID", Value = hasvpid ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "D_QFID_VID", Value = vid.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_QFID_PID", Value = pid.AsExpression() });

            defs.Add(new NyasmDefinition { Name = "D_QFID_StbTime", Value = options.StableTimeInUs.AsExpression() });
            // The debounce count is stored minus one, so Debounce 3 is written as 2.
            defs.Add(new NyasmDefinition { Name = "D_QFID_DbCnt", Value = (options.Debounce - 1).AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_QFID_SlowGap", Value = options.SlowGap.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_QFID_ChrgTime", Value = options.ChargeTimeInUs.AsExpression() });

            defs.Add(new NyasmDefinition { Name = "QFID_Gup0TagNum", Value = options.TagGroupNum.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "QFID_Gup0TagInput", Value = options.TagGroupInput ? FirmwareApi.Enable : FirmwareApi.Disable });

            INyasmExpression feet, ctrl, data;
            convertPin(options.EnPin, out feet, out ctrl, out data);

            defs.Add(new NyasmDefinition { Name = "C_QFID_En", Value = feet });
            defs.Add(new NyasmDefinition { Name = "P_QFID_EnCtrl", Value = ctrl });
            defs.Add(new NyasmDefinition { Name = "P_QFID_EnData", Value = data });

            convertPin(options.RxPin, out feet, out ctrl, out data);

            defs.Add(new NyasmDefinition { Name = "C_QFID_Rx", Value = feet });
            defs.Add(new NyasmDefinition { Name = "P_QFID_RxCtrl", Value = ctrl });
            defs.Add(new NyasmDefinition { Name = "P_QFID_RxData", Value = data });

            // The Tx pin contributes only its control and data port; no bit mask definition is
            // made for it.
            convertPin(options.TxPin, out feet, out ctrl, out data);

            defs.Add(new NyasmDefinition { Name = "P_QFID_TxCtrl", Value = ctrl });
            defs.Add(new NyasmDefinition { Name = "P_QFID_TxData", Value = data });

            convertPin(options.SlowPin, out feet, out ctrl, out data);

            defs.Add(new NyasmDefinition { Name = "C_QFID_Slow", Value = feet });
            defs.Add(new NyasmDefinition { Name = "P_QFID_SlowCtrl", Value = ctrl });
            defs.Add(new NyasmDefinition { Name = "P_QFID_SlowData", Value = data });
        }

        private void collectStates(IQfidService service, IPathService paths)
        {
            // Only the first QFID state is used; with none, a new QCodeQfidState supplies the
            // paths.
            IQCodeQfidState state = service.States.FirstOrDefault() ?? new QCodeQfidState();

            // The header comment and label are written even when QFID is disabled.
            tables.AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("QFID State Table"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel("T_QC_QfidGup0"));
            // The loop bound is the same TagGroupNum defined as QFID_Gup0TagNum, so the table
            // holds two entries per group, up path then down path. Groups beyond state.Paths use
            // empty path names.
            for (int i = 0; i < service.TagGroupNum; i++)
            {
                var up   = string.Empty;
                var down = string.Empty;
                var p    = state.Paths.ElementAtOrDefault(i);
                if (p != null)
                {
                    up   = p.UpPath;
                    down = p.DownPath;
                }

                var data = getCodegenData(up, paths);
                tables.AddCode(new NyasmData().Add(data));

                data = getCodegenData(down, paths);
                tables.AddCode(new NyasmData().Add(data));
            }
        }

        /// <summary>
        /// A null pin gives mask 0, MicronPort.Unused as data, and that expression's text plus IO
        /// as control. Otherwise the mask has the pin's Feet bit set (Feet 3 gives 8), and control
        /// is the port name plus IO.
        /// </summary>
        private void convertPin(PinName pin, out INyasmExpression feet, out INyasmExpression ctrl, out INyasmExpression data)
        {
            if (pin == null)
            {
                feet = 0.AsExpression();
                data = MicronPort.Unused.AsExpression();

                ctrl = (data?.ToString() + "IO").AsExpression();
                return;
            }

            feet = (1 << pin.Feet).AsExpression();
            data = pin.Port.AsExpression();
            ctrl = (pin.Port.ToString() + "IO").AsExpression();
        }

        #endregion
        
        #region -- Member Fields --

        /// <summary>
        /// Filled by collectDefs; Collect appends without clearing.
        /// </summary>
        private List<INyasmDefinition> defs    = new List<INyasmDefinition>();
        /// <summary>
        /// Holds the state table written by collectStates; Tables returns it as a one-element
        /// sequence.
        /// </summary>
        private NyasmCodeCollection    tables  = new NyasmCodeCollection();

        #endregion
    }
}
