using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// A box drawn in the style of a Windows Forms border: none, a single line, or sunken 3D
    /// (grey on the top and left edges, white on the bottom and right).
    /// </summary>
    public class Border3D : ContentControl
    {
        public static DependencyProperty BorderStyleProperty =
            DependencyProperty.Register(nameof(BorderStyle), typeof(System.Windows.Forms.BorderStyle),
                typeof(Border3D), new PropertyMetadata(System.Windows.Forms.BorderStyle.None, (d, e) => ((Border3D)d).ApplyBorderStyle()));

        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get => (System.Windows.Forms.BorderStyle)GetValue(BorderStyleProperty);
            set => SetValue(BorderStyleProperty, value);
        }

        private readonly Border _outer = new Border();
        private readonly Border _inner = new Border();

        public Border3D()
        {
            _outer.Child = _inner;
            _inner.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding(nameof(Background)) { Source = this });
            var presenter = new ContentPresenter();
            presenter.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(nameof(Content)) { Source = this });
            _inner.Child = presenter;
            Template = null;
            ApplyBorderStyle();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (!ReferenceEquals(newContent, _outer))
            {
                ((ContentPresenter)_inner.Child).Content = newContent;
                Content = _outer;
            }
        }

        private void ApplyBorderStyle()
        {
            switch (BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.FixedSingle:
                    _outer.BorderBrush = Brushes.Black;
                    _outer.BorderThickness = new Thickness(1);
                    _inner.BorderThickness = new Thickness(0);
                    break;
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    _outer.BorderBrush = SystemColors.ControlDarkBrush;
                    _outer.BorderThickness = new Thickness(1, 1, 0, 0);
                    _inner.BorderBrush = SystemColors.ControlLightLightBrush;
                    _inner.BorderThickness = new Thickness(0, 0, 1, 1);
                    break;
                default:
                    _outer.BorderThickness = new Thickness(0);
                    _inner.BorderThickness = new Thickness(0);
                    break;
            }
        }
    }
}
