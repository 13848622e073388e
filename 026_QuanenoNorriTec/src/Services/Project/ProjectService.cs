/*
 * Event-argument types that hand handlers a sentence, a sentence number, or a pin name paired with
 * text.
 */
using System;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Services.Project
{
    public class SentenceEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to a new DefaultSentence, so the parameterless constructor leaves Sentence
        /// non-null.
        /// </summary>
        public ISentence Sentence { get; set; } = new DefaultSentence();

        public SentenceEventArgs()
        {
        }

        public SentenceEventArgs(ISentence sentence)
        {
            Sentence = sentence;
        }
    }

    public class SentenceNumberEventArgs : EventArgs
    {
        public int SentenceNumber { get; set; }

        public SentenceNumberEventArgs()
        {
        }

        public SentenceNumberEventArgs(int sentenceNumber)
        {
            SentenceNumber = sentenceNumber;
        }
    }

    public class TriggerFunEventArgs : EventArgs
    {
        public PinNames PinName { get; set; }
        /// <summary>
        /// Starts empty, but the constructor overwrites it with whatever text is passed, null
        /// included.
        /// </summary>
        public string Text { get; set; } = string.Empty;

        public TriggerFunEventArgs(PinNames pinName, string text)
        {
            PinName = pinName;
            Text = text;
        }
    }
}
