/*
 * Declares one code-behind class per chip-series window, from NY3AA through NY4Plus, each naming
 * IWindow after the colon. Each class is partial: its other half, including InitializeComponent,
 * is generated from the XAML file of the same name. The constructor's only job is to call
 * InitializeComponent so that the window's elements exist.
 */
namespace Quaneno.QSpeech.Gui
{
    #region IWindow

    public partial class NY3AAWindow : IWindow
    {
        /// <summary>
        /// There is one window class per chip series. Each one only loads its own XAML, and all
        /// behaviour comes from IWindow.
        /// </summary>
        public NY3AAWindow()
        {
            // InitializeComponent creates the elements declared in the XAML and wires up their
            // names. Any statement added to one of these constructors that touches a named element
            // must therefore come after this call.
            InitializeComponent();
        }
    }

    public partial class NY3ABWindow : IWindow
    {
        public NY3ABWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3ACWindow : IWindow
    {
        public NY3ACWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3ADWindow : IWindow
    {
        public NY3ADWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3AEWindow : IWindow
    {
        public NY3AEWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3BAWindow : IWindow
    {
        public NY3BAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3BBWindow : IWindow
    {
        public NY3BBWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3BCWindow : IWindow
    {
        public NY3BCWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3CAWindow : IWindow
    {
        public NY3CAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3CBWindow : IWindow
    {
        public NY3CBWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3PEWindow : IWindow
    {
        /// <summary>
        /// Every class here repeats the same shape. A window for a new series needs its own XAML
        /// file plus a matching partial class of this form.
        /// </summary>
        public NY3PEWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3DAWindow : IWindow
    {
        public NY3DAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3DBWindow : IWindow
    {
        public NY3DBWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3PDWindow : IWindow
    {
        public NY3PDWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3LAWindow : IWindow
    {
        public NY3LAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3MAWindow : IWindow
    {
        public NY3MAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY3WAWindow : IWindow
    {
        public NY3WAWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY4ABWindow : IWindow
    {
        /// <summary>
        /// The NY4 windows are built the same way as the NY3 ones. Nothing in their code-behind
        /// tells the series apart, so any difference between them lies in their XAML or in IWindow.
        /// </summary>
        public NY4ABWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY4BBWindow : IWindow
    {
        public NY4BBWindow()
        {
            InitializeComponent();
        }
    }

    public partial class NY4PlusWindow : IWindow
    {
        public NY4PlusWindow()
        {
            InitializeComponent();
        }
    }

    #endregion
}
