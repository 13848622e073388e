/*
 * Declares four windows built on IWindow, NY2AAWindow, NY2BAWindow, NY2CAWindow and NY2DAWindow.
 * Each constructor only loads its own XAML, and all event forwarding, timer, title and unlock
 * behaviour comes from the shared base class.
 */
using System.Windows;
using Quaneno.QTone.Core;
using Quaneno.Gui;
using Quaneno.Gui.Properties;
using Quaneno.Gui.Wpf;
using Quaneno.Tools;
using Quaneno.Core;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    #region IWindow

    public partial class NY2AAWindow : IWindow
    {
        public NY2AAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY2BAWindow : IWindow
    {
        public NY2BAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY2CAWindow : IWindow
    {
        public NY2CAWindow()
        {
            InitializeComponent();
        }

    }

    public partial class NY2DAWindow : IWindow
    {
        public NY2DAWindow()
        {
            InitializeComponent();
        }
    }

    #endregion
}
