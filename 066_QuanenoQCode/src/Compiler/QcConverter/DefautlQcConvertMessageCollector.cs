/*
 * Turns message ids into text through an IMessageProvider and keeps every resulting
 * QcConvertMessage in the order it arrived, without removing duplicates.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.QcConverter
{
	internal class DefautlQcConvertMessageCollector : IQcConvertMessageCollector
	{
		public IEnumerable<QcConvertMessage> Messages
		{
			get
			{
				return this.messages;
			}
		}

		public IMaskRom TargetBody { get; set; }
		List<QcConvertMessage> messages = new List<QcConvertMessage>();
		IMessageProvider provider;

		public DefautlQcConvertMessageCollector(IMessageProvider provider)
		{
			this.provider = provider;
		}

		public void Add(ITextLocation location, QcConvertMessageSeverity severity, QCodeConvInfoId id, params object[] args)
		{
			string msg = getMessageById(id);
			// TargetBody must be set before Add is called, because its family description and its
			// id are passed to Inject for the message template.
			msg = msg.Inject(new
			{
				family = EnumEx.GetDescription(TargetBody.Family),
				MKsn = TargetBody.Id.ToString()
			});

			// Formatting runs only when arguments are given, so a template used without arguments
			// keeps any braces as written.
			if (args.Any())
			{
				msg = string.Format(msg, args);
			}

			this.messages.Add(new QcConvertMessage(location, severity, msg));
		}

		string getMessageById(QCodeConvInfoId id)
		{
			return this.provider.GetMessage(id);
		}
	}
}
