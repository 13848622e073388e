/*
 * Shows an About window whose texts and images come either from the caller or from the host
 * assembly's custom attributes. Every displayed string and the built-in company image pass through
 * a ResourceModeHelper built from an optional XmlDocument, which can substitute each one before it
 * is shown. The values are stored in dependency properties that the XAML binds to. The Loaded
 * handler fills these properties. OnSourceInitialized then restyles the native window frame and
 * system menu once the window handle exists. The tool logo is resolved from a
 * ProductLogoIconAttribute, which may name another DLL or EXE that is loaded from disk and
 * searched for an Icon resource.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml;
using Quaneno.Core;
using Quaneno.Globalization;
using IO = System.IO.Path;
using UriKind = System.UriKind;

namespace Quaneno.Gui
{
    // Interaction logic for AboutDialogWpf.xaml
    public partial class AboutDialogWpf
    {
        #region Fields

        /// <summary>
        /// Base64 text of the default company image. It also serves as the lookup key for
        /// replacement, and GetIsQuanenoCompanyImage compares against it.
        /// </summary>
        private const string NyImageString = "/9j/4AAQSkZJRgABAAEAYABgAAD/4QB2RXhpZgAATU0AKgAAAAgAAYdpAAQAAAABAAAAGgAAAAAAAZKGAAcAAABAAAAALAAAAABVTklDT0RFAABMAEUAQQBEACAAVABlAGMAaABuAG8AbABvAGcAaQBlAHMAIABJAG4AYwAuACAAVgAxAC4AMAAxAAD//gAfTEVBRCBUZWNobm9sb2dpZXMgSW5jLiBWMS4wMQD/2wBDAAgGBgcGBQgHBwcKCQgKDRYODQwMDRsTFBAWIBwiIR8cHx4jKDMrIyYwJh4fLD0tMDU2OTo5Iis/Qz44QzM4OTf/2wBDAQkKCg0LDRoODho3JB8kNzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzc3Nzf/wAARCAAqASQDAREAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD2bxP4lsPCmiy6lqD/ACL8qRr96RuyitKVOVSXLED5+u/F+v8AxA1yW3kupLeAQTSQWsDFVUpGzDOPvHjqf0r1lShQjcex1vwK1mS6l1jSLud5dyLMgdiePut/Na58bC1pIGYHgW/vPDnxfGl3d1M8Rnls2DuSD12nn3C/nW1eKnQ5kvMD3bxS7R+EtZdGKutlMQwOCDsNeXS+Neojxr4efF66s7mHSvEtwZ7RyFju35eI9tx7r79RXo4jCJrmhuOx70CGUFSCDyCK8oQtABQBwvj34kxeBdQ063m01rqO7DMzrLtKAEA8YOevqKQ7F/xZ44tvDnhCLxFbQDULeZkEYWTYGDdDnBpiOi027/tDS7S92bPtEKS7c527gDjP40AWaACgAoAKACgAoAKAKeq6na6LpVzqV65S2tkLyEKSQB7CgCv4d1y38SaDa6vaxyRwXIYosmN2AxXnH0oA1KACgAoAKACgAoAKACgAoAKACgAoAKACgAoAKAPmb4v+JZNc8ZzWSSE2enHyY1B4L/xn654/CvawlPkp36saKvwkUP8AEnTFYZUiUEHv+7aqxX8JjNDwUx8I/GYae52x/aZLM57qxIX9dpqK372hf5iJfizbSaB8UI9UgG0zCK7Q9tynB/Vc/jSwr56PK/QEe4eILmO98BapdRHMc2nSSKfYxkivMpq1RLzEfIlfQFH0h8F/EsmteFH0+5k33GmsIwT1MZHy/lgj8BXjYynyTuuomek1xiCgDxf4w6fDq3jzwbp1wWEN1J5LlTggNIoOPzpMaOC8Q6hqPhvw3qfw/wBXDOba6Sa0lxwUyc49jnI98ikM9A8TSXHhmbwL4uhlkFosMNreIGO3aU4JHToW/IUxGho083i7406jfRzudK0OIQoFc7HkOR06HnefwFAdDC8C6K/xHvta8Q6xql9Fdw3Hl2ogmKfZ+Mgge3Ax7GgNiv4Du7xvhz8QGmvJZpYo5Nshckg+W/I9KANnRbuc/s43Vw1xIZhBP+8LndnzD3o6B1Ob1PxFqkHwu8FaVb3N0o1SSVbiSAkzOolxtU+p3dO+AKANLR7LVNA8aaRN4Y0bxJb6XK4iv4r+IlCCQN/U9iT7YoAyfEem6nbeK9XufF+k6zqFrJIxtbqxmOyBMnGBgjpjgkdKBm1Iun698DdREWvXuojTWMqmZfLkjYDAR+TuX5iev8qBHU/BnQrbT/BVrqkU1w01/H+8R5Mou13A2jt70IGejUxBQAUAFABQAUAFABQAUAFABQAUAFABQAUAFAHxlq0jy6zfSSffady2fUsc19HDSKKOr+EX/JTNK+kv/otq58X/AAWDNb4wWkmh/EmHVYBtM6R3Kn/bU4/9lB/Gowj56XKxI6T4220eq+FtC8Q24ymQuR/dkXcP/Qf1rHBvlnKDBG54U1T+1PgXcEtmS2sJ7ZvbahA/8d21lVjy4heqA+cq9gZ638ApHHiTVYx9xrQE/UOMfzNefjvgQme/V5QgoA5TxJ4Ii8ReJtD1p754H0mUSLGIwRJhg2Cc8fdoAq+PPhvp/jr7LLNcNZ3dvlRMiBiyH+EjjvyPx9aB7GN8T9R0PRfh8fDN/K8t5JaoloixnLsmAGz0HI55pAjV+E3hp/Dnge3FzEY729Y3EwYYYZ+6D9Fx+JNCBlOX4WNb63fXei+JL3SrLUG3XVrAoO7PXa2fl6nscZosFznPgvplveaL4t0udWNtNN5DDPJUqw6/ShAzWtvg9NDo11oj+LL5tJkyY7ZYwqqx5y3Pzc844GaLBc1rn4XadeeCNO8OzXs3m6czPb3iKFdGLE9PTnp7CiwXHaJ8Pbu01+DWNb8TXurz2y7YEZfLRfcgE7qAK118M7u21e9vvDfii70dL1t08CxiRSfbJGOp+lAXNDSPhvpekeDtR8PLPNKNRDfaLlsb2YjGQOgx6UwJfA/g6+8H2r2c2vS6hZhdsELQhBDySccnOc0COuoAKACgAoAKACgAoAKACgAoAKACgAoAKACgAoA+UfiPocmg+OtStypEU0huIT2Kvz+hyPwr3cPPnpplFz4Rf8lM0r6S/wDotqnF/wAFgz0b49aV52gabqir81tOYmP+y4/xUfnXJgZWk4iRDpn/ABVf7Pc9t9+4sYmUeoMTbh/47gU5fusVfuHU5/4W6pnwT4y0l2+7ZvcRj6xsrfyWtcTH95CXmB5RXeM96+A2hvbaTqGtSqR9qcQxZ7qucn8zj/gNeVjp3koLoJnr9eeIKAOX1nx9ouhaqNMvU1AXLHagisZZFkO3dhSqkNx6UAdDBOlxFFIjMvmIHVWG1sH1B5FAyrql1Y6fY3Oo3rr5VjG0sjbAzIoGScYz0FAXJ7W5ivLSK5guC0UiK6nAHBGRn04NId12JOqlhccDqeOKAuuxQvNUs9PvdPtJrtll1GQx24VAQ7BSx5A44BosF12LwRmJC3TEr1AC8fpRYfMuw0KzDK3hI9tv+FFg5l2F8mUkgXb8ey/4UWfcfNHsctbeOtEu9VisItUu8TzGCG5NqRbyyD+BZCu0ng96LPuHNH+X8zpvJkLFRfvuHUYXI/SlZ9w54/y/mN8qTn/iYvx14Tj9KLPuPnj/AC/mDQSqoY6lIAehKpz+lFn3Dnj/ACr8QNtOCAdSlBPQbU/wos+4/aR/lX4/5lLULqHStPlv73XHhtYiA8hVCAScAcL1yQKLPuHtIfyL8f8AMWCV7m6u7dNSu1a0KiRngVVORkbWK4bj06Ucr7j9pD+Rfj/mWPslxtDf2vNtPIO2PH/oNLlfcPaQ/kX4/wCZXv8AfpumXOo3Os3C2ttC00jLGhwigknAXngUcr7h7WH8i/H/ADK810YtCXWf7XvpLRollXyrZXcq2MYUJnuO1HK+4/aw/kX4/wCZeNldA4Otzg+myP8A+Jo5X3D2tP8AkX3v/MpXUr2dxbwy63eDz1dlkW3QooQZJZgmF49etHK+4/a0/wDn2vvf+Y+x3alYW99aeIp5La4UNE4jjAcHpjK0cr7h7an/AM+197/zINZuP7CsWvNQ8RXUcKsiEiGNjlmCjgLnqRRyy7h7an/z7X3v/Mv/ANl3/wD0Hbr/AL9Rf/E0uWX8w/bU/wDn2vvf+Yn9lah/0Hrv/v1F/wDE0csv5g9vS/59r73/AJif2VqH/Qfu/wDv1F/8RRyy/m/Ift6X/Ptfe/8AMP7K1H/oYLv/AL9Rf/EUcsv5vyD29L/n2vvf+ZJHp18i4bWrlznqY4/6LT5X3JdWm9qa+9/5nPfEbwJF400dfJKxanbZNvIejeqH2P6GuzD1/ZS12OY8b+GWnXmk/FrT7K/t3t7mLzQ0bjBH7tv85r0cTJSoNoZ7l8QtK/tjwFrFqFy4gMqD/aT5h/LFeXh5clRMR5r8BtQWVNa0SXBR1WdVPcfdb+a1246NuWaGzhtHkbwt4v1vTJTtU293ZNnv8jbf1Va6p/vIRl6MY3wN4C1HxnqKhEaDTY2/f3JHA/2V9W/lRWrxpLzA+otO0+20rTrews4hFbW6BI1HYCvElJyd2SWakAoA5fxLpN7f+KfCl5bQ74LG6lkuG3AbFMTKDz15I6UAcbL4P19/iRNqElvMytqa3UN/H5eEgCAeWWLbwOo2BcHOc0AQWHhHVovDeq6c/hcjWZNPu4ZtUN0o+1u7EoAAfmzkcvjbjFAEWpfD7VotO1az0rS/Kiu9KsYykcir5lwkuZCefvbe/f1oAuaj4I1O3u9aj0/Sg+ivqdpdfYI5FVbqJY8SqASB97BIOM4oALDwfry3umT29i2n2aarc3MFsZFJsYngKrwCRy/O1c4zQBmQ+Edcs9JzHYHQ7i00i6h1HUHnUi9lZflfKkscEFtzAEZxQBj6fbaZqLa01pDa6Tb2/h+B1kS5R40uEk3IxZSQCWUd8kdeTQB6j8OrW6uvC02s6ipivteka8kA6xowxGo+iBfzoAzvDFr4u0PT9H8MjQrUW1hJsl1KSZWjeEE8ogO4OcjrwDQBjaR4P1y31PTw2ktBqNtcXUl/qxlQi9jcPtUYO45yvDABdtAGQfCcXh218AWd1oBur2Z5mv7QOrNOwhPBLNtOB2zjjFAF638F63a2Gl/2roD6vZR2dzFHpwmQmzkeQtGTuYA4QhcgkrjigC9p/gPWI7/7ZqtnHqN7Z6FFDaySzHYbpd/HBB4BA3e55oA52H4f6/L4e8QwPoDR/arezkgtz5KAyxufMCqrYB2k4JOSOpoA377wjrM1zqlxDor/ANly39jcHTvMRTPbxw7Xixu28NjgnB20AFj4H1K4vdJ+16QItGGr3Fz9gkdWFtbtDtVSASMF+doyBmgDd0fw7qtp8HNQ0CW2K37Wt5DDCXB+8ZPLGc46Fe/FAGZqcHibWvhlceGR4WurS6jsYYkke4hKyOjICBhsjgE8+lAFS8+H95e6zPeT6SsrS+JVuDIzrk2ZQBu/3Seq9/SgBtn4F1hZNOtJdOAsILjVV8supRIpVIhGM9Dnp2oAw38Ba++j6PB/YM6xQ6YbRoE8ktFc7stKCXwu7j5xlhjpQBpa/wCCNcubvU1k0Z9TvZ7izlttSMyfu449gdOSCDkMcAYOc9qAPXrG5ubk3P2iye18qZo49zhvNQYw4x0B9DzxQBboAKACgAoAKAMrUbS2fWdKumt4muEkZVlKAuoKNkA9RWkW+VoDSmAaCQEAgqQQfpULcDyH4bWltb+LS0FvFExgcEogBI49K78Q24ajKPjDT7KTxvfO9pAzmVSSYwSeBV0pNU1qB7PY28FpYwwW0McMKKAqRqFVfoBXmybbuxFikAUAFABQAUAFABQAUAFAARkYPSgCsum2KQPAtlbrE5y6CJQrH1IxzQBZAAAAGAO1ABQAUANaNGdXZFLJ90kcj6UAOoAKACgAoAKACgAoAKACgAoAKACgAoAKACgAoA//2Q==";

        /// <summary>
        /// Backing field for ExecutingAssembly. It stays null until the getter first runs or a
        /// caller assigns it.
        /// </summary>
        private System.Reflection.Assembly _executingAssembly;

        /// <summary>
        /// Win32 values for the GetWindowLong/SetWindowLong index, the extended style bit and the
        /// SetWindowPos flags used in OnSourceInitialized.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 1;
        private const int SWP_NOSIZE = 1;
        private const int SWP_NOMOVE = 2;
        private const int SWP_NOZORDER = 4;
        private const int SWP_FRAMECHANGED = 32;
        /// <summary>
        /// WM_SETICON message id. Its wParam selects the big icon (1) or the small icon (0).
        /// </summary>
        private const uint WM_SETICON = 128u;
        /// <summary>
        /// System menu command ids (SC_*) that OnSourceInitialized greys out so the dialog cannot
        /// be sized, maximized, minimized or restored from its menu.
        /// </summary>
        private const int SC_SIZE = 61440;
        private const int SC_MAXIMIZE = 61488;
        private const int SC_MINIMIZE = 61472;
        private const int SC_RESTORE = 61728;
        /// <summary>
        /// MF_GRAYED | MF_DISABLED combine to 3, which both greys and disables a menu item in one
        /// EnableMenuItem call.
        /// </summary>
        private const int MF_GRAYED = 1;
        private const int MF_DISABLED = 2;

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty CompanyImageProperty = DependencyProperty.Register("CompanyImage", typeof(BitmapSource), typeof(AboutDialogWpf), new PropertyMetadata(null));

        public static readonly DependencyProperty ToolLogoProperty = DependencyProperty.Register("ToolLogo", typeof(BitmapSource), typeof(AboutDialogWpf), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register("TitleText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata("About"));

        public static readonly DependencyProperty ProductTextProperty = DependencyProperty.Register("ProductText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata("Product Name"));

        public static readonly DependencyProperty BuildTextProperty = DependencyProperty.Register("BuildText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata("Build"));

        public static readonly DependencyProperty CopyrightTextProperty = DependencyProperty.Register("CopyrightText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata("Copyright"));

        public static readonly DependencyProperty WebLinkTextProperty = DependencyProperty.Register("WebLinkText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty MailLinkTextProperty = DependencyProperty.Register("MailLinkText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty MailLinkUriProperty = DependencyProperty.Register("MailLinkUri", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty WebHeadTextProperty = DependencyProperty.Register("WebHeadText", typeof(string), typeof(AboutDialogWpf), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Set in Loaded to the inverse of GetIsQuanenoCompanyImage, so the view can tell a
        /// substituted company image from the built-in one.
        /// </summary>
        public static readonly DependencyProperty IsNotQuanenoCompanyImageProperty = DependencyProperty.Register("IsNotQuanenoCompanyImage", typeof(bool), typeof(AboutDialogWpf), new PropertyMetadata(false));

        #endregion

        #region Native Methods

        /// <summary>
        /// These imports use the int-based GetWindowLong/SetWindowLong entry points, so style
        /// values travel as 32-bit ints.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIdEnableItem, int uEnable);

        /// <summary>
        /// With bRevert false, GetSystemMenu returns the window's own system menu, so the
        /// EnableMenuItem calls change the menu the user actually sees.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        internal static extern IntPtr GetSystemMenu([In] IntPtr hWnd, [In] bool bRevert);

        #endregion

        #region Constructors

        /// <summary>
        /// AboutDialogWpf Constructor.
        /// </summary>
        public AboutDialogWpf()
            : this(null)
        {
        }

        /// <summary>
        /// AboutDialogWpf Constructor.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        public AboutDialogWpf(XmlDocument xmlDocument)
        {
            // Helper must exist before InitializeComponent and before Loaded, because Loaded reads
            // Helper.Items and calls Helper.Replace. The parameterless constructor passes null as
            // the document here.
            Helper = new ResourceModeHelper();
            Helper.AddResource(xmlDocument);
            // Builds the XAML tree, which wires the Loaded, KeyDown and hyperlink handlers to this
            // class.
            InitializeComponent();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Resource helper that replaces the dialog texts.
        /// </summary>
        internal ResourceModeHelper Helper { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or set the executing assembly. 
        /// So if the others dll want to used this dialog should get the executing Assembly(host).
        /// Or default Executing Assembly lib name is has Quaneno...Lib.
        /// </summary>
        public System.Reflection.Assembly ExecutingAssembly
        {
            // Lazily falls back to the process entry assembly and caches it. Assigning null clears
            // the cache, so the next read falls back to the entry assembly again. GetEntryAssembly
            // can itself return null when the process was not started from a managed executable.
            get { return _executingAssembly ?? (_executingAssembly = System.Reflection.Assembly.GetEntryAssembly()); }
            set { _executingAssembly = value; }
        }

        /// <summary>
        /// AboutDialogWpf ToolLogoIcon.
        /// </summary>
        public Icon ToolLogoIcon { get; set; }

        /// <summary>
        /// Gets or sets the CompanyImage (Quaneno icon).
        /// </summary>
        /// <returns>The CompanyImage is image ImageSource the UI will display.</returns>
        public BitmapSource CompanyImage
        {
            // The cast is safe because the property was registered with type BitmapSource. An
            // unset value reads as the null default.
            get { return (BitmapSource)GetValue(CompanyImageProperty); }
            set { SetValue(CompanyImageProperty, value); }
        }

        /// <summary>
        /// This Image is You want shows image.
        /// </summary>
        public BitmapSource ToolLogo
        {
            get { return (BitmapSource)GetValue(ToolLogoProperty); }
            set { SetValue(ToolLogoProperty, value); }
        }

        /// <summary>
        /// Title TextBlock shows text.
        /// </summary>
        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        /// <summary>
        /// Product TextBlock shows text.
        /// </summary>
        public string ProductText
        {
            get { return (string)GetValue(ProductTextProperty); }
            set { SetValue(ProductTextProperty, value); }
        }

        /// <summary>
        /// Build TextBlock shows text.
        /// </summary>
        public string BuildText
        {
            get { return (string)GetValue(BuildTextProperty); }
            set { SetValue(BuildTextProperty, value); }
        }

        /// <summary>
        /// Copyright TextBlock shows text.
        /// </summary>
        public string CopyrightText
        {
            get { return (string)GetValue(CopyrightTextProperty); }
            set { SetValue(CopyrightTextProperty, value); }
        }

        /// <summary>
        /// WebLink TextBlock shows text.
        /// And Also is Hyperlink NavigateUri.
        /// </summary>
        public string WebLinkText
        {
            get { return (string)GetValue(WebLinkTextProperty); }
            set { SetValue(WebLinkTextProperty, value); }
        }

        /// <summary>
        /// MailLink TextBlock shows text.
        /// </summary>
        public string MailLinkText
        {
            get { return (string)GetValue(MailLinkTextProperty); }
            set { SetValue(MailLinkTextProperty, value); }
        }

        /// <summary>
        /// MailLinkUri offers generate mail messages.
        /// </summary>
        public string MailLinkUri
        {
            get { return (string)GetValue(MailLinkUriProperty); }
            set { SetValue(MailLinkUriProperty, value); }
        }

        /// <summary>
        /// Web logo. Client can custom tools want show this Header web text.
        /// </summary>
        public string WebHeadText
        {
            get { return (string)GetValue(WebHeadTextProperty); }
            set { SetValue(WebHeadTextProperty, value); }
        }

        /// <summary>
        /// True when the caller has set the dialog texts itself: Loaded then keeps them and reads
        /// no product attributes from the assembly.
        /// </summary>
        public bool IsCustomAboutInfo { get; set; }

        /// <summary>
        /// True when the company image has been replaced by a custom one;
        /// false when the default company image is shown.
        /// </summary>
        public bool IsNotQuanenoCompanyImage
        {
            get { return (bool)GetValue(IsNotQuanenoCompanyImageProperty); }
            set { SetValue(IsNotQuanenoCompanyImageProperty, value); }
        }

        #endregion

        #region Private Methds

        /// <summary>
        /// Create hyperlink, and if not open link show error message.
        /// </summary>
        /// <param name="sender">object type.</param>
        /// <param name="e"><see cref="RequestNavigateEventArgs"/></param>
        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the clicked URI (web or mailto) through the operating system, using the
                // absolute form of the URI the hyperlink supplies.
                var process = new ProcessStartInfo(e.Uri.AbsoluteUri);
                Process.Start(process);
            }
            catch (Exception)
            {
                // Any failure to start the handler is shown to the user rather than thrown out of
                // the navigation event.
                MessageBox.Show("Unable to open link that was clicked.");
            }
        }

        /// <summary>
        /// AboutDialogWpf Loaded show.
        /// </summary>
        /// <param name="sender">object type.</param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for image source.")]
        private void WpfAboutDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // In custom mode the text properties stay as the caller set them (or their registered
            // defaults), and only the two images and the image flag are computed.
            if (IsCustomAboutInfo)
            {
                // The texts set by the caller stay; only the images are filled in.
                CompanyImage = GetCompanyImage(NyImageString, Helper);
                IsNotQuanenoCompanyImage = !GetIsQuanenoCompanyImage(NyImageString, Helper);
                // A ToolLogo set by the caller is kept. Otherwise ToolLogoIcon is rendered at
                // 100x100, and the result is null when no icon was given.
                ToolLogo = ToolLogo ?? IconConvertToBitmap(ToolLogoIcon, new System.Drawing.Size(100, 100));
                return;
            }

            var executingAssembly = ExecutingAssembly;
            var productName = executingAssembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            var productVesion = executingAssembly.GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true);
            var companyCopyright = executingAssembly.GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true);
            var productLogoIcon = executingAssembly.GetCustomAttributes(typeof(ProductLogoIconAttribute), true);
            // A missing required attribute surfaces as an ArgumentException from the Loaded event,
            // naming the attribute that is absent.
            if (productName == null || productName.Length == 0)
            {
                throw new ArgumentException(string.Format("{0}: QuanenoProductNameAttribute not set!", "AboutDialogWpf"));
            }

            if (productVesion == null || productVesion.Length == 0)
            {
                throw new ArgumentException(string.Format("{0}: QuanenoProductVersionAttribute not set!", "AboutDialogWpf"));
            }

            if (companyCopyright == null || companyCopyright.Length == 0)
            {
                throw new ArgumentException(string.Format("{0}: QuanenoCopyrightAttribute not set!", "AboutDialogWpf"));
            }

            // The as casts yield null for an unexpected attribute type. The Get*String helpers
            // then return an empty string instead of failing.
            var productNameAttribute = productName[0] as QuanenoProductNameAttribute;
            var productVersionAttribute = productVesion[0] as QuanenoProductVersionAttribute;
            var copyrightAttribute = companyCopyright[0] as QuanenoCopyrightAttribute;
            // Returns null when there is no ProductLogoIconAttribute, which makes GetToolLogoIcon
            // return null.
            var productLogolAttribute = productLogoIcon.Length != 0 ? productLogoIcon[0] as ProductLogoIconAttribute : null;

            var help = Helper;
            var productString = GetProductString(productNameAttribute, help);
            var buildString = GetBuildString(productVersionAttribute);
            var copyrightString = GetCopyrightString(copyrightAttribute, help);
            // The default web, mail and header strings are literals that the helper may
            // substitute. Each literal is also the lookup text passed to Replace.
            var webLinkString = GetUriLinkString("http://www.company.example", help);
            var emailString = GetUriLinkString("support@company.example", help);
            var companyImage = GetCompanyImage(NyImageString, help);
            var webHeadText = GetUriLinkString("Web:", help);
            // A caller-assigned ToolLogoIcon takes precedence over the attribute lookup.
            ToolLogoIcon = ToolLogoIcon ?? GetToolLogoIcon(productLogolAttribute);
            // The icon is turned into a logo only when the helper holds no items. With any items
            // present this is null, so ToolLogo keeps a caller value or stays null.
            var productLogo = help.Items.Count == 0 ? IconConvertToBitmap(ToolLogoIcon, new System.Drawing.Size(100, 100)) : null;
            TitleText = string.Format("About {0}", productString);
            ProductText = productString;
            BuildText = buildString;
            CopyrightText = copyrightString;
            WebLinkText = webLinkString;
            MailLinkText = emailString;
            // The mail link URI is the final mail text with a mailto: prefix. For example, mail
            // text "help" gives "mailto:help". A substituted mail string therefore also changes
            // where the link points.
            MailLinkUri = string.Format("mailto:{0}", emailString);
            WebHeadText = webHeadText;
            CompanyImage = companyImage;
            // Repeats the same Replace call as GetCompanyImage, so the flag and the displayed
            // image always come from the same substitution result.
            IsNotQuanenoCompanyImage = !GetIsQuanenoCompanyImage(NyImageString, help);
            ToolLogo = ToolLogo ?? productLogo;
        }

        /// <summary>
        /// WpfAboutDialog_KeyDown
        /// </summary>
        /// <param name="sender">object type.</param>
        /// <param name="e"><see cref="KeyEventArgs"/></param>
        private void WpfAboutDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog. All other keys are ignored.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// WpfAboutDialog_OnSourceInitialized.
        /// Run EnableMenuItem(WS_EX_DLGMODALFRAME) method.
        /// Because WPF has not enabled (WS_EX_DLGMODALFRAME) attribute.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/></param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for image source.")]
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The base call runs first. The HWND is only available once the source is initialized,
            // which is why this styling is not done in the constructor or in Loaded.
            base.OnSourceInitialized(e);
            var windowInteropHelper = new WindowInteropHelper(this);
            var handle = windowInteropHelper.Handle;
            // Reads the current extended style and ORs in WS_EX_DLGMODALFRAME, keeping every
            // existing bit.
            var extendedStyle = GetWindowLong(handle, GWL_EXSTYLE);
            SetWindowLong(handle, GWL_EXSTYLE, extendedStyle | WS_EX_DLGMODALFRAME);
            // A style change is not redrawn until SWP_FRAMECHANGED is sent. The other flags (1 | 2
            // | 4, for a total of 39) keep size, position and z-order unchanged, so the zero
            // arguments are ignored.
            SetWindowPos(handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED);
            // Sending WM_SETICON with a null icon handle clears the big icon (wParam 1) and then
            // the small icon (wParam 0), leaving the dialog-style frame without an icon.
            SendMessage(handle, WM_SETICON, new IntPtr(1), IntPtr.Zero);
            SendMessage(handle, WM_SETICON, IntPtr.Zero, IntPtr.Zero);
            // Greys out the four sizing commands, matching a fixed-size dialog.
            var hMenu = GetSystemMenu(handle, false);
            EnableMenuItem(hMenu, SC_SIZE, MF_GRAYED | MF_DISABLED);
            EnableMenuItem(hMenu, SC_MAXIMIZE, MF_GRAYED | MF_DISABLED);
            EnableMenuItem(hMenu, SC_MINIMIZE, MF_GRAYED | MF_DISABLED);
            EnableMenuItem(hMenu, SC_RESTORE, MF_GRAYED | MF_DISABLED);
        }

        #endregion

        #region Private Helper Methods

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for ResourceManager.")]
        private string GetProductString(QuanenoProductNameAttribute productName, ResourceModeHelper resourceHelp)
        {
            // A null attribute gives an empty product string, which still yields the title "About
            // ".
            if (productName == null)
            {
                return string.Empty;
            }

            // The attribute's product name is shown as substituted by the helper.
            return resourceHelp.Replace(productName.ProductName);
        }

        /// <summary>
        /// dotQuanenoUtil API have set lib version number will be show build. If you want shows custom, please use ExecutingAssembly.
        /// </summary>
        /// <param name="productVersion">QuanenoProductVersionAttribute.</param>
        /// <returns>Product build number string.</returns>
        private string GetBuildString(QuanenoProductVersionAttribute productVersion)
        {
            if (productVersion == null)
            {
                return string.Empty;
            }

            // Only the BuildVersion part of the attribute's version is shown. The value is not
            // passed through the helper.
            return string.Format("{0}", productVersion.Version.BuildVersion);
        }

        /// <summary>
        /// Dll assdibly custom attribute is CustomAttribute, 
        /// So this my ToString will modify string.
        /// So I implementation.
        /// </summary>
        /// <param name="copyright">QuanenoCopyrightAttribute.</param>
        /// <returns>copyright string.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private string GetCopyrightString(QuanenoCopyrightAttribute copyright, ResourceModeHelper resourceHelp)
        {
            if (copyright == null)
            {
                return string.Empty;
            }

            var help = resourceHelp;
            // The attribute's ToString text is substituted by the helper, then a CRLF and "All
            // Rights Reserved." are appended. For example, "X" becomes "X\r\nAll Rights
            // Reserved.".
            return string.Format("{0}\r\nAll Rights Reserved.", help.Replace(copyright.ToString()));
        }

        private string GetUriLinkString(string uriLink, ResourceModeHelper resourceHelp)
        {
            var uri = uriLink;
            // The literal itself is the lookup text. Whatever the helper returns is shown,
            // including the literal when no substitution applies.
            return resourceHelp.Replace(uri);
        }

        /// <summary>
        /// If client not input base64Sting value, default is company logo!
        /// </summary>
        /// <param name="base64String">base64String</param>
        /// <returns>Write Bitmap Image</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private BitmapSource GetCompanyImage(string base64String, ResourceModeHelper resourceHelp)
        {
            var base64Str = base64String;
            var help = resourceHelp;
            // The helper may swap the built-in base64 text for another base64 image. The result is
            // decoded either way, and undecodable text gives a null image.
            var replaceString = help.Replace(base64Str);
            return Base64ToImage(replaceString);
        }

        private bool GetIsQuanenoCompanyImage(string base64String, ResourceModeHelper help)
        {
            var helper = help;
            var replace = helper.Replace(base64String);
            // This is an ordinal string comparison: true only when Replace returns text equal to
            // the input, meaning no substitution took place.
            return replace == base64String;
        }

        /// <summary>
        /// If client DefaultMode you set QuanenoLogoIcon.
        /// If client ReplaceMode you set ProductLogoIcon property.
        /// </summary>
        /// <param name="logoIcon">QuanenoLogoIcon or ProductLogoIcon.</param>
        /// <returns>LogoIcon or null!</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Dispose of object will completed application.")]
        private Icon GetToolLogoIcon(ProductLogoIconAttribute logoIcon)
        {
            if (logoIcon == null)
            {
                return null;
            }

            // An empty ResourceName becomes ".resources". Because SearchResourcesIcon matches by
            // substring, this matches every .resources manifest resource in the assembly.
            var resourceName = GetResourceName(logoIcon.ResourceName);
            // When the named file cannot be found or loaded, the icon is searched for in
            // ExecutingAssembly instead.
            var assembly = GetAssembly(logoIcon.DllFileName) ?? ExecutingAssembly;
            return SearchResourcesIcon(assembly, logoIcon.ProductLogoIconName, resourceName);
        }

        /// <summary>
        /// WPF only support new Size() method.
        /// </summary>
        /// <param name="icon">icon</param>
        /// <param name="size">size</param>
        /// <returns>Bitmap Image.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for Bitmap.")]
        private BitmapSource IconConvertToBitmap(Icon icon, System.Drawing.Size size)
        {
            if (icon == null)
            {
                return null;
            }

            // Constructing an Icon with a size selects the image in the icon that best matches
            // 100x100 before it is converted.
            var convert = new Icon(icon, size);
            return ConvertIconToBitmap(convert);
        }

        /// <summary>
        /// WPF is xaml creatge image source.
        /// Base64 Convert To String.
        /// </summary>
        /// <param name="base64String">Base64 String.</param>
        /// <returns>BitmapImage.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for image source.")]
        private BitmapSource Base64ToImage(string base64String)
        {
            // Any failure returns null instead of throwing: invalid base64, unreadable image data
            // or an empty string. The company image then shows nothing.
            try
            {
                var convertBytes = Convert.FromBase64String(base64String);
                using (var stream = new MemoryStream(convertBytes))
                {
                    stream.Position = 0;
                    var result = new BitmapImage();
                    result.BeginInit();
                    result.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad decodes the whole stream during EndInit, which allows the using block
                    // to dispose the stream right afterwards. Freeze makes the image read-only and
                    // usable from other threads.
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.UriSource = null;
                    result.StreamSource = stream;
                    result.EndInit();
                    result.Freeze();
                    return result;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Icon To Convert BitmapSource.
        /// Because WPF is not Icon.
        /// </summary>
        /// <param name="icon">icon</param>
        /// <returns>BitmapSource</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for image source.")]
        private BitmapSource ConvertIconToBitmap(Icon icon)
        {
            BitmapSource result;
            using (var stream = new MemoryStream())
            {
                // The icon is written in ICO format to memory and decoded back as a WPF frame.
                // OnLoad is needed because the stream is disposed before the frame is used.
                icon.Save(stream);
                stream.Position = 0;
                result = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }

            result.Freeze();
            return result;
        }

        private string GetResourceName(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return ".resources";
            }

            return resourceName;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private System.Reflection.Assembly GetAssembly(string dllName)
        {
            try
            {
                // The current directory is temporarily switched to the entry assembly's folder, so
                // a relative dllName (after environment variable expansion) resolves against that
                // folder. It is restored in the finally block even if GetFullPath throws. The
                // current directory is process-wide state.
                var currentDirectory = Directory.GetCurrentDirectory();
                // Throws if there is no entry assembly. The outer catch then turns that into a
                // null result.
                var exeDirectory = IO.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                if (string.IsNullOrEmpty(exeDirectory) || !Directory.Exists(exeDirectory))
                {
                    return null;
                }

                Directory.SetCurrentDirectory(exeDirectory);

                string fullName;
                try
                {
                    fullName = IO.GetFullPath(Environment.ExpandEnvironmentVariables(dllName));
                }
                finally
                {
                    Directory.SetCurrentDirectory(currentDirectory);
                }

                if (string.IsNullOrEmpty(fullName))
                {
                    return null;
                }

                var directory = IO.GetDirectoryName(fullName);
                // This fallback joins the raw dllName to the exe folder only when the resolved
                // path does not exist and has no directory part.
                if (!File.Exists(fullName) && string.IsNullOrEmpty(directory))
                {
                    fullName = IO.Combine(exeDirectory, dllName);
                }

                // Files ending in .exe load with LoadFile and others with LoadFrom. For example,
                // dllName "Tools\\Logo.dll" with the exe in folder D resolves to
                // D\\Tools\\Logo.dll. A path that does not exist gives null.
                return File.Exists(fullName) ? (IO.GetExtension(fullName).ToLower() == ".exe" ? System.Reflection.Assembly.LoadFile(fullName) : System.Reflection.Assembly.LoadFrom(fullName)) : null;
            }
            catch (Exception)
            {
                // Any failure, such as a bad path, a denied access or an invalid assembly, gives
                // null so that the caller falls back to ExecutingAssembly.
                return null;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No need dispose for ResourceManager.")]
        private Icon SearchResourcesIcon(System.Reflection.Assembly assembly, string logoPictureName, string resourceNames)
        {
            // For each manifest resource whose name contains resourceNames (an ordinal substring
            // match), the ".resources" suffix is stripped to form the ResourceManager base name,
            // for example "A.Logo.resources" becomes "A.Logo". The named object is then fetched.
            // The query is lazy and stops at the first Icon found, and it returns null when none
            // matches.
            return assembly.GetManifestResourceNames().Where(resourcesName => resourcesName.IndexOf(resourceNames, StringComparison.Ordinal) >= 0)
                .Select(resources => new ResourceManager(resources.Replace(".resources", string.Empty), assembly).GetObject(logoPictureName))
                .OfType<Icon>()
                .FirstOrDefault();
        }

        #endregion
    }
}
