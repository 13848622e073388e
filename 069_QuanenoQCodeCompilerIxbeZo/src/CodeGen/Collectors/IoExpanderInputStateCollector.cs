/*
 * Builds assembler definitions and per-pin data tables that describe input states for up to four
 * IO expanders. Collect gets the expander, input-state and path services from the provider, then
 * fills defs and then tables, which the Definitions and Tables properties expose. Each enabled
 * expander with direct input pins gets one table. The table is a block comment header followed by
 * one labelled data block per pin, whose rows hold up-path and down-path words for every input
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
  internal class IoExpanderInputStateCollector : INyasmTableProvider, INyasmContentProvider, INyasmDefinitionProvider
  {
    public IEnumerable<INyasmCodeCollection> Tables { get { return tables; } }
    public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }
    /// <summary>
    /// Results accumulate in lists held by the instance, so calling Collect twice appends a second
    /// set of definitions and tables.
    /// </summary>
    public void Collect(IServiceProvider provider)
    {
      var ioe = provider.GetService<IIoExpanderService>();
      var states = provider.GetService<IIoExpanderInputStateService>();
      var paths = provider.GetService<IPathService>();
      collect_defs(ioe, states);
      collect_tables(ioe, states, paths);
    }

    private void collect_defs(IIoExpanderService service, IIoExpanderInputStateService inputs)
    {
      // Counts are keyed by the hardware id that GetHwExpId returns, not by the loop index, and an
      // expander with no state items gets no entry.
      var counters = new Dictionary<int, int>();
      for (var i = 0; i < 4; i++)
      {
        var count = inputs.GetItems(i).Count();
        if (count == 0)
          continue;
        var id = service.GetHwExpId(i);
        counters[id] = count;
      }
      // One definition is written for each index 0 to 3 even when there are no items; its value is
      // the count stored under the key equal to that index, or 0 when there is none.
      for (var i = 0; i < 4; i++)
      {
        defs.Add(
          new NyasmDefinition
          {
            Name = string.Format("D_QC_IOE{0}InputState", i),
            Value = counters.ContainsKey(i) ? CodegenHelper.AsExpression(counters[i]) : CodegenHelper.AsExpression(0)
          });
      }
    }

    private void collect_tables(IIoExpanderService service, IIoExpanderInputStateService inputs, IPathService paths)
    {
      for (var i = 0; i < 4; i++)
      {
        // A disabled expander, or one without direct input pins, produces no table, although
        // collect_defs still writes its definition.
        if (service.IsEnabled(i) == false)
          continue;
        var pinMapping = service.GetPinMapping(i);
        if (!pinMapping.DirectInputPins.Any())
          continue;
        var items = inputs.GetItems(i);
        var id = service.GetHwExpId(i);
        var cc = new NyasmCodeCollection();
        cc
          .AddCode(NyasmBeginBlockComment.Instance)
          .AddCode(new NyasmComment(string.Format("IO Expander {0} Input State Table", id)))
          .AddCode(NyasmEndBlockComment.Instance);
        // Each pin is paired with its position in DirectInputPins, and that position selects which
        // entry of every state's Paths list belongs to the pin.
        foreach (var pin in pinMapping.DirectInputPins.Select((o, index) => Tuple.Create(index, o)))
          cc.AddCode(
            collectSinglePin(id, pin.Item2, pin.Item1, items, service, paths));
        tables.Add(cc);
      }
    }

    /// <summary>
    /// Emits a label followed by one four-word data row per input state, in the order states
    /// enumerates, so row n of the table matches state n.
    /// </summary>
    private INyasmCode collectSinglePin(int hw_id, PinName pin, int path_index,
      IEnumerable<IQCodeInputState> states,
      IIoExpanderService service,
      IPathService paths)
    {
      int portNo;
      int portName;
      service.TryGetCodegenParam(pin.Port, out portNo, out portName);
      // For example, hw_id 2, portName 1 and Feet 3 give T_QC_ID2P13_InState.
      var label = string.Format("T_QC_ID{0}P{1}{2}_InState", hw_id, portName, pin.Feet);
      var cc = new NyasmCodeCollection();
      cc.AddCode(new NyasmLabel(label));
      foreach (var state in states)
      {
        // A state with fewer than path_index + 1 paths yields null here and gets the fixed row
        // 0x300, 0, 0x300, 0.
        var path = state.Paths.ElementAtOrDefault(path_index);
        if (path == null)
        {
          cc.AddCode(new NyasmData()
            .Add(CodegenHelper.AsExpression(0x300))
            .Add(CodegenHelper.AsExpression(0))
            .Add(CodegenHelper.AsExpression(0x300))
            .Add(CodegenHelper.AsExpression(0)));
          continue;
        }
        var data = new NyasmData();
        {
          var upPath = path.UpPath;
          // An empty up path, or the letter x in either case, writes the same fixed pair as a
          // missing path.
          if (string.IsNullOrEmpty(upPath) || string.Compare("x", upPath, true) == 0)
          {
            data.Add(CodegenHelper.AsExpression(0x300));
            data.Add(CodegenHelper.AsExpression(0));
          }
          else
          {
            var upLabel = getLabel(upPath, paths);
            var upThread = getThread(upPath, paths);
            // The first word holds the thread value shifted into the high byte, ORed with the
            // label's Mid part.
            data.Add(new NyasmBitOrExpression(new INyasmExpression[]
            {
              new NyasmLeftShiftExpression(upThread, CodegenHelper.AsExpression(8)),
              new NyasmMidExpression(upLabel)
            }));
            // The second word keeps only the low two bits of High0, shifted up by 8, with Low in
            // the bottom byte; a High0 of 5 masks to 1, giving 0x100 ORed with Low.
            data.Add(new NyasmBitOrExpression(new INyasmExpression[]
            {
              new NyasmLeftShiftExpression(
                new NyasmBitAndExpression(new INyasmExpression[] { new NyasmHigh0Expression(upLabel), CodegenHelper.AsExpression(3) }),
                CodegenHelper.AsExpression(8)),
              new NyasmLowExpression(upLabel)
            }));
          }
        }
        {
          var downPath = path.DownPath;
          // The down path follows the same rules as the up path and fills the row's third and
          // fourth words.
          if (string.IsNullOrEmpty(downPath) || string.Compare("x", downPath, true) == 0)
          {
            data.Add(CodegenHelper.AsExpression(0x300));
            data.Add(CodegenHelper.AsExpression(0));
          }
          else
          {
            var downLabel = getLabel(downPath, paths);
            var downThread = getThread(downPath, paths);
            data.Add(new NyasmBitOrExpression(new INyasmExpression[]
            {
              new NyasmLeftShiftExpression(downThread, CodegenHelper.AsExpression(8)),
              new NyasmMidExpression(downLabel)
            }));
            data.Add(new NyasmBitOrExpression(new INyasmExpression[]
            {
              new NyasmLeftShiftExpression(
                new NyasmBitAndExpression(new INyasmExpression[] { new NyasmHigh0Expression(downLabel), CodegenHelper.AsExpression(3) }),
                CodegenHelper.AsExpression(8)),
              new NyasmLowExpression(downLabel)
            }));
          }
        }
        cc.AddCode(data);
      }
      cc.AddCode(NyasmLineSeparator.Instance);
      return cc;
    }

    /// <summary>
    /// FG paths use the foreground label format and both background threads share the background
    /// format; a path the service cannot classify, or any other thread type, raises
    /// ArgumentException.
    /// </summary>
    private INyasmExpression getLabel(string path, IPathService service)
    {
      ThreadType type;
      if (service.TryGetThreadType(path, out type))
        switch (type)
        {
          case ThreadType.FG:
            return CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(path));
          case ThreadType.BG1:
          case ThreadType.BG2:
            return CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(path));
        }
      throw new ArgumentException();
    }

    /// <summary>
    /// Maps the path's thread type to the matching firmware constant and fails the same way as
    /// getLabel.
    /// </summary>
    private INyasmExpression getThread(string path, IPathService service)
    {
      ThreadType type;
      if (service.TryGetThreadType(path, out type))
        switch (type)
        {
          case ThreadType.FG:
            return FirmwareApi.FG;
          case ThreadType.BG1:
            return FirmwareApi.BG1;
          case ThreadType.BG2:
            return FirmwareApi.BG2;
        }
      throw new ArgumentException();
    }

    private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

    private List<INyasmDefinition> defs = new List<INyasmDefinition>();
  }
}
