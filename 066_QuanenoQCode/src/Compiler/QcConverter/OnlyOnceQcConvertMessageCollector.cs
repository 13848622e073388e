/*
 * Wraps another collector. Add forwards calls unchanged, and each read of Messages rebuilds a list
 * from the wrapped collector in which repeated texts collapse into one entry that ends with a
 * newline and the provider's EXTRA_OCCURRED_MULTIPLE_TIMES text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.QcConverter
{
	internal class OnlyOnceQcConvertMessageCollector : IQcConvertMessageCollector
	{
		IQcConvertMessageCollector target;
		IMessageProvider provider;

		public OnlyOnceQcConvertMessageCollector(IQcConvertMessageCollector mc, IMessageProvider provider)
		{
			this.target = mc;
			this.provider = provider;
		}

		public IEnumerable<QcConvertMessage> Messages
		{
			get
			{
				return this.getMessages();
			}
		}

		public void Add(ITextLocation location, QcConvertMessageSeverity severity, QCodeConvInfoId id, params object[] args)
		{
			this.target.Add(location, severity, id, args);
		}

		IEnumerable<QcConvertMessage> getMessages()
		{
			List<QcConvertMessage> newMessages = new List<QcConvertMessage>();
			List<string> occurredMessages = new List<string>();

			foreach (QcConvertMessage message in target.Messages)
			{
				QcConvertMessage msg = message;
				// 不重複的加入
				if (occurredMessages.Contains(msg.Message))
					continue;

				// For the texts A, A, A: the second A replaces the first with A plus the extra
				// text, takes the second's location and moves to the end of the list; the third A
				// is then skipped through occurredMessages.
				if (newMessages.Any(o => string.Compare(o.Message, msg.Message, true) == 0))
				{
					QcConvertMessage target = newMessages.First(o => string.Compare(o.Message, msg.Message, true) == 0);
					// Matching against newMessages ignores case, while the occurredMessages check
					// compares texts exactly.
					string cat = Environment.NewLine + this.provider.GetMessage(QCodeConvInfoId.EXTRA_OCCURRED_MULTIPLE_TIMES);
					if ( ! target.Message.EndsWith(cat) )
					{
						occurredMessages.Add(msg.Message);
						newMessages.Remove(target);
						newMessages.Add(new QcConvertMessage(msg.SourceLocation, msg.Severity, msg.Message + cat));
					}
				}
				else
				{
					newMessages.Add(msg);
				}
			}

			return newMessages;
		}
	}
}
