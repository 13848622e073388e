using Quaneno.Globalization;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Quaneno.Core;

namespace Quaneno.Gui.Forms
{
    public partial class AboutDialog : DialogBase
    {
        /// <summary>
        /// Backing field for ExecutingAssembly; it stays null until the getter first runs or a
        /// caller assigns it.
        /// </summary>
        private System.Reflection.Assembly _executingAssembly;

        /// <summary>
        /// Replacement rules built from the constructor's XML document; Replace rewrites texts with
        /// them and OnLoad reads Items to decide on the logo.
        /// </summary>
        internal ResourceModeHelper Helper { get; }

        public AboutDialog()
          : this(null)
        {
            
        }

        public AboutDialog(XmlDocument xmlDocument)
        {
            // Helper must exist before InitializeComponent, since the designer code calls
            // Helper.Replace and would otherwise hit a null reference.
            Helper = new ResourceModeHelper();
            Helper.AddResource(xmlDocument);
            InitializeComponent();
            // The designer marks both link labels as tab stops; this turns that off so Tab skips
            // them.
            webLabel.TabStop = false;
            supportLabel.TabStop = false;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // KeyPreview routes key events to the form before the focused control, so OnKeyUp sees
            // Escape wherever focus is.
            KeyPreview = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);


            // Each lookup passes inherit true and returns every matching attribute; only the first
            // element of each array is used below.
            var productNameArray = ExecutingAssembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            var productVersionArray = ExecutingAssembly.GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true);
            var copyrightArray = ExecutingAssembly.GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true);
            var attibuteArray = ExecutingAssembly.GetCustomAttributes(typeof(ProductLogoIconAttribute), true);

            if ((productNameArray == null) || (productNameArray.Length == 0))
            {
                throw new ArgumentException("Quaneno.Gui.AboutDialog: QuanenoProductNameAttribute not set!");
            }

            if ((productVersionArray == null) || (productVersionArray.Length == 0))
            {
                throw new ArgumentException("Quaneno.Gui.AboutDialog: QuanenoProductVersionAttribute not set!");
            }

            if ((copyrightArray == null) || (copyrightArray.Length == 0))
            {
                throw new ArgumentException("Quaneno.Gui.AboutDialog: QuanenoCopyrightAttribute not set!");
            }

            var quanenoProductNameAttribute = productNameArray[0] as QuanenoProductNameAttribute;
            var quanenoProductVersionAttribute = productVersionArray[0] as QuanenoProductVersionAttribute;
            var quanenoCopyrightAttribute = copyrightArray[0] as QuanenoCopyrightAttribute;

            ProductLogoIconAttribute productLogoIconAttibute = null;
            // The logo attribute is optional, so an empty array simply leaves the logo search out.
            if (attibuteArray.Length != 0)
            {
                productLogoIconAttibute = attibuteArray[0] as ProductLogoIconAttribute;
            }

            //搜尋符合條件的Icon
            if (productLogoIconAttibute != null)
            {
                string stringResourceNames = GetResourceName(productLogoIconAttibute.ResourceName);
                // A DLL that cannot be found or loaded yields null, and the search then falls back
                // to ExecutingAssembly.
                System.Reflection.Assembly assembly = GetAssembly(productLogoIconAttibute.DllFileName) ?? ExecutingAssembly;
                SearchResourcesIcon(assembly, productLogoIconAttibute.ProductLogoIconName, stringResourceNames);
            }

            if (quanenoProductNameAttribute != null)
            {
                Text = @"About " + Helper.Replace(quanenoProductNameAttribute.ProductName);
            }

            if (LogoIcon != null)
            {
                // The logo is shown only when no replacement item maps the old value "Quaneno";
                // with such a mapping the picture box stays hidden.
                if (Helper.Items.All(item => item.OldValue != "Quaneno"))
                {
                    productNamePictureBox.Visible = true;

                    // The Icon constructor picks the image in the icon closest to 100 by 100,
                    // which matches the picture box size.
                    var icon = new Icon(LogoIcon, new Size(100, 100));
                    productNamePictureBox.BackgroundImage = icon.ToBitmap();
                }
            }

            if ((quanenoProductNameAttribute != null) && (quanenoProductVersionAttribute != null))
            {
                productLabel.Text = Helper.Replace(quanenoProductNameAttribute.ProductName) ?? string.Empty;
                buildLabel.Text = quanenoProductVersionAttribute.Version.BuildVersion ?? string.Empty;
            }

            if (quanenoCopyrightAttribute != null)
            {
                copyrightLabel.Text = Helper.Replace(quanenoCopyrightAttribute.ToString()) + "\r\nAll Rights Reserved.";
            }
        }

        public System.Reflection.Assembly ExecutingAssembly
        {
            // Defaults lazily to the entry assembly; assign another assembly before the dialog
            // loads to read its attributes instead.
            get { return _executingAssembly ?? (_executingAssembly = System.Reflection.Assembly.GetEntryAssembly()); }
            set { _executingAssembly = value; }
        }

        public Icon LogoIcon { get; set; }

        private string GetResourceName(string resourceName)
        {
            // An empty name becomes ".resources", which every compiled resource name contains, so
            // SearchResourcesIcon then searches all of them.
            return string.IsNullOrEmpty(resourceName)
                ? ".resources"
                : resourceName;
        }

        private System.Reflection.Assembly GetAssembly(string dllName)
        {
            try
            {
                var relativePath = Directory.GetCurrentDirectory();
                // DLL names are resolved against the entry assembly's folder, not the process's
                // current directory.
                var basePath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);

                if (string.IsNullOrEmpty(basePath) || !Directory.Exists(basePath))
                {
                    return null;
                }

                // GetFullPath resolves relative names against the current directory, so it is
                // switched to the base folder for this one call and then set back. For example,
                // "Logo.dll" with the entry assembly in C:\App gives C:\App\Logo.dll.
                Directory.SetCurrentDirectory(basePath);
                var fullPath = Path.GetFullPath(Environment.ExpandEnvironmentVariables(dllName));
                Directory.SetCurrentDirectory(relativePath);

                if (string.IsNullOrEmpty(fullPath))
                {
                    return null;
                }

                var filePath = Path.GetDirectoryName(fullPath);

                // The name is joined to the base folder directly only when the resolved path does
                // not exist and has no directory part.
                if (!File.Exists(fullPath) && string.IsNullOrEmpty(filePath))
                {
                    fullPath = Path.Combine(basePath, dllName);
                }

                // Files ending in .exe are loaded with LoadFile and any other extension with
                // LoadFrom; a missing file gives null.
                return File.Exists(fullPath)
                    ? Path.GetExtension(fullPath).ToLower() == ".exe"
                        ? System.Reflection.Assembly.LoadFile(fullPath)
                        : System.Reflection.Assembly.LoadFrom(fullPath)
                    : null;
            }
            catch (Exception)
            {
                // Any failure while resolving or loading is swallowed and reported as null, so the
                // caller can fall back.
                return null;
            }
        }

        /// <summary>
        /// 搜尋來源檔內所記錄的圖片檔
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="logoPictureName"></param>
        /// <param name="resourceNames"></param>
        private void SearchResourcesIcon(System.Reflection.Assembly assembly, string logoPictureName, string resourceNames)
        {
            // Keeps manifest names that contain the filter, strips ".resources" to get the base
            // name ResourceManager expects, and asks each for the named object. The first result
            // that is an Icon wins. LogoIcon is overwritten even when nothing matches, in which
            // case it becomes null.
            LogoIcon = assembly.GetManifestResourceNames()
                .Where(resourcesName => resourcesName.IndexOf(resourceNames, StringComparison.Ordinal) >= 0)
                .Select(resources => new ResourceManager(resources.Replace(".resources", string.Empty), assembly).GetObject(logoPictureName))
                .OfType<Icon>()
                .FirstOrDefault();
        }

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Tag holds the link target, a web address or a mailto address, which may differ
                // from the text shown.
                Process.Start(((LinkLabel)sender).Tag.ToString());
            }
            catch
            {
                // Any failure to start the target is reported to the user instead of being thrown.
                MessageBox.Show("Unable to open link that was clicked.");
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Escape closes the dialog, the same as the Close button.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private string ImageToBase64(Image image)
        {
            var ms = new MemoryStream();
            var format = GetImageFormat(image);
            image.Save(ms, format);
            // The image is saved in its own raw format, as found by GetImageFormat, before
            // encoding.
            return Convert.ToBase64String(ms.ToArray());
        }

        private Image Base64ToImage(string base64String)
        {
            try
            {
                var bytes = Convert.FromBase64String(base64String);
                var memoryStream = new MemoryStream(bytes, 0, bytes.Length);
                memoryStream.Write(bytes, 0, bytes.Length);
                // The position is reset to the start so Image.FromStream reads from the first
                // byte.
                memoryStream.Position = 0;
                return Image.FromStream(memoryStream, true);
            }
            catch (Exception)
            {
                // Bad Base64 or image data yields null, so the picture box is left without an
                // image.
                return null;
            }
        }

        private static System.Drawing.Imaging.ImageFormat GetImageFormat(Image img)
        {
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                return System.Drawing.Imaging.ImageFormat.Jpeg;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                return System.Drawing.Imaging.ImageFormat.Bmp;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                return System.Drawing.Imaging.ImageFormat.Png;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                return System.Drawing.Imaging.ImageFormat.Emf;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                return System.Drawing.Imaging.ImageFormat.Exif;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                return System.Drawing.Imaging.ImageFormat.Gif;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                return System.Drawing.Imaging.ImageFormat.Icon;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
                return System.Drawing.Imaging.ImageFormat.MemoryBmp;
            if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                return System.Drawing.Imaging.ImageFormat.Tiff;
            // Maps RawFormat to the matching ImageFormat in order; a format not listed above falls
            // through to Wmf.
            return System.Drawing.Imaging.ImageFormat.Wmf;
        }
    }
}
