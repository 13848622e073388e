/*
 * Builds the application's main window and its view model, optionally loading a file into the
 * model before the window is bound to it. The model is disposed when the window closes.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Tools;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public static class FormSingleton
    {
        private static StaThreadCaller _caller;

        public static Window MainForm { get; set; }

        public static void Initialize(string filePath)
        {
            MainForm = new DefaultForm();
            var viewModel = new ViewModel();

            // A null, empty or nonexistent path leaves the view model unloaded without any error.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // The previous cursor is saved so it can be put back after the wait cursor shown
                // during Open.
                var cursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                viewModel.Open(filePath);
                Mouse.OverrideCursor = cursor;
            }

            MainForm.DataContext = viewModel;
            MainForm.Closed += (sender, args) => { viewModel.Dispose(); };

            _caller = new StaThreadCaller(MainForm);
        }

        private class StaThreadCaller
        {
            private readonly Control _ctl;

            public StaThreadCaller(Control ctl) => _ctl = ctl;

            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }
            }
        }
    }
}
