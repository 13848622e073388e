/*
 * Scrollable panel showing one SentenceEditorControl row per IScript, with its own vertical
 * scrollbar kept as child 0. Rows come from LoadData or the ProjectLoaded event, and Positioner
 * stacks them by scrollbar value. Each row's ContentChanged becomes an undo record on the
 * UndoManager and re-raises this control's ContentChanged. Layout assumes the scrollbar is
 * Controls[0] and that every row is as tall as Controls[1].
 */
namespace Quaneno.NorriTec.Gui.ScriptEditor {
    #region using directives
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Quaneno.Tools;

    using Quaneno.Undo;

    using Quaneno.NorriTec.Gui.SentenceEditor;
    using Quaneno.NorriTec.Core;

    using Point = System.Drawing.Point;

    #endregion

    public class ScriptEditorControl : Panel {
        #region Components
        /// <summary>
        /// The list is assigned, not copied. After ProjectLoaded it is the project's Pins list
        /// itself, so the Clear in ProjectClosed empties that list too.
        /// </summary>
        List<IScript> scriptsData = new List<IScript>();

        readonly Brush backgroundColor;
        readonly Pen borderColor;
        readonly VScrollBar vScrollBar;
        #endregion

        #region Private variables
        /// <summary>
        /// A field rather than a local; it serves as Positioner's loop counter.
        /// </summary>
        int i;
        /// <summary>
        /// Set to true by any row's FocusChanged; nothing in this class sets it back to false.
        /// </summary>
        bool focused;
        readonly UndoManager actionRecorder = new UndoManager(int.MaxValue);
        #endregion

        public List<IScript> Scripts {
            get { return scriptsData; }
            private set { scriptsData = value; }
        }

        public bool CanUndo {
            get { return actionRecorder.CanUndo; }
        }

        public bool CanRedo {
            get { return actionRecorder.CanRedo; }
        }
        
        /// <summary>
        /// Reports the row-focus flag instead of the window's real keyboard focus.
        /// </summary>
        public override bool Focused {
            get { return focused; }
        }

        public ScriptEditorControl () {
            // Paints only in WM_PAINT, with double buffering and a repaint on every resize.
            // Together with the empty OnPaintBackground this avoids flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            #region Color initializations
            backgroundColor = new SolidBrush(SystemColors.Control);
            borderColor = new Pen(SystemColors.ControlDark);

            vScrollBar = new VScrollBar();
            // Width and Height are still the default panel size here; OnResize corrects the
            // scrollbar once the real size is known.
            vScrollBar.Location = new Point(Width - vScrollBar.Width, 0);
            vScrollBar.Size = new Size(vScrollBar.Width, Height);
            vScrollBar.Enabled = false;
            vScrollBar.Scroll += vScrollBar_Scroll;
            // Added first so it is Controls[0]. ClearAll keeps index 0, and Positioner uses index
            // 1 as the first row.
            Controls.Add(vScrollBar);
            #endregion

            // Static events hold a reference to this control for as long as they stay subscribed.
            Services.Project.ProjectServices.ProjectLoaded += ProjectServices_ProjectLoaded;
            Services.Project.ProjectServices.ProjectClosed += ProjectServices_ProjectClosed;
            
        }

        void redoButton_Click (object sender, System.EventArgs e) {
            Redo();
        }

        void undoButton_Click (object sender, System.EventArgs e) {
            this.Undo();
        }

        public ScriptEditorControl (List<IScript> ScriptsData)
            : this() {
            LoadData(ScriptsData);
        }

        #region Override methods
        /// <summary>
        /// Left empty so the default background erase is skipped; OnPaint fills the whole area
        /// itself.
        /// </summary>
        protected override void OnPaintBackground (PaintEventArgs e) {
        }

        protected override void OnPaint (PaintEventArgs e) {
            e.Graphics.FillRectangle(backgroundColor, 0, 0, Width, Height);
            // Width-1 and Height-1 keep the 1-px border inside the client area, because
            // DrawRectangle covers one pixel beyond its size.
            e.Graphics.DrawRectangle(borderColor, 0, 0, Width - 1, Height - 1);
            base.OnPaint(e);
        }

        protected override void OnResize (System.EventArgs eventargs) {
            vScrollBar.Location = new Point(Width - vScrollBar.Width - 1, 1);
            vScrollBar.Size = new Size(vScrollBar.Width, Height - 2);
            Positioner();
            base.OnResize(eventargs);
        }
        #endregion

        #region Private methods
        #region Event
        void vScrollBar_Scroll (object sender, ScrollEventArgs e) {
            Positioner();
        }
        #endregion

