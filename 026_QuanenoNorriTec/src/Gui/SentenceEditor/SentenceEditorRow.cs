using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.SentenceEditor
{
    /// <summary>
    /// One row of the script editor: the pin's name and, beside it, one SentenceEditPanel for each
    /// sentence of the pin's script. An edit in a sentence panel is passed on as ContentChanged
    /// with the script before the edit (the edited sentence in its old form) and the script
    /// itself.
    /// </summary>
    public class SentenceEditorControl : Panel
    {
        public event EventHandler<SentenceEditorEventArgs> ContentChanged;
        public event EventHandler FocusChanged;

        private readonly Label nameLabel;
        private readonly List<SentenceEditPanel> sentencePanels = new List<SentenceEditPanel>();

        /// <summary>
        /// Name of the pin whose script the row shows, the script's Name.
        /// </summary>
        public string PinName { get; private set; } = string.Empty;

        public IScript Script { get; private set; }

        public SentenceEditorControl()
        {
            Height = 80;
            BorderStyle = BorderStyle.FixedSingle;
            nameLabel = new Label();
            nameLabel.Location = new Point(3, 3);
            nameLabel.Size = new Size(60, Height - 8);
            nameLabel.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(nameLabel);
        }

        public void LoadData(IScript Script)
        {
            this.Script = Script;
            PinName = Script.Name;
            string text = ChipSpecification.GetPinText(Script.Name);
            nameLabel.Text = text != string.Empty ? text : Script.Name;

            foreach (SentenceEditPanel panel in sentencePanels)
            {
                Controls.Remove(panel);
                panel.Dispose();
            }
            sentencePanels.Clear();

            foreach (ISentenceGroup group in Script.SentenceGroup)
            {
                foreach (ISentence sentence in group.Sentences)
                {
                    SentenceEditPanel panel = new SentenceEditPanel(sentence);
                    panel.ContentChanged += sentencePanel_ContentChanged;
                    panel.FocusChanged += sentencePanel_FocusChanged;
                    sentencePanels.Add(panel);
                    Controls.Add(panel);
                    panel.ReloadContent(sentence);
                }
            }
            Positioner();
        }

        public void RefreshPreview()
        {
            foreach (SentenceEditPanel panel in sentencePanels)
            {
                panel.RefreshPreview();
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            Positioner();
            base.OnResize(eventargs);
        }

        /// <summary>
        /// The sentence panels share the width right of the name, side by side.
        /// </summary>
        private void Positioner()
        {
            if (nameLabel == null)
                return;
            nameLabel.Height = Height - 8;
            if (sentencePanels.Count == 0)
                return;
            int left = nameLabel.Right + 3;
            int width = Math.Max(1, (Width - left - 3) / sentencePanels.Count);
            for (int i = 0; i < sentencePanels.Count; i++)
            {
                sentencePanels[i].Location = new Point(left + i * width, 3);
                sentencePanels[i].Size = new Size(width - 3, Height - 8);
            }
        }

        private void sentencePanel_FocusChanged(object sender, EventArgs e)
        {
            if (FocusChanged != null)
                FocusChanged(this, e);
        }

        private void sentencePanel_ContentChanged(object sender, SentenceEditPanelEventArgs e)
        {
            if (ContentChanged == null)
                return;
            SentenceEditorEventArgs args = new SentenceEditorEventArgs();
            args.EditAction = e.EditAction;
            args.OriginalScript = CopyScript(e.NewContent, e.OldContent);
            args.ChangedScript = Script;
            ContentChanged(this, args);
        }

        /// <summary>
        /// A copy of the script's structure in which the sentence named like changed is replaced
        /// by original.
        /// </summary>
        private IScript CopyScript(ISentence changed, ISentence original)
        {
            DefaultScript copy = new DefaultScript(Script.Name);
            foreach (ISentenceGroup group in Script.SentenceGroup)
            {
                DefaultSentenceGroup groupCopy = new DefaultSentenceGroup(group.Name);
                groupCopy.StartSentenceName = group.StartSentenceName;
                groupCopy.EndSentenceName = group.EndSentenceName;
                foreach (ISentence sentence in group.Sentences)
                {
                    bool isEdited = changed != null && original != null && sentence.Name == changed.Name;
                    groupCopy.Sentences.Add(isEdited ? original : sentence);
                }
                copy.SentenceGroup.Add(groupCopy);
            }
            return copy;
        }
    }
}
