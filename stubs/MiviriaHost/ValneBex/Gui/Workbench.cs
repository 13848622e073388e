// Stand-in for the IDE host (not in this project): its workbench. DefaultWorkbench holds the pads
// (by descriptor) and the view contents (editors) of the stand-in host, tells which content is active
// and which pads are shown; WorkbenchSingleton hands it, and the main form, to the add-ins.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Miviria.ValneBex.Gui
{
    /// <summary>
    /// The content of a pad: a plain control.
    /// </summary>
    public interface IPadContent : IDisposable
    {
        Control Control { get; }

        void RedrawContent();
    }

    public abstract class AbstractPadContent : IPadContent
    {
        public abstract Control Control { get; }

        /// <summary>
        /// The workbench's descriptor of this pad.
        /// </summary>
        public PadDescriptor PadDescriptor
        {
            get { return WorkbenchSingleton.Workbench.GetPad(GetType()); }
        }

        public virtual void RedrawContent()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public interface IWorkbenchWindow
    {
        object ActiveViewContent { get; }
    }

    public interface IWorkbenchLayout
    {
        bool IsVisible(PadDescriptor padContent);
    }

    public interface IWorkbench
    {
        event EventHandler ActiveContentChanged;

        object ActiveContent { get; }

        IWorkbenchWindow ActiveWorkbenchWindow { get; }

        IWorkbenchLayout WorkbenchLayout { get; }

        PadDescriptor GetPad(Type type);
    }

    /// <summary>
    /// The workbench of the stand-in host.
    /// </summary>
    public class DefaultWorkbench : IWorkbench, IWorkbenchLayout
    {
        private readonly List<PadDescriptor> pads = new List<PadDescriptor>();
        private readonly List<PadDescriptor> shownPads = new List<PadDescriptor>();
        private readonly List<object> viewContents = new List<object>();
        private WorkbenchWindow activeWindow;

        public event EventHandler ActiveContentChanged;

        public object ActiveContent
        {
            get { return activeWindow == null ? null : activeWindow.ActiveViewContent; }
        }

        public IWorkbenchWindow ActiveWorkbenchWindow
        {
            get { return activeWindow; }
        }

        public IWorkbenchLayout WorkbenchLayout
        {
            get { return this; }
        }

        public IList<object> ViewContents
        {
            get { return viewContents.AsReadOnly(); }
        }

        public PadDescriptor GetPad(Type type)
        {
            foreach (PadDescriptor pad in pads)
            {
                if (pad.Class == type)
                {
                    return pad;
                }
            }
            return null;
        }

        public void AddPad(PadDescriptor pad)
        {
            pads.Add(pad);
        }

        /// <summary>
        /// Shows the pad (creating its content) in the host's layout.
        /// </summary>
        public void ShowPad(PadDescriptor pad)
        {
            pad.CreatePad();
            if (!shownPads.Contains(pad))
            {
                shownPads.Add(pad);
            }
        }

        public bool IsVisible(PadDescriptor padContent)
        {
            return shownPads.Contains(padContent);
        }

        /// <summary>
        /// Shows a view content (e.g. an editor) and makes it the active content.
        /// </summary>
        public void ShowView(object content)
        {
            if (!viewContents.Contains(content))
            {
                viewContents.Add(content);
            }
            activeWindow = new WorkbenchWindow(content);
            EventHandler handler = ActiveContentChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private sealed class WorkbenchWindow : IWorkbenchWindow
        {
            public WorkbenchWindow(object content)
            {
                ActiveViewContent = content;
            }

            public object ActiveViewContent { get; private set; }
        }
    }

    public static class WorkbenchSingleton
    {
        public static IWorkbench Workbench { get; set; }

        public static Form MainForm { get; set; }

        public static bool InvokeRequired
        {
            get { return MainForm != null && MainForm.InvokeRequired; }
        }

        /// <summary>
        /// Runs the method on the main form's thread without waiting, or at once when there is no
        /// main form window.
        /// </summary>
        public static void SafeThreadAsyncCall(Action method)
        {
            if (MainForm != null && MainForm.IsHandleCreated)
            {
                MainForm.BeginInvoke(method);
            }
            else
            {
                method();
            }
        }
    }

    /// <summary>
    /// Tree node of the host's tree views; its fonts are shared by the add-ins' lists.
    /// </summary>
    public class ExtTreeNode : TreeNode
    {
        public static readonly Font RegularBigFont = new Font("Tahoma", 9);
    }
}
