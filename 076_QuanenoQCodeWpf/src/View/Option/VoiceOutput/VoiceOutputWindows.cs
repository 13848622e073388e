/*
 * Code-behind for seven dialog windows of the same shape. Each constructor only loads its XAML
 * layout, and none of the windows defines an event handler or a field, so the classes differ only
 * in the layout they load.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.VoiceOutput
{
    /// <summary>Its layout is IxbeZoVoiceOutputWindow.xaml.</summary>
    public partial class IxbeZoVoiceOutputWindow : Window
    {
        public IxbeZoVoiceOutputWindow()
        {
            // InitializeComponent, generated from the XAML, creates the controls and connects the
            // names the markup declares. Until it has run, the window has no content, so it must
            // come first in every constructor.
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NX1EFVoiceOutputWindow.xaml.</summary>
    public partial class NX1EFVoiceOutputWindow : Window
    {
        public NX1EFVoiceOutputWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NX1VoiceOutputWindow.xaml.</summary>
    public partial class NX1VoiceOutputWindow : Window
    {
        public NX1VoiceOutputWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NY5VoiceOutputWindow.xaml.</summary>
    public partial class NY5VoiceOutputWindow : Window
    {
        public NY5VoiceOutputWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NY6VoiceOutputWindow.xaml.</summary>
    public partial class NY6VoiceOutputWindow : Window
    {
        public NY6VoiceOutputWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NY7VoiceOutputWindow.xaml.</summary>
    public partial class NY7VoiceOutputWindow : Window
    {
        public NY7VoiceOutputWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is VoiceOutputWindow_NY4.xaml.</summary>
    public partial class VoiceOutputWindow_NY4 : Window
    {
        public VoiceOutputWindow_NY4()
        {
            InitializeComponent();
        }
    }
}