        #region Method
        /// <summary>
        /// Linear search that stops at the first script whose Name matches. It returns false for an
        /// empty list.
        /// </summary>
        bool CheckPinExist (string PinName) {
            bool returnValue = false;

            foreach (var script in Scripts) {
                if (script.Name == PinName) {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Removes the old rows before rebuilding from the project's pins. With no pins, the rows
        /// stay cleared and the scrollbar stays disabled.
        /// </summary>
        void ProjectServices_ProjectLoaded (object sender, Services.Project.ProjectEventArgs e) {
            ClearAll();

            Scripts = e.Project.Pins;

            if (e.Project.Pins.Count > 0) {
                foreach (var script in e.Project.Pins) {
                    AddScript(script);
                }

                Positioner();
            }
        }

        void ProjectServices_ProjectClosed (object sender, Services.Project.ProjectEventArgs e) {
            ClearAll();
            Scripts.Clear();
        }

        /// <summary>
        /// Stacks the rows, assuming each has the first row's height h, starting at -Value*h.
        /// Example: h = 30, 10 rows, panel height 200. That gives 11 controls and 10*30 = 300 &gt;
        /// 200, so the scrollbar is enabled with Maximum 9. At Value 3 the first row sits at y =
        /// -90.
        /// </summary>
        void Positioner () {
            // Only the scrollbar is present, so there are no rows to place.
            if (Controls.Count <= 1)
                return;

            int position = -1 * vScrollBar.Value * Controls[1].Height;

            for (i = 0; i < Controls.Count; i++) {
                if (Controls[i] is VScrollBar) {
                    vScrollBar.Location = new Point(Width - vScrollBar.Width - 1, 1);
                    vScrollBar.Size = new Size(vScrollBar.Width, Height - 2);
                }
                else {
                    Controls[i].Location = new Point(0, position);
                    Controls[i].Size = new Size(Width - vScrollBar.Width - 1, Controls[i].Height);
                    position += Controls[i].Height;
                }
            }

            // With LargeChange 1, the highest reachable value equals Maximum (row count minus 1),
            // so every row can be scrolled to the top one row at a time.
            if ((Controls.Count - 1) * Controls[1].Height > Height) {
                vScrollBar.Enabled = true;
                vScrollBar.Maximum = Controls.Count - 2;
                vScrollBar.SmallChange = 1;
                vScrollBar.LargeChange = 1;
            }
            else {
                vScrollBar.Enabled = false;
                // When everything fits, the scroll value resets to 0 and the method runs again so
                // the rows return to the top. The second pass stops here because the value is then
                // 0.
                if (vScrollBar.Value != 0) {
                    vScrollBar.Value = 0;
                    Positioner();
                }
            }
        }

        /// <summary>
        /// Creates a row as wide as the area left of the scrollbar. It is not positioned until
        /// Positioner runs, which both callers do after adding.
        /// </summary>
        void AddScript (IScript Script) {
            var sentenceEditor = new SentenceEditorControl();
            sentenceEditor.Size = new Size(Width - vScrollBar.Width - 1, sentenceEditor.Height);

            sentenceEditor.LoadData(Script);

            sentenceEditor.ContentChanged += sentenceEditor_ContentChanged;
            sentenceEditor.FocusChanged += sentenceEditor_FocusChanged;
            Controls.Add(sentenceEditor);
        }

        void sentenceEditor_FocusChanged (object sender, System.EventArgs e) {
            focused = true;
        }

        /// <summary>
        /// Add, Remove and Drag each push one matching undo record. Any other EditType pushes
        /// nothing but still raises ContentChanged, with null EventArgs.
        /// </summary>
        void sentenceEditor_ContentChanged (object sender, SentenceEditorEventArgs e) {
            switch (e.EditAction) {
                case Quaneno.NorriTec.Gui.SentenceEditor.EditType.Add:
                    AddDataUndo addAction = new AddDataUndo(this, e.OriginalScript, e.ChangedScript);
                    actionRecorder.Push(addAction);
                    break;

                case Quaneno.NorriTec.Gui.SentenceEditor.EditType.Remove:
                    RemoveDataUndo removeAction = new RemoveDataUndo(this, e.OriginalScript, e.ChangedScript);
                    actionRecorder.Push(removeAction);
                    break;

                case Quaneno.NorriTec.Gui.SentenceEditor.EditType.Drag:
                    DragDataUndo dragAction = new DragDataUndo(this, e.OriginalScript, e.ChangedScript);
                    actionRecorder.Push(dragAction);
                    break;
            }

            if (ContentChanged != null) {
                ContentChanged(this, null);
            }
        }

        /// <summary>
        /// Removes children from the end and stops at one, keeping the scrollbar at index 0.
        /// </summary>
        void ClearAll () {
            while (Controls.Count > 1) {
                Controls.RemoveAt(Controls.Count - 1);
            }

            vScrollBar.Enabled = false;
        }
        #endregion
        #endregion

        #region Public methods
        internal void AddScriptData (IScript ScriptData) {
        }

        internal void RemoveScriptData (IScript ScriptData) {
        }

        internal void ReplaceScriptData (IScript ScriptData) {
            foreach (var control in Controls) {
                if (control is SentenceEditorControl) {
                    if ((control as SentenceEditorControl).PinName == ScriptData.Name) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the list reference, rebuilds every row and lays them out. The undo history is
        /// left as it is.
        /// </summary>
        public void LoadData (List<IScript> ScriptsData) {
            ClearAll();

            Scripts = ScriptsData;

            foreach (var script in Scripts) {
                AddScript(script);
            }

            Positioner();
        }

        /// <summary>
        /// Does nothing when the UndoManager reports nothing to undo; Redo follows the same rule.
        /// </summary>
        public void Undo () {
            if (actionRecorder.CanUndo) {
                actionRecorder.Undo();
            }
        }

        public void Redo () {
            if (actionRecorder.CanRedo) {
                actionRecorder.Redo();
            }
        }

        /// <summary>
        /// Forwards the refresh to every row; the scrollbar is skipped by the type check.
        /// </summary>
        public void RefreshPreview () {
            foreach (var control in Controls) {
                if (control is SentenceEditorControl) {
                    (control as SentenceEditorControl).RefreshPreview();
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from the current Scripts list. The same list is passed back in, so the
        /// data is unchanged.
        /// </summary>
        public void ReloadSeneteces () {
            LoadData(Scripts);
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Raised after every row edit, with null EventArgs.
        /// </summary>
        public event System.EventHandler ContentChanged;
        #endregion
    }
}
