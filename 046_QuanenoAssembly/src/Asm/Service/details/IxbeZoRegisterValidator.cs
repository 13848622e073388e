/*
 * Reports instructions that address a port register the selected chip does not have. On the first
 * validation it collects the chip's pin ports, reads the register document, and keeps every port
 * register whose port code is not among those pins, keyed by address. After that, each instruction
 * whose first operand has a bank field has its first argument looked up, and a hit adds E00123
 * with the register's hex address and name.
 */
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Chips.Definition;
using Quaneno.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
	internal class IxbeZoRegisterValidator
	{
		[DebuggerDisplay("PortRegister {Name}")]
		private struct PortRegister
		{
			public int Address;
			public string Name;
			public PortRegister(string name, int address)
			{
				this.Name = name;
				this.Address = address;
			}
		}


		private MaskRomId body;
		private IErrorCollect ec;
		/// <summary>
		/// Null until the first validation; afterwards maps a full register address to its
		/// register.
		/// </summary>
		private Dictionary<int, PortRegister>? invalidPort;

		public IxbeZoRegisterValidator(IErrorCollect ec, MaskRomId body)
		{
			this.ec = ec;
			this.body = body;
		}

		public void ValidateInstWithAbsoluteAddress(IRiscInstruction inst, int[] args)
		{
			if (invalidPort == null)
			{
				invalidPort = this.LoadIcInvalidRegister(body);
			}
			List<Operand> operandList = inst.GetOperands();
			if (this.IsOperandConstainsBank(operandList, args))
			{
				// The whole first argument, bank bits included, is used as the lookup key.
				int regAddress = args[0];
				if (invalidPort.TryGetValue(regAddress, out var regInfo))
				{
					ec.AddMessage(MessageCode.E00123, string.Format("0x{0:X} {1}", regInfo.Address, regInfo.Name));
				}
			}
		}

		private bool IsOperandConstainsBank(List<Operand> operandList, int[] args)
		{
			return operandList.Count >= 1 &&
					args.Length >= 1 &&
					operandList[0].BankWidth > 0;
		}

		private Dictionary<int, PortRegister> LoadIcInvalidRegister(MaskRomId body)
		{
			HashSet<string> portKeys = new HashSet<string>();
			Dictionary<int, PortRegister> result = new Dictionary<int, PortRegister>();

			var ic = MaskRomManager.GetBody(body) as IMicronMaskRom;
			// The cast yields null when the body is not an IMicronMaskRom, so the chip must be of
			// that kind.
			foreach (var pin in ic!.Pins)
			{
				portKeys.Add(pin.Port.ToString());
			}

			// Register addresses come from the NY5D999A entry, used for the whole IxbeZo family;
			// First throws if that entry is absent.
			var icModel = NY5RegisterDocModel.LoadIxbeZoXml().IcList.First(ic => ic.Name == "NY5D999A");
			// Matches names such as PB or PBIO, with group 1 holding the port code. Example: PCIO
			// yields PC, and the register is added when PC is not among the pin ports collected
			// above.
			Regex portRematch = new Regex(@"^(P[A-Z])(IO)?$");
			foreach (var reg in icModel.Regs)
			{
				var m = portRematch.Match(reg.Name);
				if (m.Success)
				{
					string portCode = m.Groups[1].Value;
					if (!portKeys.Contains(portCode))
					{
						int regAddress = StringUtils.ParseInteger(reg.Address, 1024);
						// A later register with the same address replaces the earlier entry.
						result[regAddress] = new PortRegister(reg.Name, regAddress);
					}
				}
			}
			return result;
		}
	}
}
