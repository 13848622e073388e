/*
 * Wraps one AutoCompleteViewModel behind a facade that editor code calls for input, keys, mouse
 * events and model list changes. When loading from a stream fails, the view model is dropped to
 * null. After that, every method returns a default and does nothing, and event subscriptions are
 * silently ignored. WinForms key and mouse arguments are converted so both input APIs share the
 * same view-model calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    using System.Windows.Input;

    public class AutoCompleteWindow
    {
        private AutoCompleteViewModel _currentAutoCompleteWindow;
        private int _maxDisplayItemsCount;
        /// <summary>
        /// Set by both constructors but not read by any member shown here.
        /// </summary>
        private Control _parentControl { get; set; }

        /// <summary>
        /// The value is always stored, but it reaches the view model only if one exists at the
        /// moment of assignment.
        /// </summary>
        public int MaxDisplayItemsCount
        {
            get { return _maxDisplayItemsCount; }
            set
            {
                _maxDisplayItemsCount = value;
                if (_currentAutoCompleteWindow != null)
                {
                    _currentAutoCompleteWindow.MaxItemNumber = _maxDisplayItemsCount;
                }
            }
        }

        /// <summary>
        /// Subscriptions are forwarded to the view model. With no view model, both add and remove
        /// do nothing, so a handler attached after a failed stream load is never called.
        /// </summary>
        public event EventHandler<AutoCompleteCallbackEventArgs> AutoCompleteCallback
        {
            add { if (_currentAutoCompleteWindow == null) { return; } _currentAutoCompleteWindow.AutoCompleteCallback += value; }
            remove { if (_currentAutoCompleteWindow == null) { return; } _currentAutoCompleteWindow.AutoCompleteCallback -= value; }
        }

        /// <summary>
        /// If the view model reports that the stream load failed, it is discarded, and the instance
        /// becomes an inert wrapper.
        /// </summary>
        public AutoCompleteWindow(Stream dataStream, Control parentControl)
        {
            this._parentControl = parentControl;
            this._currentAutoCompleteWindow = new AutoCompleteViewModel(dataStream, parentControl);
            if (!this._currentAutoCompleteWindow.IsLoadSuccessfully)
            {
                this._currentAutoCompleteWindow = null;
                return;
            }
        }

        /// <summary>
        /// This path does not check IsLoadSuccessfully, so the view model built from an in-memory
        /// list is always kept.
        /// </summary>
        public AutoCompleteWindow(List<AutoCompleteModel> models, Control parentControl)
        {
            this._parentControl = parentControl;
            this._currentAutoCompleteWindow = new AutoCompleteViewModel(models, parentControl);
        }

        public bool IsAutoCompleteWindowShow()
        {
            if (this._currentAutoCompleteWindow == null)
            {
                return false;
            }

            return this._currentAutoCompleteWindow.IsShowAutoCompleteWindow();
        }

        /// <summary>
        /// Returns a new list holding the view model's current entries, or an empty list when none
        /// is loaded. Adding to or removing from the result does not change the view model's own
        /// list.
        /// </summary>
        public List<AutoCompleteModel> GetCurrentAutoCompleteModels()
        {
            if (_currentAutoCompleteWindow == null)
            {
                return new List<AutoCompleteModel>();
            }

            return new List<AutoCompleteModel>(_currentAutoCompleteWindow.ModelList);
        }

        public void AppendAutoCompleteModels(List<AutoCompleteModel> models)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            _currentAutoCompleteWindow.AppendModels(models);
        }

        /// <summary>
        /// A null stream is ignored, just as a missing view model is.
        /// </summary>
        public void AppendAutoCompleteModels(Stream sourceStream)
        {
            if (_currentAutoCompleteWindow == null || sourceStream == null)
            {
                return;
            }

            _currentAutoCompleteWindow.AppendModels(sourceStream);
        }

        public void SubstractAutoCompleteModels(List<AutoCompleteModel> models)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            _currentAutoCompleteWindow.SubstractModels(models);
        }

        /// <summary>
        /// Returns true when no view model exists, so callers get true whenever autocomplete is
        /// inactive.
        /// </summary>
        public bool KeyHandler(Key input)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return true;
            }

            return _currentAutoCompleteWindow.KeyHandler(input);
        }

        public bool KeyHandler(Keys input)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return true;
            }

            // Converts the WinForms virtual-key code to a WPF Key, so both overloads reach the
            // same view-model handler.
            Key key = KeyInterop.KeyFromVirtualKey((int)input);
            return _currentAutoCompleteWindow.KeyHandler(key);
        }

        public void InputHandler(string inputText, string lineText, int column, System.Drawing.Point startPosition)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            _currentAutoCompleteWindow.InputHandler(inputText, lineText, column, startPosition);
        }

        /// <summary>
        /// One helper converts both WPF and WinForms wheel events into a scroll step for the view
        /// model.
        /// </summary>
        private MouseWheelHandler _mouseWheelHander = new MouseWheelHandler();
        public void MouseWheelHandler(MouseWheelEventArgs e)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            var step = _mouseWheelHander.GetScrollAmount(e);
            _currentAutoCompleteWindow.MouseWheelHander(step);
        }

        public void MouseWheelHandler(System.Windows.Forms.MouseEventArgs e)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            var step = _mouseWheelHander.GetScrollAmount(e);
            _currentAutoCompleteWindow.MouseWheelHander(step);
        }

        /// <summary>
        /// Passes the click coordinates on to the view model unchanged.
        /// </summary>
        public void MouseDownHandler(int x, int y)
        {
            if (_currentAutoCompleteWindow == null)
            {
                return;
            }

            _currentAutoCompleteWindow.MouseDownHandler(x, y);
        }
    }
}
