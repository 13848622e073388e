/*
 * Provides localized message strings and standard message boxes for the GUI. GetMessageString
 * builds one shared MessageCollection from three embedded resources keyed by culture name. It
 * moves that collection to the current thread's culture whenever the LCID differs, then looks up
 * the key. Any exception along the way returns an empty string. The Show methods wrap
 * MessageBox.Show with fixed buttons and icons and return the user's choice.
 */
using Quaneno.Gui.Util;
using System.Threading;
using System.Windows.Forms;
using Quaneno.Globalization;
using System.Collections.Generic;
using Quaneno.Chips.Gui.Properties;

namespace Quaneno.Chips.Gui.Service
{
    public static class MessageService
    {
        private static MessageCollection _msgCollection;

        public static string GetMessageString(string key)
        {
            try
            {
                // The collection is built on the first call only and is kept in the static field
                // for every later call.
                if (_msgCollection == null)
                {
                    var tempDic = new Dictionary<string, string> {
                        {"en-US", Properties.Resource.HwOptionMessage_en_US},
                        {"zh-TW", Properties.Resource.HwOptionMessage_zh_TW},
                        {"zh-CN", Properties.Resource.HwOptionMessage_zh_CN}
                   };

                    _msgCollection = new MessageCollection(tempDic);
                }

                // The culture is checked on every call because it belongs to the calling thread. A
                // zh-TW thread calling after an en-US one switches the collection before the
                // lookup.
                if (_msgCollection.CultureInfo == null || _msgCollection.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                    _msgCollection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);

                return _msgCollection.GetString(key);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static DialogResult ShowError(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowWarning(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowInformation(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowWarningYesNo(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        internal static string Replace(this string value)
        {
            return new ResourceModeHelper().Replace(value);
        }

        private static void AutoSize(System.Windows.Forms.Form form)
        {
            Quaneno.Gui.Util.Form.AutoSize(form);
        }
    }

}
