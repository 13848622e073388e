/*
 * Builds a WPF Style for TabItem in code. The constructor sets the target type, two focus setters
 * and a ControlTemplate assembled from FrameworkElementFactory pieces. The template's tree is a
 * TabPanel holding a Border named "Border", which holds a ContentPresenter showing the tab's
 * Header. Two IsSelected triggers drive the look: unselected tabs drop to ZIndex -1, while the
 * selected one gets a gradient, a right border edge and a negative margin on "Border".
 */
#region Usings

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Quaneno.QTone.Factory;

#endregion Usings

namespace Quaneno.QTone.Gui {

	internal class TabItemStyle : Style {

		private readonly SolidColorBrush BorderBrush = new SolidColorBrush( GuiFactory.StringToColor( "#FF898C95" ) );

		/// <summary>
		/// Builds a new vertical gradient, running from top to bottom, on each read. Its last stop
		/// is the system control colour at the bottom edge.
		/// </summary>
		private Brush IsSelectedBackgroundBrush {
			get {
				return new LinearGradientBrush { StartPoint = new Point( 0, 0 ), EndPoint = new Point( 0, 1 ), GradientStops = {
					new GradientStop( GuiFactory.StringToColor( "#FFFFCD8E" ), 0.15 ),
					new GradientStop( GuiFactory.StringToColor( "#FFFFB052" ), 0.50 ),
					new GradientStop( GuiFactory.StringToColor( "#FFFEBF47" ), 0.85 ),
					new GradientStop( SystemColors.ControlColor, 1.00 )
				} };
			}
		}

		/// <summary>
		/// Unselected tabs get only the top and left edges. This value is read while the base
		/// constructor runs, so an override must not depend on state that a derived constructor
		/// sets.
		/// </summary>
		protected virtual Thickness BorderThickness {
			get { return new Thickness( 1, 1, 0, 0 ); }
		}

		public TabItemStyle() {
			Initialization();
		}

		private void Initialization() {

			TargetType = typeof( TabItem );

			// Null removes the default dashed focus rectangle.
			Setters.Add( new Setter( FrameworkElement.FocusVisualStyleProperty, null ) );
			Setters.Add( new Setter( UIElement.FocusableProperty, true ) );
			Setters.Add( new Setter( Control.TemplateProperty, TabItemControlTemplate ) );
		}

		private ControlTemplate TabItemControlTemplate {
			get {
				ControlTemplate template = new ControlTemplate( typeof( TabItem ) ) { VisualTree = GetTabPanelFrameworkElementFactory };
				Trigger tabItemNotSelectedTrigger = new Trigger { Property = TabItem.IsSelectedProperty, Value = false };

				// This setter has no TargetName, so it applies to the TabItem itself. The selected
				// tab keeps the default ZIndex 0 and draws over its neighbours.
				tabItemNotSelectedTrigger.Setters.Add( new Setter( Panel.ZIndexProperty, -1 ) );

				Trigger tabItemIsSelectedTrigger = new Trigger { Property = TabItem.IsSelectedProperty, Value = true };

				tabItemIsSelectedTrigger.Setters.Add( new Setter( Control.BackgroundProperty, IsSelectedBackgroundBrush, "Border" ) );
				tabItemIsSelectedTrigger.Setters.Add( new Setter( Control.BorderThicknessProperty, new Thickness( 1, 1, 1, 0 ), "Border" ) );
				// The negative margin grows the selected Border outward by 2 on the left and top
				// and by 1 on the right and bottom.
				tabItemIsSelectedTrigger.Setters.Add( new Setter( FrameworkElement.MarginProperty, new Thickness( -2, -2, -1, -1 ), "Border" ) );

				template.Triggers.Add( tabItemNotSelectedTrigger );
				template.Triggers.Add( tabItemIsSelectedTrigger );

				return template;
			}
		}

		private FrameworkElementFactory GetTabPanelFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( System.Windows.Controls.Primitives.TabPanel ) );

				factory.SetValue( Panel.ZIndexProperty, 1 );

				factory.AppendChild( GetBorderFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetBorderFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Border ) ) { Name = "Border" };

				factory.SetValue( Border.BorderThicknessProperty, BorderThickness );
				factory.SetValue( Border.BorderBrushProperty, BorderBrush );
				// The Border follows the TabItem's Background until the selected trigger replaces
				// it with the gradient.
				factory.SetBinding( Border.BackgroundProperty, new Binding { Path = new PropertyPath( "Background", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				
				factory.AppendChild( GetContentPresenterFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetContentPresenterFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( ContentPresenter ) );

				factory.SetValue( ContentPresenter.ContentSourceProperty, "Header" );
				factory.SetValue( FrameworkElement.MarginProperty, new Thickness( 3, 1, 3, 1 ) );

				return factory;
			}
		}
	}
}
