/*
 * Reads the IR and serial-receive options, the pin assignments and the IR receive paths from the
 * service provider, and turns them into assembler definitions, one lookup table and one routine
 * block. Collect fills three lists, and the Definitions, Tables and Routines properties return
 * those lists directly, so read the properties only after Collect has run. The table and the
 * routines are linked through RenderFormat.FormatIrPathLabel: each table entry encodes the label
 * that the routine block places at the start of the matching path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
	internal class IrCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider, INyasmTableProvider
	{
		/// <summary>
		/// These properties return the live lists rather than copies, so a second Collect call
		/// appends a second full set of definitions.
		/// </summary>
		public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }
		public IEnumerable<INyasmCodeCollection> Tables { get { return tables; } }
		public IEnumerable<INyasmCodeCollection> Routines { get { return routines; } }

		public void Collect(IServiceProvider provider)
		{
			collectOptions(provider);
			collectIrRxPath(provider);
			collectIrReceivePaths(provider);
			collectIrReceiveTable(provider);
		}

		private void collectOptions(IServiceProvider provider)
		{
			var optionService = provider.GetService<IOptionService>();
			var ioInfo = provider.GetService<IIxbeZoIoInfo>();
			var programService = provider.GetService<IProgramConfigService>();

			// Serial receive mode turns IR on and enables receive even when the IR option is
			// Disable or unset.
			var isSerial = SerialControlMode.Receive.Equals(optionService.GetValue(OptionId.SerialControlMode));
			var ir = IR.Disable;
			if (optionService.IsOptionSet(OptionId.IR)) ir = (IR)optionService.GetValue(OptionId.IR);
			var isIr = ir != IR.Disable || isSerial;
			var isTx = ir == IR.Transmit || ir == IR.Both;
			var isRx = ir == IR.Receive || ir == IR.Both || isSerial;
			var isIrTxWaitN = programService.IsAnySet(ConfigId.IR_TX_WAITN);

			// Serial receive mode forces S2_28_115 and ignores the IrBit option; otherwise the
			// option applies, and the default is S1_7_56.
			var bit = IrBit.S1_7_56;
			if (isSerial) bit = IrBit.S2_28_115;
			else if (optionService.IsOptionSet(OptionId.IrBit)) bit = (IrBit)optionService.GetValue(OptionId.IrBit);

			var carrier = IrCarry.Carrier40K;
			if (optionService.IsOptionSet(OptionId.IrCarrier)) carrier = (IrCarry)optionService.GetValue(OptionId.IrCarrier);

			var crc = IrCrc.Disable;
			if (optionService.IsOptionSet(OptionId.IrCrc)) crc = (IrCrc)optionService.GetValue(OptionId.IrCrc);

			defs.Add(new NyasmDefinition { Name = "IR", Value = isIr ? FirmwareApi.Enable : FirmwareApi.Disable });
			defs.Add(new NyasmDefinition { Name = "IR_TxEn", Value = isTx ? FirmwareApi.Enable : FirmwareApi.Disable });
			defs.Add(new NyasmDefinition { Name = "IR_RxEn", Value = isRx ? FirmwareApi.Enable : FirmwareApi.Disable });
			// Only Carrier38K yields 1. Every other carrier, including the default Carrier40K,
			// yields 0.
			defs.Add(new NyasmDefinition { Name = "IR_Carrier", Value = carrier == IrCarry.Carrier38K ? 1.AsExpression() : 0.AsExpression() });
			defs.Add(new NyasmDefinition { Name = "QC_WaitIrNUsed", Value = isIrTxWaitN ? FirmwareApi.Enable : FirmwareApi.Disable });

			// For example, S2_14_56 gives D_IR_DataBit = 8. An IrBit value outside these four
			// cases adds no D_IR_DataBit definition at all.
			switch (bit)
			{
				case IrBit.S1_7_56: defs.Add(new NyasmDefinition { Name = "D_IR_DataBit", Value = 4.AsExpression() }); break;
				case IrBit.S2_14_56: defs.Add(new NyasmDefinition { Name = "D_IR_DataBit", Value = 8.AsExpression() }); break;
				case IrBit.S2_12_112: defs.Add(new NyasmDefinition { Name = "D_IR_DataBit", Value = 12.AsExpression() }); break;
				case IrBit.S2_28_115: defs.Add(new NyasmDefinition { Name = "D_IR_DataBit", Value = 16.AsExpression() }); break;
			}
			// For example, Bit8 gives IR_CRC = 4. An unlisted IrCrc value leaves IR_CRC undefined.
			switch (crc)
			{
				case IrCrc.Disable: defs.Add(new NyasmDefinition { Name = "IR_CRC", Value = 0.AsExpression() }); break;
				case IrCrc.Bit4: defs.Add(new NyasmDefinition { Name = "IR_CRC", Value = 2.AsExpression() }); break;
				case IrCrc.Bit8: defs.Add(new NyasmDefinition { Name = "IR_CRC", Value = 4.AsExpression() }); break;
				case IrCrc.Bit12: defs.Add(new NyasmDefinition { Name = "IR_CRC", Value = 8.AsExpression() }); break;
			}

			// The loop never breaks, so the last qualifying pin wins. In serial mode an SC_RX pin
			// also qualifies, so whichever IR_RX or SC_RX pin comes later in Pins is used.
			Pin irRx = null;
			foreach (var p in ioInfo.Pins)
			{
				if (p.Mode == PinMode.IR_RX) irRx = p;
				else if (isSerial && p.Mode == PinMode.SC_RX) irRx = p;
			}

			if (irRx != null)
			{
				// The mask has the bit at the pin's Feet set, so Feet 3 gives 8. The control
				// symbol is the port name followed by "IO", and the data symbol is the bare port
				// name.
				defs.Add(new NyasmDefinition { Name = "C_IR_Rx", Value = (1 << irRx.Feet).AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_RxCtrl", Value = $"{irRx.Port}IO".AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_RxData", Value = $"{irRx.Port}".AsExpression() });
			}
			else
			{
				// With no receive pin, all three symbols are still defined, as 0.
				defs.Add(new NyasmDefinition { Name = "C_IR_Rx", Value = 0.AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_RxCtrl", Value = 0.AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_RxData", Value = 0.AsExpression() });
			}

			// Unlike the receive pin, the first IR_TX pin is taken here.
			var irTx = ioInfo.Pins.FirstOrDefault(o => o.Mode == PinMode.IR_TX);
			if (irTx != null)
			{
				defs.Add(new NyasmDefinition { Name = "C_IR_Tx", Value = (1 << irTx.Feet).AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_TxCtrl", Value = $"{irTx.Port}IO".AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_TxData", Value = $"{irTx.Port}".AsExpression() });
			}
			else
			{
				defs.Add(new NyasmDefinition { Name = "C_IR_Tx", Value = 0.AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_TxCtrl", Value = 0.AsExpression() });
				defs.Add(new NyasmDefinition { Name = "P_IR_TxData", Value = 0.AsExpression() });
			}
		}

		private void collectIrReceiveTable(IServiceProvider provider)
		{
			var pathsService = provider.GetService<IIrReceivePathService>();

			// These are sentinel starting values. With no paths, both limits are reported as 0,
			// together with a count of 0.
			var max = -1;
			var min = int.MaxValue;
			foreach (var p in pathsService.Paths)
			{
				if (p.Id > max) max = p.Id;
				if (p.Id < min) min = p.Id;
			}
			// The count is the number of paths, which can be smaller than max - min + 1 when ids
			// have gaps; the table always has max - min + 1 entries.
			var count = pathsService.Paths.Count();

			defs.Add(new NyasmDefinition { Name = "D_QC_IrSrvCnt", Value = count.AsExpression() });
			defs.Add(new NyasmDefinition { Name = "D_QC_IrMinCode", Value = (min == int.MaxValue ? 0 : min).AsExpression() });
			defs.Add(new NyasmDefinition { Name = "D_QC_IrMaxCode", Value = (max == -1 ? 0 : max).AsExpression() });

			if (count == 0) return;

			var table = new NyasmCodeCollection()
				.AddCode(NyasmBeginBlockComment.Instance)
				.AddCode(new NyasmComment("Ir Receive Table"))
				.AddCode(NyasmEndBlockComment.Instance)
				.AddCode(new NyasmLabel("T_QC_IrSrvByIdx"))
				;

			// The table is indexed by id - min and holds two data words per id. For ids 2 and 5 it
			// has four entries, and ids 3 and 4 get the placeholder pair 0x0300, 0x00. For an
			// existing id, the first word is FG shifted left 8 ORed with Mid(label), and the
			// second word is the low two bits of High0(label) shifted left 8 ORed with Low(label).
			for (var i = min; i <= max; i++)
			{
				if (pathsService.Exists(i))
				{
					var label = RenderFormat.FormatIrPathLabel(i).AsExpression();
					table.AddCode(new NyasmData()
						.Add(new NyasmBitOrExpression(
							new NyasmLeftShiftExpression((FirmwareApi.FG), 8.AsExpression()),
							new NyasmMidExpression(label)))
						.Add(new NyasmBitOrExpression(
							new NyasmLeftShiftExpression(
								new NyasmBitAndExpression(
									new NyasmHigh0Expression(label),
									3.AsExpression()),
								8.AsExpression()),
							new NyasmLowExpression(label)))
						);
				}
				else {
					table.AddCode(new NyasmData()
						.Add(0x0300.AsExpression())
						.Add(0x00.AsExpression())
						);
				}
			}

			table.AddCode(NyasmLineSeparator.Instance);
			tables.Add(table);
		}

		private void collectIrReceivePaths(IServiceProvider provider)
		{
			var pathsService = provider.GetService<IIrReceivePathService>();
			// With no paths, no routine block is emitted, which matches the table being skipped.
			if (!pathsService.Paths.Any()) return;

			var c = new NyasmCodeCollection()
				.AddCode(NyasmBeginBlockComment.Instance)
				.AddCode(new NyasmComment("IR Receive Paths"))
				.AddCode(NyasmEndBlockComment.Instance)
				;

			foreach (var p in pathsService.Paths)
			{
				// This produces the same label text that collectIrReceiveTable encodes for this
				// id, so each table entry resolves to this routine.
				var label = RenderFormat.FormatIrPathLabel(p.Id);
				c.AddCode(new NyasmLabel(label));

				// Steps that are not of type Step are skipped. Every path ends with M_QCI_End
				// using FG.
				foreach (var q in p.Steps.OfType<Step>())
					c.AddCode(q.codegen(provider));

				c.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
					.AddCode(NyasmLineSeparator.Instance)
					;
			}
			routines.Add(c);
		}

		private void collectIrRxPath(IServiceProvider provider)
		{
			var pathService = provider.GetService<IPathService>();
			var optionService = provider.GetService<IOptionService>();
			var isIrUsed = false;
			// IR counts as used only when the option is set and is not Disable, so Transmit alone
			// also counts.
			if (optionService.IsOptionSet(OptionId.IR)) isIrUsed = !IR.Disable.Equals((IR)optionService.GetValue(OptionId.IR));
			var isSerial = false;
			if (optionService.IsOptionSet(OptionId.SerialControlMode)) isSerial = SerialControlMode.Receive.Equals(optionService.GetValue(OptionId.SerialControlMode));
			// Each source needs a path in the FG thread: "ir_rx" for IR, "sc_rx" for serial
			// receive.
			var used = (isIrUsed && pathService.Exists("ir_rx", ThreadType.FG)) || (isSerial && pathService.Exists("sc_rx", ThreadType.FG));
			defs.Add(new NyasmDefinition { Name = "QC_IrRxUsed", Value = used ? FirmwareApi.Enable : FirmwareApi.Disable });
		}

		List<INyasmDefinition> defs = new List<INyasmDefinition>();
		List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
		List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
	}
}
