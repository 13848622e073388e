/*
 * Builds a WPF Style for ComboBox entirely in code. The constructor sets appearance defaults and a
 * ControlTemplate made from nested FrameworkElementFactory getters. Each getter creates new
 * objects on every read, so the tree is built once per style instance. The root Grid named "Grid"
 * holds a bordered label with a hidden-text TextBlock, an arrow ToggleButton, a ContentPresenter
 * showing the selection, and a Popup listing the items. A mouse-down handler on that Grid opens
 * the list, and the Popup follows IsDropDownOpen through a binding. Focus and hover triggers
 * recolour the named parts "Border", "Label", "TextBlock" and "ToggleButton".
 */
#region Usings

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


#endregion Usings


namespace Quaneno.QTone.Gui {

	internal class ToolBarComboBoxStyle : Style {

		public ToolBarComboBoxStyle() {
			Initialization();
		}

		private void Initialization() {

			TargetType = typeof( ComboBox );

			// Centre alignment on both axes keeps the box at its own size rather than stretching
			// it to fill the space it is given.
			Setters.Add( new Setter( FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center ) );
			Setters.Add( new Setter( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center ) );
			Setters.Add( new Setter( UIElement.SnapsToDevicePixelsProperty, true ) );
			Setters.Add( new Setter( ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled ) );
			Setters.Add( new Setter( ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto ) );
			Setters.Add( new Setter( ScrollViewer.CanContentScrollProperty, true ) );
			Setters.Add( new Setter( TextElement.ForegroundProperty, Brushes.Black ) );
			// Null removes the default focus rectangle; the IsKeyboardFocused trigger in the
			// template shows keyboard focus instead.
			Setters.Add( new Setter( FrameworkElement.FocusVisualStyleProperty, null ) );
			Setters.Add( new Setter( Control.BorderBrushProperty, Brushes.Black ) );
			Setters.Add( new Setter( Control.BackgroundProperty, Brushes.White ) );
			Setters.Add( new Setter( Control.TemplateProperty, ComboBoxControlTemplate ) );
		}

		private ControlTemplate ComboBoxControlTemplate {
			get {

				ControlTemplate template = new ControlTemplate( typeof( ComboBox ) ) { VisualTree = GetComboBoxGridFrameworkElementFactory };

				// This fires when the ComboBox itself holds keyboard focus. Setters with a
				// TargetName reach the named template parts. The Foreground setter has none, so it
				// applies to the ComboBox and is inherited by the displayed selection, turning it
				// white. MenuHighlightBrush is read once when the template is built, so a later
				// change of system colours does not reach it.
				Trigger isKeyboardFocusedTrigger = new Trigger { Property = UIElement.IsKeyboardFocusedProperty, Value = true };

				isKeyboardFocusedTrigger.Setters.Add( new Setter( TextBlock.BackgroundProperty, SystemColors.MenuHighlightBrush, "TextBlock" ) );
				isKeyboardFocusedTrigger.Setters.Add( new Setter( Control.BackgroundProperty, SystemColors.MenuHighlightBrush, "Border" ) );
				isKeyboardFocusedTrigger.Setters.Add( new Setter( Control.BorderBrushProperty, Brushes.White, "Label" ) );
				isKeyboardFocusedTrigger.Setters.Add( new Setter( Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "Border" ) );
				isKeyboardFocusedTrigger.Setters.Add( new Setter( Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "ToggleButton" ) );
				isKeyboardFocusedTrigger.Setters.Add( new Setter( TextElement.ForegroundProperty, Brushes.White ) );

				// Hover only tints the edges of the outer Border and the arrow button; backgrounds
				// stay unchanged.
				Trigger isMouseOverTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };

				isMouseOverTrigger.Setters.Add( new Setter( Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "Border" ) );
				isMouseOverTrigger.Setters.Add( new Setter( Control.BorderBrushProperty, SystemColors.MenuHighlightBrush, "ToggleButton" ) );

				// Mouse down anywhere in the template grid opens the drop-down through OnGridMouseDown.
				// This storyboard also sets true then, but it stops at once (FillBehavior.Stop, one key
				// frame at zero) and leaves no lasting value; closing is the popup's own behaviour.
				EventTrigger isMouseDownEventTrigger = new EventTrigger( UIElement.MouseDownEvent ) { SourceName = "Grid" };
				BooleanAnimationUsingKeyFrames booleanAnimationUsingKeyFrames = new BooleanAnimationUsingKeyFrames();
				Storyboard storyboard = new Storyboard { FillBehavior = FillBehavior.Stop };

				Storyboard.SetTargetProperty( booleanAnimationUsingKeyFrames, new PropertyPath( "IsDropDownOpen", new object[ 0 ] ) );

				DiscreteBooleanKeyFrame discreteBooleanKeyFrame = new DiscreteBooleanKeyFrame();

				discreteBooleanKeyFrame.SetValue( BooleanKeyFrame.KeyTimeProperty, KeyTime.FromTimeSpan( new System.TimeSpan( 0, 0, 0, 0 ) ) );
				discreteBooleanKeyFrame.SetValue( BooleanKeyFrame.ValueProperty, true );
				booleanAnimationUsingKeyFrames.KeyFrames.Add( discreteBooleanKeyFrame );
				storyboard.Children.Add( booleanAnimationUsingKeyFrames );

				BeginStoryboard beginStoryboard = new BeginStoryboard { Storyboard = storyboard };
				isMouseDownEventTrigger.Actions.Add( beginStoryboard );

				template.Triggers.Add( isKeyboardFocusedTrigger );
				template.Triggers.Add( isMouseOverTrigger );
				template.Triggers.Add( isMouseDownEventTrigger );

				return template;
			}
		}

