/*
 * Tracks which ellipse on a canvas is under the mouse and which one is being dragged, and updates
 * a collection of TelrevanNode values when a drag ends or a node is deleted. MouseFocus and
 * MouseLeave change the hover target only while no drag is active. StartMove turns the hovered
 * ellipse into the dragged one and turns on a global mouse hook. The X and Y setters and MovePoint
 * then work on that ellipse's centre. MouseUp removes the hook handler, copies the dragged node
 * into the node it is given, and ends the drag.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;

namespace Quaneno.Quick_IO.Core
{
    class EllipseAction
    {
        /// <summary>
        /// Null when no ellipse is under the mouse; its Tag holds the TelrevanNode it draws.
        /// </summary>
        private Ellipse _focus { get; set; }
        /// <summary>
        /// Ellipse being dragged. It is set by StartMove and cleared by MouseUp or Clear, and while
        /// it is set, hover changes are ignored.
        /// </summary>
        private Ellipse _move { get; set; }
        internal void MouseFocus(Ellipse ellipse)
        {
            try
            {
                if (IsNullMove)
                {
                    // A new ellipse takes focus only when none is held. Where ellipses overlap,
                    // the first one entered keeps focus until the mouse leaves that same ellipse.
                    if (IsNullFocus)
                    {
                        _focus = ellipse;
                        ellipse.SetValue(Ellipse.FillProperty, Brushes.Red);
                        ellipse.Cursor = Cursors.Hand;
                    }
                }
            }
            catch
            {

            }
        }

        internal void MouseLeave(Ellipse ellipse)
        {
            try
            {
                if (IsNullMove)
                {
                    // Leaving any ellipse other than the focused one changes nothing.
                    if (_focus.Equals(ellipse))
                    {
                        _focus = null;
                        ellipse.SetValue(Ellipse.FillProperty, Brushes.White);
                        ellipse.Cursor = Cursors.Arrow;
                    }
                }
            }
            catch
            {
                _focus = null;
            }
        }

        /// <summary>
        /// Resets references only: the ellipses keep their current fill and cursor, and no mouse
        /// hook handler is detached here.
        /// </summary>
        internal void Clear()
        {
            _focus = null;
            _move = null;
        }

        internal void StartMove(System.Collections.ObjectModel.ObservableCollection<TelrevanNode> collection, EventHandler<MouseHook.MouseEventArgs> handler)
        {
            // Equality is TelrevanNode.Equals, so a distinct node that compares equal also passes.
            if ((FocusCoordinate != null) && (collection.Any(coordinate => coordinate.Equals(FocusCoordinate))))
            {
                _move = _focus;
                _move.SetValue(Ellipse.FillProperty, Brushes.Red);
                _move.Cursor = Cursors.Hand;
                // MouseUp removes the handler with -= and disables the hook, so the same handler,
                // or an equal delegate, must be passed to it.
                MouseHook.GlobalMouseUp += handler;
                MouseHook.Enabled = true;
            }
        }

        internal System.Collections.ObjectModel.ObservableCollection<TelrevanNode> Delete(System.Collections.ObjectModel.ObservableCollection<TelrevanNode> collection)
        {
            if(FocusCoordinate != null)
            {
                // The loop covers indices 1 to Count-2, so the first and last nodes can never be
                // deleted. For example, Count 5 checks indices 1, 2 and 3, and a list of fewer
                // than three nodes is never changed.
                for (int a = 1; a < collection.Count - 1; ++a)
                {
                    if (collection[a].Equals(FocusCoordinate))
                    {
                        collection.Remove(FocusCoordinate);
                        // The passed collection has already been changed at this point; a fresh
                        // collection holding the same nodes is returned so that a binding to the
                        // returned reference sees a new object.
                        var nodes = new System.Collections.ObjectModel.ObservableCollection<TelrevanNode>();
                        foreach(var temp in collection)
                        {
                            nodes.Add(temp);
                        }
                        return nodes;
                    }
                }
            }
            // Reached when nothing is focused, or when the focused node is not among the inner
            // nodes. The same instance comes back unchanged.
            return collection;
        }

        internal Point MovePoint
        {
            get
            {
                // Canvas.Left and Top give the top-left corner, so half the rendered size is added
                // to get the centre. For example, Left 100 with ActualWidth 10 gives x 105. An
                // active drag is required.
                double x = (double)_move.GetValue(Canvas.LeftProperty) + _move.ActualWidth / 2, y = (double)_move.GetValue(Canvas.TopProperty) + _move.ActualHeight / 2;
                return new Point(x, y);
            }
        }

        internal System.Collections.ObjectModel.ObservableCollection<TelrevanNode> MouseUp(System.Collections.ObjectModel.ObservableCollection<TelrevanNode> collection, EventHandler<MouseHook.MouseEventArgs> handler, TelrevanNode coordinate)
        {
            MouseHook.GlobalMouseUp -= handler;
            MouseHook.Enabled = false;
            if (MoveCoordinate != null)
            {
                // For the first or last node, Sample is set from the dragged node before Copy
                // runs.
                if ((collection.IndexOf(MoveCoordinate) == 0) || (collection.IndexOf(MoveCoordinate) == collection.Count - 1))
                {
                    coordinate.Sample = MoveCoordinate.Sample;
                }
                coordinate.Copy(MoveCoordinate);
            }
            _move = null;
            // Same rebuild as in Delete: the caller gets a new collection object holding the same
            // nodes.
            var nodes = new System.Collections.ObjectModel.ObservableCollection<TelrevanNode>();
            foreach (var temp in collection)
            {
                nodes.Add(temp);
            }
            return nodes;
        }

        /// <summary>
        /// Node attached to the dragged ellipse, or null when no drag is active or the Tag is not a
        /// TelrevanNode.
        /// </summary>
        internal TelrevanNode MoveCoordinate
        {
            get
            {
                return  IsNullMove ? null : _move.GetValue(Ellipse.TagProperty) as TelrevanNode;
            }
        }

        TelrevanNode FocusCoordinate
        {
            get
            {
                return IsNullFocus ? null : _focus.GetValue(Ellipse.TagProperty) as TelrevanNode;
            }
        }

        internal double X
        {
            set
            {
                // Value is the wanted centre, so half the width is subtracted to get the left
                // edge, the inverse of MovePoint. For example, value 105 with width 10 sets Left
                // 100.
                _move.SetValue(Canvas.LeftProperty, value - _move.ActualWidth / 2);
            }
        }

        internal double Y
        {
            set
            {
                // Same centre-to-corner conversion as X, using ActualHeight for the top edge.
                _move.SetValue(Canvas.TopProperty, value - _move.ActualHeight / 2);
            }
        }

        internal bool IsNullFocus
        {
            get
            {
                return _focus == null;
            }
        }

        internal bool IsNullMove
        {
            get
            {
                return _move == null;
            }
        }
    }
}
