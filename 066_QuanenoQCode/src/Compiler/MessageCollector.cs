/*
 * Builds compiler messages from ids, keeps them in arrival order and notifies listeners. Each Add
 * overload fetches the format text for its id from the message provider. MessageIdConverter then
 * turns the location, format, id, current Body and arguments into a QCodeMessage, which is
 * appended before MessageAdded is raised, followed by the event for its severity. Body is passed
 * to every conversion, so messages added before it is assigned are converted with whatever value
 * it held then.
 */
using System.Collections;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Messages;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class MessageCollector : IEnumerable<QCodeMessage>
    {
        private readonly IMessageProvider messageProvider;
        private readonly List<QCodeMessage> msgs = new List<QCodeMessage>();
        private IMicronMaskRom body;
        private ChipGroup chipGroup;

        public MessageCollector(IMessageProvider messageProvider)
        {
            this.messageProvider = messageProvider;
        }

        public IMicronMaskRom Body
        {
            get => body;
            // Setting Body also recomputes chipGroup through Utility.GetChipGroup, so assign
            // through the property rather than the field to keep both in step.
            set
            {
                body = value;
                chipGroup = Util.Utility.GetChipGroup(value);
            }
        }

        public int Count => msgs.Count;

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var msg in msgs)
                yield return msg;
        }

        IEnumerator<QCodeMessage> IEnumerable<QCodeMessage>.GetEnumerator()
        {
            foreach (var msg in msgs)
                yield return msg;
        }

        public event QCodeMessageHandler ErrorAdded;
        public event QCodeMessageHandler InfoAdded;
        public event QCodeMessageHandler MessageAdded;
        public event QCodeMessageHandler WarningAdded;

        internal void Add(ITextLocation location, QCodeErrorId id, params object[] parameters)
        {
            var format = messageProvider.GetMessage(id);
            var message = MessageIdConverter.Convert(location, format, id, body, parameters);
            // The message is stored before any handler runs, so Count and enumeration inside a
            // handler already include it.
            msgs.Add(message);
            OnMessageAdded(message);

            if (ErrorAdded != null)
                ErrorAdded(message);
        }

        internal void Add(
            ITextLocation location, QCodeWarningId id,
            params object[] parameters)
        {
            var format = messageProvider.GetMessage(id);
            var message = MessageIdConverter.Convert(location, format, id, body, parameters);
            msgs.Add(message);
            OnMessageAdded(message);

            if (WarningAdded != null)
                WarningAdded(message);
        }

        internal void Add(ITextLocation location, QCodeInfoId id, params object[] parameters)
        {
            var format = messageProvider.GetMessage(id);
            var message = MessageIdConverter.Convert(location, format, id, Body, parameters);
            msgs.Add(message);
            OnMessageAdded(message);

            if (InfoAdded != null)
                InfoAdded(message);
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread; if a MessageAdded handler throws, the
        /// severity-specific event is not raised.
        /// </summary>
        private void OnMessageAdded(QCodeMessage msg)
        {
            if (MessageAdded != null)
                MessageAdded(msg);
        }
    }
}