		private FrameworkElementFactory GetComboBoxGridFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Grid ) ) { Name = "Grid" };
				// The handler is attached to each Grid the template creates. A mouse down anywhere
				// inside that Grid reaches it by bubbling, unless a child marks the event handled.
				factory.AddHandler( UIElement.MouseDownEvent, new MouseButtonEventHandler( OnGridMouseDown ) );
				FrameworkElementFactory arrowColumn = new FrameworkElementFactory( typeof( ColumnDefinition ) );

				arrowColumn.SetValue( ColumnDefinition.MinWidthProperty, (double) 14 );
				arrowColumn.SetValue( ColumnDefinition.WidthProperty, new GridLength( 0, GridUnitType.Star ) );

				factory.AppendChild( new FrameworkElementFactory( typeof( ColumnDefinition ) ) );
				factory.AppendChild( arrowColumn );

				factory.AppendChild( GetComboBoxBorderFrameworkElementFactory );
				factory.AppendChild( GetComboBoxToggleButtonFrameworkElementFactory );
				factory.AppendChild( GetComboBoxContentPresenterFrameworkElementFactory );
				factory.AppendChild( GetComboBoxPopupFrameworkElementFactory );

				return factory;
			}
		}

		/// <summary>
		/// Finds the ComboBox through the Grid's TemplatedParent; a Grid outside a ComboBox
		/// template has nothing to open. SetCurrentValue changes IsDropDownOpen without replacing a
		/// binding or style value on it, which a plain assignment would overwrite with a local
		/// value.
		/// </summary>
		private static void OnGridMouseDown( object sender, MouseButtonEventArgs e ) {
			ComboBox comboBox = ( (FrameworkElement) sender ).TemplatedParent as ComboBox;
			if ( comboBox != null ) {
				comboBox.SetCurrentValue( ComboBox.IsDropDownOpenProperty, true );
			}
		}

		private FrameworkElementFactory GetComboBoxBorderFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Border ) ) { Name = "Border" };

				factory.SetValue( Grid.ColumnProperty, (int) 0 );
				// This Border has no right edge; the arrow button in column 1 draws its own full
				// border.
				factory.SetValue( Border.BorderThicknessProperty, new Thickness( 1, 1, 0, 1 ) );
				// The brush is bound to the ComboBox's BorderBrush. While the focus or hover
				// trigger is active, its TargetName setter on "Border" outranks this binding,
				// because template trigger values take precedence over values set in the template.
				factory.SetBinding( Border.BorderBrushProperty, new Binding { Path = new PropertyPath( "BorderBrush", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( FrameworkElement.HeightProperty, new Binding { Path = new PropertyPath( "Height", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );

				factory.AppendChild( GetComboBoxLabelFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetComboBoxLabelFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Border ) ) { Name = "Label" };

				factory.SetValue( Grid.ColumnProperty, (int) 0 );
				factory.SetValue( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center );
				factory.SetValue( Control.BorderThicknessProperty, new Thickness( 1 ) );
				factory.SetValue( Control.BorderBrushProperty, Brushes.White );

				factory.AppendChild( GetComboBoxTextBlockFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetComboBoxTextBlockFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( TextBlock ) ) { Name = "TextBlock" };

				factory.SetValue( Grid.ColumnProperty, 0 );
				factory.SetValue( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center );
				// The text is transparent, so SelectedValue shows only as the space it takes and
				// its background. The visible selection comes from the ContentPresenter, which is
				// added later to the same cell and drawn above it.
				factory.SetValue( TextBlock.ForegroundProperty, Brushes.Transparent );
				factory.SetValue( TextBlock.BackgroundProperty, Brushes.White );
				// With nothing selected, SelectedValue is null and the TextBlock holds no text.
				factory.SetBinding( TextBlock.TextProperty, new Binding { Path = new PropertyPath( "SelectedValue", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );

				return factory;
			}
		}

		private FrameworkElementFactory GetComboBoxToggleButtonFrameworkElementFactory {
			get {
				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( ToggleButton ) ) { Name = "ToggleButton" };

				factory.SetValue( Grid.ColumnProperty, (int) 1 );
				factory.SetValue( Control.BorderThicknessProperty, new Thickness( 1 ) );
				// The button is not focusable, so clicking the arrow does not move keyboard focus
				// into the template.
				factory.SetValue( UIElement.FocusableProperty, false );
				// Hover mode raises Click as soon as the pointer enters the button, without a
				// press.
				factory.SetValue( ButtonBase.ClickModeProperty, ClickMode.Hover );
				// This template replaces the default button chrome. Inside it, TemplatedParent is
				// this ToggleButton, not the ComboBox.
				factory.SetValue( Control.TemplateProperty, GetToggleButtonTemplate );
				// BorderBrush flows from the ComboBox to this button and then to the arrow's inner
				// Border. That chain is how the TargetName setters on "ToggleButton" reach the
				// edge that is actually drawn.
				factory.SetBinding( Control.BorderBrushProperty, new Binding { Path = new PropertyPath( "BorderBrush", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( FrameworkElement.HeightProperty, new Binding { Path = new PropertyPath( "Height", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );

				return factory;
			}
		}

		private ControlTemplate GetToggleButtonTemplate {
			get { return new ControlTemplate( typeof( ToggleButton ) ) { VisualTree = GetToggleButtonGridFrameworkElementFactory }; }
		}

		private FrameworkElementFactory GetToggleButtonGridFrameworkElementFactory {
			get {

				FrameworkElementFactory grid = new FrameworkElementFactory( typeof( Grid ) );

				grid.SetBinding( Panel.BackgroundProperty, new Binding { Path = new PropertyPath( "Background", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				grid.AppendChild( GetToggleButtonBorderFrameworkElementFactory );

				return grid;
			}
		}

		private FrameworkElementFactory GetToggleButtonBorderFrameworkElementFactory {
			get {

				FrameworkElementFactory border = new FrameworkElementFactory( typeof( Border ) );
				
				border.SetValue( FrameworkElement.WidthProperty, (double) 14 );
				border.SetValue( FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right );
				border.SetBinding( Border.BorderBrushProperty, new Binding { Path = new PropertyPath( "BorderBrush", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				border.SetBinding( Border.BorderThicknessProperty, new Binding { Path = new PropertyPath( "BorderThickness", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				border.AppendChild( GetToggleButtonPathFrameworkElementFactory );

				return border;
			}
		}

		private FrameworkElementFactory GetToggleButtonPathFrameworkElementFactory {
			get {

				FrameworkElementFactory path = new FrameworkElementFactory( typeof( Path ) );
				
				path.SetValue( Shape.FillProperty, Brushes.Black );
				path.SetValue( FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center );
				path.SetValue( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center );
				// Path markup for a filled, downward-pointing triangle 7 wide and 4 high: corners
				// at (0,0), (3.5,4) and (7,0), closed by Z.
				path.SetValue( Path.DataProperty, Geometry.Parse( "M 0 0 L 3.5 4 L 7 0 Z" ) );
				
				return path;
			}
		}

		private FrameworkElementFactory GetComboBoxContentPresenterFrameworkElementFactory {
			get {

				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( ContentPresenter ) );
				
				factory.SetValue( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center );
				factory.SetValue( FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left );
				factory.SetValue( FrameworkElement.MarginProperty, new Thickness( 5, 0, 5, 0 ) );
				// Content and template come from the ComboBox's SelectionBoxItem and
				// SelectionBoxItemTemplate. The template selector comes from ItemTemplateSelector.
				factory.SetBinding( ContentPresenter.ContentProperty, new Binding { Path = new PropertyPath( "SelectionBoxItem", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( ContentPresenter.ContentTemplateProperty, new Binding { Path = new PropertyPath( "SelectionBoxItemTemplate", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( ContentPresenter.ContentTemplateSelectorProperty, new Binding { Path = new PropertyPath( "ItemTemplateSelector", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );

				return factory;
			}
		}

		private FrameworkElementFactory GetComboBoxPopupFrameworkElementFactory {
			get {

				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Popup ) );

				// Bottom placement opens the popup below its placement target. No PlacementTarget
				// is set, so that target is the Grid the Popup sits in.
				factory.SetValue( Popup.PlacementProperty, PlacementMode.Bottom );
				// The Slide animation runs only when AllowsTransparency is true.
				factory.SetValue( Popup.AllowsTransparencyProperty, true );
				factory.SetValue( Popup.FocusableProperty, false );
				factory.SetValue( Popup.PopupAnimationProperty, PopupAnimation.Slide );
				// The popup opens and closes with the ComboBox's IsDropDownOpen, which
				// OnGridMouseDown sets to true.
				factory.SetBinding( Popup.IsOpenProperty, new Binding { Path = new PropertyPath( "IsDropDownOpen", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );

				factory.AppendChild( GetPopupGridFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetPopupGridFrameworkElementFactory {
			get {

				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Grid ) );
				
				factory.SetValue( UIElement.SnapsToDevicePixelsProperty, true );
				// The drop-down is at least as wide as the ComboBox and never taller than
				// MaxDropDownHeight; a taller list scrolls in the ScrollViewer.
				factory.SetBinding( FrameworkElement.MinWidthProperty, new Binding { Path = new System.Windows.PropertyPath( "ActualWidth", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( FrameworkElement.MaxHeightProperty, new Binding { Path = new System.Windows.PropertyPath( "MaxDropDownHeight", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				
				// The Border and the ScrollViewer share the Grid's single cell. The Border is
				// added first, so it draws behind the list as its background and frame.
				factory.AppendChild( GetPopupBorderFrameworkElementFactory );
				factory.AppendChild( GetPopupScrollViewerFrameworkElementFactory );

				return factory;
			}
		}

		private FrameworkElementFactory GetPopupBorderFrameworkElementFactory {
			get {

				FrameworkElementFactory factory = new FrameworkElementFactory( typeof( Border ) );

				factory.SetValue( Border.BorderThicknessProperty, new Thickness( 1 ) );
				factory.SetValue( Border.CornerRadiusProperty, new System.Windows.CornerRadius( 0 ) );
				factory.SetBinding( Border.BackgroundProperty, new Binding { Path = new PropertyPath( "Background", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				factory.SetBinding( Border.BorderBrushProperty, new Binding { Path = new PropertyPath( "BorderBrush", new object[ 0 ] ), RelativeSource = new RelativeSource( RelativeSourceMode.TemplatedParent ) } );
				
				return factory;
			}
		}

		private FrameworkElementFactory GetPopupScrollViewerFrameworkElementFactory {
			get {

				FrameworkElementFactory scrollViewer = new FrameworkElementFactory( typeof( ScrollViewer ) );
				
				scrollViewer.SetValue( FrameworkElement.MarginProperty, new Thickness( 2, 0, 0, 0 ) );
				scrollViewer.SetValue( UIElement.SnapsToDevicePixelsProperty, true );
				
				FrameworkElementFactory stackPanel = new FrameworkElementFactory( typeof( StackPanel ) );

				// IsItemsHost makes this StackPanel the panel that receives the ComboBox's item
				// containers. The template has no ItemsPresenter, so without this the items would
				// have nowhere to appear.
				stackPanel.SetValue( Panel.IsItemsHostProperty, true );
				// Contained keeps arrow-key focus inside the list: focus stops at the first and
				// last item instead of leaving the panel.
				stackPanel.SetValue( KeyboardNavigation.DirectionalNavigationProperty, KeyboardNavigationMode.Contained );

				scrollViewer.AppendChild( stackPanel );

				return scrollViewer;
			}
		}
	}
}
