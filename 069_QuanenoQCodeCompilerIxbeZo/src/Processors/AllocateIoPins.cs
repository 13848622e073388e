/*
 * Reserves the pins that special functions need on the IO info service, then runs its allocation.
 * Execute reads the option, IO info and IO-expander services and builds a special-pin policy from
 * the body and the reset flag. It then goes through the reset, IR, SPI, serial control, RF,
 * protocol test, QFID and IO-expander settings in that order. A pin named by an option is reserved
 * as given; for reset, IR and QFID_TX an unset option falls back to the policy default. Every
 * reservation and TargetBody is set before Allocate is called at the end.
 */
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
	class AllocateIoPins : IProcessor {
		public int ProgressFactor {
			get {
				return 1;
			}
		}

		public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress) {
			var info = provider.GetService<IIxbeZoIoInfo>();
			var optionService = provider.GetService<IOptionService>();
			var ioExpSvc = provider.GetService<IIoExpanderService>();


			//リセットの露骨な予約
			var isNY3plusResetPinChangePolicy = optionService.IsOptionSet(OptionId.ModifyResetToUseForBinSize);
			// The NY3+ reset pin policy applies only when the reset option is set and the brain
			// chip is BcNp or BcNy5.
			var bcNY5orNp = IR.BcNp.Equals(optionService.GetValue(OptionId.BrainChip)) || IR.BcNy5.Equals(optionService.GetValue(OptionId.BrainChip));
			// Both sides of & are evaluated, since it does not short-circuit; with bool operands
			// the result is the same as &&. The policy is built before any reservation because
			// reset, IR and QFID_TX fall back to its DefaultPinFor.
			var policy = SpecialPinPolicyFactory.GetBy(optionService.Body, isNY3plusResetPinChangePolicy & bcNY5orNp);

			{
				//CASE109306 NY3+専用機能はオプションが指定されているときだけ予約するように変更
				if (optionService.IsOptionSet(OptionId.ModifyResetToUseForBinSize)) {
					// An explicit reset pin option takes precedence over the policy default.
					// Nothing is reserved for reset when ModifyResetToUseForBinSize is unset.
					if (optionService.IsOptionSet(OptionId.PinAssignment_Reset)) {
						//bin容量削減が必要
						info.ReservePin(IxbeZoSpecialUsage.RESET, (Quaneno.QCode.PinName)optionService.GetValue(OptionId.PinAssignment_Reset));
					} else {
						info.ReservePin(IxbeZoSpecialUsage.RESET, policy.DefaultPinFor(IxbeZoSpecialUsage.RESET));
					}
				}
			}

			// IR_RX is reserved for BcNy5 or BcNp, and IR_TX below for Leapster or BcNp, so BcNp
			// reserves both. ir_rx stays null when its option is unset, which selects the policy
			// default.
			if (optionService.IR == IR.BcNy5 || optionService.IR == IR.BcNp) {
				Quaneno.QCode.PinName ir_rx = null;
				if (optionService.IsOptionSet(OptionId.PinAssignment_IR_RX)) {
					ir_rx = (Quaneno.QCode.PinName)optionService.GetValue(OptionId.PinAssignment_IR_RX);
				}
				if (ir_rx == null) {
					info.ReservePin(IxbeZoSpecialUsage.IR_RX, policy.DefaultPinFor(IxbeZoSpecialUsage.IR_RX));
				} else {
					info.ReservePin(IxbeZoSpecialUsage.IR_RX, ir_rx);
				}
			}
			if (optionService.IR == IR.Leapster || optionService.IR == IR.BcNp) {
				Quaneno.QCode.PinName ir_tx = null;
				if (optionService.IsOptionSet(OptionId.PinAssignment_IR_TX)) {
					ir_tx = (Quaneno.QCode.PinName)optionService.GetValue(OptionId.PinAssignment_IR_TX);
				}
				if (ir_tx == null) {
					info.ReservePin(IxbeZoSpecialUsage.IR_TX, policy.DefaultPinFor(IxbeZoSpecialUsage.IR_TX));
				} else {
					info.ReservePin(IxbeZoSpecialUsage.IR_TX, ir_tx);
				}
			}

			//新SPI
			if (optionService.IsOptionSet(OptionId.DedicatedPin_NewSpiSelect)) {
				// The new SPI select uses four fixed pins, P3 bits 0 to 3, regardless of the
				// policy or any pin option.
				info.ReservePin(IxbeZoSpecialUsage.SPI_CSB, Quaneno.QCode.PinName.Get(MicronPort.P3, 0));
				info.ReservePin(IxbeZoSpecialUsage.SPI_CLK, Quaneno.QCode.PinName.Get(MicronPort.P3, 1));
				info.ReservePin(IxbeZoSpecialUsage.SPI_DATA0, Quaneno.QCode.PinName.Get(MicronPort.P3, 2));
				info.ReservePin(IxbeZoSpecialUsage.SPI_DATA1, Quaneno.QCode.PinName.Get(MicronPort.P3, 3));
			}

			//シリアルコンソール
			if (optionService.IsOptionSet(OptionId.DedicatedPin_SerialControl)) {
				// In IR mode the data pin is reserved only when its option is set. In SPI mode the
				// clock and data pins are reserved unconditionally. Any other mode value reserves
				// nothing.
				if (SerialControlMode.IR.Equals(optionService.GetValue(OptionId.DedicatedPin_SerialControl))) {
					if (optionService.IsOptionSet(OptionId.DedicatedPin_SerialControlIrData)) {
						var pin = (PinName)optionService.GetValue(OptionId.DedicatedPin_SerialControlIrData);
						info.ReservePin(IxbeZoSpecialUsage.SC_IR_DATA, pin);
					}
				} else if (SerialControlMode.SPI.Equals(optionService.GetValue(OptionId.DedicatedPin_SerialControl))) {
					info.ReservePin(IxbeZoSpecialUsage.SC_SPI_CLOCK, (PinName)optionService.GetValue(OptionId.DedicatedPin_SerialControlSpiClock));
					info.ReservePin(IxbeZoSpecialUsage.SC_SPI_DATA, (PinName)optionService.GetValue(OptionId.DedicatedPin_SerialControlIrData));
				}
			}
			//ワイヤレスワン
			if (optionService.IsOptionSet(OptionId.PinAssignment_RfComChxPin)) {
				// Each RF pin is reserved only when its own option is set; there is no default
				// fallback.
				info.ReservePin(IxbeZoSpecialUsage.RFC_CX, (PinName)optionService.GetValue(OptionId.PinAssignment_RfComChxPin));
			}
			if (optionService.IsOptionSet(OptionId.PinAssignment_RfComRrPin)) {
				info.ReservePin(IxbeZoSpecialUsage.RFC_RR, (PinName)optionService.GetValue(OptionId.PinAssignment_RfComRrPin));
			}
			if (optionService.IsOptionSet(OptionId.PinAssignment_RfComRsPin)) {
				info.ReservePin(IxbeZoSpecialUsage.RFC_RS, (PinName)optionService.GetValue(OptionId.PinAssignment_RfComRsPin));
			}
			
			//プロトコルテスト機能・I2C
			if (optionService.IsOptionSet(OptionId.InputPin_ProtocolTestI2cClock)) {
				info.ReservePin(IxbeZoSpecialUsage.I2C_CLOCK, (PinName)optionService.GetValue(OptionId.InputPin_ProtocolTestI2cClock));
			}
			if (optionService.IsOptionSet(OptionId.InputPin_ProtocolTestI2cData)) {
				info.ReservePin(IxbeZoSpecialUsage.I2C_DATA, (PinName)optionService.GetValue(OptionId.InputPin_ProtocolTestI2cData));
			}
			//プロトコルテスト機能・UART
			if (optionService.IsOptionSet(OptionId.InputPin_ProtocolTestUartData)) {
				info.ReservePin(IxbeZoSpecialUsage.UART_RX, (PinName)optionService.GetValue(OptionId.InputPin_ProtocolTestUartData));
			}
			if (optionService.IsOptionSet(OptionId.OutputPin_ProtocolTestMidiData)) {
				info.ReservePin(IxbeZoSpecialUsage.UART_TX, (PinName)optionService.GetValue(OptionId.OutputPin_ProtocolTestMidiData));
			}

            //QFID
			if (OptionSwitch.ON.Equals(optionService.GetValue(OptionId.QfidFunction))) {
				// With QFID on, QFID_TX is always reserved, falling back to the policy default.
				// EN, RX and SLOW are reserved only when their options are set.
				if (optionService.IsOptionSet(OptionId.PinAssignment_QfidCpu)) {
					info.ReservePin(IxbeZoSpecialUsage.QFID_TX, (PinName)optionService.GetValue(OptionId.PinAssignment_QfidCpu));
				} else {
					info.ReservePin(IxbeZoSpecialUsage.QFID_TX, policy.DefaultPinFor(IxbeZoSpecialUsage.QFID_TX));
				}
				if (optionService.IsOptionSet(OptionId.PinAssignment_QfidCpuEn)) {
					info.ReservePin(IxbeZoSpecialUsage.QFID_EN, (PinName)optionService.GetValue(OptionId.PinAssignment_QfidCpuEn));
				}
				if (optionService.IsOptionSet(OptionId.PinAssignment_QfidSerial)) {
					info.ReservePin(IxbeZoSpecialUsage.QFID_RX, (PinName)optionService.GetValue(OptionId.PinAssignment_QfidSerial));
				}
				if (optionService.IsOptionSet(OptionId.PinAssignment_QfidSerialSpeed)) {
					info.ReservePin(IxbeZoSpecialUsage.QFID_SLOW, (PinName)optionService.GetValue(OptionId.PinAssignment_QfidSerialSpeed));
				}
			}

			// IO-expander pins are reserved only when the expander service reports them as
			// non-null.
			if (ioExpSvc.SDA != null) {
				info.ReservePin(IxbeZoSpecialUsage.IOEXP_SDA, ioExpSvc.SDA);
			}
			if (ioExpSvc.SCL != null) {
				info.ReservePin(IxbeZoSpecialUsage.IOEXP_SCL, ioExpSvc.SCL);
			}

			// The as cast leaves TargetBody null when the body does not implement IMicronMaskRom.
			info.TargetBody = optionService.Body as Quaneno.Core.IMicronMaskRom;
			info.Allocate();
		}
	}
}
