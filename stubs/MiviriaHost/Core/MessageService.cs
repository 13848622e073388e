// Stand-in for the IDE host (not in this project): its message service. The host's message table is
// not here, so a message code stands for its own text; messages shown are recorded instead of opening
// a box, and an input box answers through InputBoxHandler.
using System;
using System.Collections.Generic;

namespace Miviria.Core
{
    public static class MessageService
    {
        private static readonly List<string> shownMessages = new List<string>();

        /// <summary>
        /// The messages shown so far, in order.
        /// </summary>
        public static IList<string> ShownMessages
        {
            get { return shownMessages; }
        }

        /// <summary>
        /// Answers ShowInputBox (caption, text, default value); without it the default value is
        /// taken.
        /// </summary>
        public static Func<string, string, string, string> InputBoxHandler { get; set; }

        public static string GetMessageString(string code)
        {
            return code;
        }

        /// <summary>
        /// The stand-in host has one culture, the thread's own.
        /// </summary>
        public static void ChangeToCurrentCulture()
        {
        }

        public static void ShowError(string message)
        {
            shownMessages.Add(message);
            LoggingService.Error(message);
        }

        public static string ShowInputBox(string caption, string text, string defaultValue)
        {
            shownMessages.Add(text);
            return InputBoxHandler != null ? InputBoxHandler(caption, text, defaultValue) : defaultValue;
        }
    }
}
