/*
 * Code-behind for the animator window. When the first dropped file has the extension of the Gif
 * file type, it hands the path and the window's ViewModel to AnimatorOnDropCommand. On close, it
 * disposes every child UserControl that implements IDisposable.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// AnimatorWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AnimatorWindow : BaseWindow, IDisposable
    {
        #region DependencyProperties

        public static DependencyProperty FocusPointProperty
            = DependencyProperty.Register(nameof(FocusPoint), typeof(AnimatorPoint), typeof(AnimatorWindow), new PropertyMetadata(default(PropertyChangedCallback)));

        internal AnimatorPoint FocusPoint
        {
            get { return (AnimatorPoint)GetValue(FocusPointProperty); }
            set { SetValue(FocusPointProperty, value); }
        }
        #endregion

        public AnimatorWindow()
        {
            InitializeComponent();
            AllowDrop = true;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            // Shows the copy effect only for file drops and refuses anything else.
            drgevent.Effects = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            // Leaves when the data is not a file list or the list is empty; only the first file is
            // used.
            if (!(drgevent.Data.GetData(DataFormats.FileDrop, false) is string[] filename) || (filename.Length < 1)) return;
            // Qualified because System.Windows.Shapes, also imported, has its own Path type.
            var extension = System.IO.Path.GetExtension(filename[0]);
            // For example, "Clip.GIF" gives ".GIF" and then "gif", the form that is compared
            // below.
            extension = extension?.ToLower().Replace(".", string.Empty);
            if ((extension != null) && new[] { FileType.Gif }.Any(type => extension == type.GetFileTypeExtension()))
                new AnimatorViewModel.AnimatorOnDropCommand(filename[0], DataContext as ViewModel).Execute(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // base.OnClosed runs the ClosedCommand first, so child controls are disposed only
            // afterwards.
            Dispose();
        }

        public void Dispose()
        {
            foreach (var userControl in DependencyFactory.GetChildOfTypes<UserControl>(this).OfType<IDisposable>()) userControl.Dispose();
        }
    }
}
