using System.Globalization;
using System.Threading;
using Quaneno.QFan.Wpf.Properties;
using Quaneno.Util;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// The language of the program: the culture of the UI thread, kept in the settings.
    /// </summary>
    public static class CultureService
    {
        private static CultureType? _CurrentCulture;

        public static CultureType CurrentCulture
        {
            get
            {
                if (_CurrentCulture == null)
                {
                    System.Enum.TryParse(Settings.Default.Culture, out CultureType saved);
                    _CurrentCulture = saved;
                }
                return _CurrentCulture.Value;
            }
            set
            {
                _CurrentCulture = value;
                Settings.Default.Culture = value.ToString();
                Thread.CurrentThread.CurrentCulture = CultureInfo;
                Thread.CurrentThread.CurrentUICulture = CultureInfo;
            }
        }

        /// <summary>
        /// The culture named by the language's description, e.g. en-US.
        /// </summary>
        public static CultureInfo CultureInfo => CultureInfo.GetCultureInfo(CurrentCulture.GetDescription());
    }
}
