using System;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui
{
    public static class FormSingleton
    {
        /// <summary>
        ///     Class containing common actions performed within thread,
        ///     giving also the ability to wait for end of execution if needed.
        /// </summary>
        private class STAThreadCaller
        {
            private readonly Control ctl;

            /// <summary>
            ///     Default initializer.
            /// </summary>
            /// <param name="c">Handle containing main execution thread.</param>
            public STAThreadCaller(Control c)
            {
                ctl = c;
            }

            /// <summary>
            ///     Method to make a blocking call to so called Form's STA thread.
            /// </summary>
            /// <param name="method">Method to be called in thread.</param>
            /// <param name="arguments">Optional arguments that could be passed to method.</param>
            /// <returns>Can return object if method returns something.</returns>
            public object Call(Delegate method, object[] arguments)
            {
                if (method == null) throw new ArgumentNullException(nameof(method));
                // Invoke blocks the calling thread until the method has run on the form's thread
                // and returns its result.
                return ctl.Invoke(method, arguments);
            }

            /// <summary>
            ///     Method to make a asynchronous call to so called Form's STA thread.
            /// </summary>
            /// <param name="method">Method to be called in thread.</param>
            /// <param name="arguments">Optional arguments that could be passed to method.</param>
            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null) throw new ArgumentNullException(nameof(method));
                // BeginInvoke queues the call and returns at once; the result and any exception
                // stay on the form's thread and are never read here.
                ctl.BeginInvoke(method, arguments);
            }
        }

        /// <summary>
        /// Defines two argument Action Delegate class
        /// </summary>
        /// <typeparam name="A">first argument type</typeparam>
        /// <typeparam name="B">second argument type</typeparam>
        public delegate void Action<A, B>(A arg1, B arg2);

        private static STAThreadCaller caller;

        /// <summary>
        /// Setting MainForm later does not move the caller, which keeps the form from Initialize.
        /// </summary>
        public static DefaultForm MainForm { get; set; }

        public static event FormClosingEventHandler FormClosing; 

        public static void Initialize()
        {
            MainForm = new DefaultForm();
            // The handle is made here, on the UI thread: a project loaded before the form is shown
            // (start with a project path) starts a build thread whose results must be marshalled
            // through InvokeRequired/Invoke, which see no handle otherwise.
            IntPtr handle = MainForm.Handle;
            // The caller is bound to the form created here, so its handle's thread receives every
            // queued call; SafeThreadAsyncCall before Initialize finds caller null and throws
            // NullReferenceException.
            caller = new STAThreadCaller(MainForm);
        }

        public static void SafeThreadAsyncCall<A>(System.Action<A> method, A arg1) 
            => caller.BeginCall(method, new object[] { arg1 });

        /// <summary>
        /// The arguments are boxed into an array in order arg1, arg2 to match the delegate's
        /// parameters.
        /// </summary>
        public static void SafeThreadAsyncCall<A, B>(Action<A, B> method, A arg1, B arg2)
            => caller.BeginCall(method, new object[] { arg1, arg2 });
    }
}
