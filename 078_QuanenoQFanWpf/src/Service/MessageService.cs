/*
 * Maps message ids to a text, a button set and an icon. It formats the text with arguments and
 * shows it in a message box titled "Q-Fan". Both the int and the Id overloads lead to the same
 * Id-based methods. Show and ShowDialog move themselves onto the WPF dispatcher thread when called
 * from another thread. They block the caller until the user closes the box.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// The messages of Q-Fan. A message is found by its number or its Id; its text takes the
    /// arguments in {0}, {1}...
    /// </summary>
    public enum Id
    {
        /// <summary>
        /// The int overloads cast a number straight to these values, so the numbers are part of the
        /// contract. Members from RequestProjectName on count up from 101: RequestProjectName is
        /// 101 and Multi_Dulplicated is 121. The number inside a name is not its value; NS_117, for
        /// example, is 108. Inserting a member in that run shifts every later value.
        /// </summary>
        ProjectReadFail = 8,
        PinUsedTwice = 19,
        PinNotSet = 20,
        WriterStartFail = 22,
        SentenceImportFail = 26,
        ProjectOpenFail = 29,
        ActionNotSupport = 37,
        VixenReadFail = 41,
        WriterNotInstalled = 46,

        RequestProjectName = 101,
        ChipNotSupportMode,
        MaxSentenceCount,
        RequestImage,
        No_Action,
        Fail_OSC,
        Fail_Resolution,
        NS_117,
        NS_074,
        NS_090,
        NS_081,
        NS_128,
        Fail_Tag_ActionNotSupport,
        Fail_Tag_ImageNotSelect,
        RequestRxPin,
        Fail_ROM,
        Success,
        SaveProject,
        Exception_Export,
        Text_Error_PinUsed,
        Multi_Dulplicated,
    }

    public static class MessageService
    {
        /// <summary>
        /// The defaults are an OK button and a Warning icon. Entries set only what differs from
        /// them.
        /// </summary>
        private class Entry
        {
            public string Text;
            public MessageBoxButton Buttons = MessageBoxButton.OK;
            public MessageBoxImage Icon = MessageBoxImage.Warning;
        }

        /// <summary>
        /// Not every Id needs an entry; both lookups below fall back when one is missing.
        /// </summary>
        private static readonly Dictionary<Id, Entry> messages = new Dictionary<Id, Entry>
        {
            { Id.ProjectReadFail, new Entry { Text = "The project file could not be read.", Icon = MessageBoxImage.Error } },
            { Id.PinUsedTwice, new Entry { Text = "{0} is used more than once." } },
            { Id.PinNotSet, new Entry { Text = "No pin is set for {0}." } },
            { Id.WriterStartFail, new Entry { Text = "Q-Writer could not be started.", Icon = MessageBoxImage.Error } },
            { Id.SentenceImportFail, new Entry { Text = "The sentence file could not be read.", Icon = MessageBoxImage.Error } },
            { Id.ProjectOpenFail, new Entry { Text = "{0} could not be opened.", Icon = MessageBoxImage.Error } },
            { Id.ActionNotSupport, new Entry { Text = "{0} is not supported by this chip." } },
            { Id.VixenReadFail, new Entry { Text = "The Vixen file could not be read: its values do not fit the LED count and resolution.", Icon = MessageBoxImage.Error } },
            { Id.WriterNotInstalled, new Entry { Text = "Q-Writer is not installed.", Icon = MessageBoxImage.Error } },
            { Id.RequestProjectName, new Entry { Text = "Please enter the project name." } },
            { Id.ChipNotSupportMode, new Entry { Text = "{0} does not support the {1} mode." } },
            { Id.MaxSentenceCount, new Entry { Text = "{0} takes at most {1} sentences." } },
            { Id.RequestImage, new Entry { Text = "Please add a picture." } },
            { Id.No_Action, new Entry { Text = "Please add a sentence." } },
            { Id.Fail_OSC, new Entry { Text = "This chip takes an oscillator of at most 2 MHz." } },
            { Id.Fail_Resolution, new Entry { Text = "This chip does not support resolution 256." } },
            { Id.NS_117, new Entry { Text = "Resolution 256 needs an oscillator of at least 2 MHz." } },
            { Id.NS_074, new Entry { Text = "The power-on play sentence does not exist." } },
            { Id.NS_090, new Entry { Text = "Please enable IR receive or power-on play." } },
            { Id.NS_081, new Entry { Text = "Sentence {0} has no step." } },
            { Id.NS_128, new Entry { Text = "Sentence {0} cannot start with a Flowing step." } },
            { Id.Fail_Tag_ActionNotSupport, new Entry { Text = "{0} does not support {1} (sentence {2}, step {3})." } },
            { Id.Fail_Tag_ImageNotSelect, new Entry { Text = "No picture is chosen for sentence {0}, step {1}." } },
            { Id.RequestRxPin, new Entry { Text = "Please choose a free pin for IR receive." } },
            { Id.Fail_ROM, new Entry { Text = "The project does not fit into the chip's ROM.", Icon = MessageBoxImage.Error } },
            { Id.Success, new Entry { Text = "Build succeeded.", Icon = MessageBoxImage.Information } },
            { Id.SaveProject, new Entry { Text = "Save the changes to the project?", Buttons = MessageBoxButton.YesNoCancel, Icon = MessageBoxImage.Question } },
            { Id.Exception_Export, new Entry { Text = "A project cannot be exported onto its own file." } },
            { Id.Text_Error_PinUsed, new Entry { Text = "{0} is already used." } },
            { Id.Multi_Dulplicated, new Entry { Text = "A pin is used more than once." } },
        };

        /// <summary>
        /// The text with the arguments put in; a message without a text shows its number.
        /// </summary>
        public static string GetMessage(Id id, params object[] args)
        {
            // Unknown ids give "Message n"; for example, GetMessage(5) returns "Message 5".
            string text = messages.TryGetValue(id, out Entry entry) ? entry.Text : string.Format("Message {0}", (int)id);
            // With null or no arguments the text is returned unformatted, so braces in it stay as
            // they are. With arguments, string.Format fills them in. For example, PinNotSet with
            // "IR" gives "No pin is set for IR.". Fewer arguments than placeholders make
            // string.Format throw a FormatException.
            return args?.Length > 0 ? string.Format(text, args) : text;
        }

        public static string GetMessage(int id, params object[] args)
        {
            // The cast never fails; an undefined number simply finds no entry.
            return GetMessage((Id)id, args);
        }

        /// <summary>
        /// May be called from a worker thread: the main window is read and the box shown on the UI
        /// thread.
        /// </summary>
        public static MessageBoxResult Show(Id id, params object[] args)
        {
            var app = Application.Current;
            // Without a WPF Application, the box is shown directly on the calling thread.
            if (app != null && !app.Dispatcher.CheckAccess())
            {
                // Invoke blocks the worker until the box closes. The nested call then runs on the
                // UI thread, where CheckAccess is true, so it does not recurse again.
                return (MessageBoxResult)app.Dispatcher.Invoke(new Func<MessageBoxResult>(() => Show(id, args)));
            }
            messages.TryGetValue(id, out Entry entry);
            // A missing entry uses the default OK button and Warning icon.
            entry = entry ?? new Entry();
            // MainWindow is read here, on the UI thread, because reading it from another thread
            // would throw.
            return ShowDialog(GetMessage(id, args), entry.Buttons, entry.Icon, Application.Current?.MainWindow);
        }

        public static MessageBoxResult Show(int id, params object[] args)
        {
            return Show((Id)id, args);
        }

        /// <summary>
        /// May be called from a worker thread: the box is shown on the UI thread.
        /// </summary>
        public static MessageBoxResult ShowDialog(string text, MessageBoxButton button, MessageBoxImage icon, Window owner = null)
        {
            var app = Application.Current;
            if (app != null && !app.Dispatcher.CheckAccess())
            {
                return (MessageBoxResult)app.Dispatcher.Invoke(new Func<MessageBoxResult>(() => ShowDialog(text, button, icon, owner)));
            }
            // With no owner the box is shown unowned instead of over a window.
            return owner != null
                ? MessageBox.Show(owner, text, "Q-Fan", button, icon)
                : MessageBox.Show(text, "Q-Fan", button, icon);
        }
    }
}
