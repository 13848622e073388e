/*
 * Turns the SPI encoder tool's standard output into typed callbacks for subclasses, and puts the
 * UI culture on its command line. Each non-empty stdout line goes to a SpiEncoderConsoleParser,
 * which calls back into the nested MessageHandler. That handler forwards every message kind to
 * StdOutImpl, and sends message and return-file kinds to the abstract StdOutWrite overloads first.
 * The handler keeps the current Process in a field that StdOut sets before each parse, so
 * StdOutWrite implementations can write to that process's standard input. Stderr lines are echoed
 * to the console error stream instead of being parsed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public abstract class AbstractSpiEncoderInvokeParameter : AbstractInvokeParameter
	{
		readonly IConsoleMessageParser _consoleParser;
		readonly MessageHandler _messageHandler;

		protected AbstractSpiEncoderInvokeParameter(CultureInfo? uiCulture = null)
		{
			// With no culture given, en-US is used, so the switch always carries a culture name.
			this.UiCulture = uiCulture ?? new CultureInfo("en-US");
			_messageHandler = new MessageHandler(this);
			_consoleParser = new SpiEncoderConsoleParser(_messageHandler);
		}

		internal CultureInfo UiCulture { get; }

		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			// The leading space lets subclasses put a path or switch in front of this text, e.g. '
			// /l en-US' by default.
			cmds.Append(" /l " + UiCulture.Name);

			return cmds.ToString();
		}

		internal override bool IsSupport(ToolId id)
		{
			return (id == ToolId.SPI_Encoder);
		}

		internal override void PostExecute(IToolInfo toolInfo)
		{ }

		internal override void PreExecute(IToolInfo toolInfo)
		{ }

		internal override void StdErr(Process proc, string lineText)
		{
			if (string.IsNullOrEmpty(lineText))
			{
				return;
			}

			Console.Error.WriteLine(lineText);
		}

		internal override void StdOut(Process proc, string lineText)
		{
			if (string.IsNullOrEmpty(lineText))
			{
				return;
			}

			// The process must be stored before parsing, because the handler callbacks reach it
			// only through this field.
			_messageHandler.proc = proc;
			_consoleParser.Parse(lineText);
		}

		protected virtual void StdOutImpl(IConsoleMessage message)
		{ }

		protected abstract void StdOutWrite(Process proc, SpiEncoderConsoleReturnFile msg);
		protected abstract void StdOutWrite(Process proc, SpiEncoderMessage spiEncoderMessage);

		class MessageHandler : ISpiEncoderConsoleMessageHandler
		{
			AbstractSpiEncoderInvokeParameter me;
			public Process proc = null!;

			public MessageHandler(AbstractSpiEncoderInvokeParameter me)
			{
				this.me = me;
			}

			public void Message(SpiEncoderMessage msg)
			{
				me.StdOutWrite(proc, msg);
				// StdOutWrite runs before StdOutImpl, so any reply to the tool is written before
				// the generic hook sees the message.
				me.StdOutImpl(msg);
			}

			public void ReturnFile(SpiEncoderConsoleReturnFile file)
			{
				me.StdOutWrite(proc, file);
				me.StdOutImpl(file);
			}

			public void Section(SpiEncoderConsoleSection msg)
			{
				me.StdOutImpl(msg);
			}

			public void SetChipFamily(SpiEncoderConsoleChipFamily msg)
			{
				me.StdOutImpl(msg);
			}

			public void SetFile(SpiEncoderConsoleSetFile file)
			{
				me.StdOutImpl(file);
			}

			public void Step(SpiEncoderConsoleStep msg)
			{
				me.StdOutImpl(msg);
			}
		}
	}
}
