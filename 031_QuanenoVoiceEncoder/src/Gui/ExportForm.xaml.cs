/*
 * Shows the export choices as a column of radio buttons bound to the view model's export settings.
 * When the DataContext becomes a ViewModel, Items is bound to the export info's List and Value
 * two-way to its Value. Each change of Items goes through AnyChanged and GetConfig to
 * OnAnyParameterChanged, which builds a new Grid with one radio button per dictionary entry and
 * puts it into the first GroupBox found in the form. Each button shows the entry's Text, follows
 * its Enabled flag, and has its checked state converted to and from Value with the entry as
 * converter parameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// Interaction logic for ExportForm.xaml
	/// </summary>
	public partial class ExportForm
	{
		#region Items Property
		public object Items
		{
			get => GetValue(ItemsProperty);
			set => SetValue(ItemsProperty, value);
		}
		/// <summary>
		/// The change callback does not run for this empty default, so the radio buttons are first
		/// built when a binding supplies a dictionary.
		/// </summary>
		public static DependencyProperty ItemsProperty = DependencyProperty.Register
		(
			nameof(Items),
			typeof(object),
			typeof(ExportForm),
			new PropertyMetadata(new Dictionary<System.Enum, object>(), AnyChanged)
		);
		#endregion

		#region Value Property
		public object Value
		{
			get => GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}
		public static DependencyProperty ValueProperty = DependencyProperty.Register
		(
			nameof(Value),
			typeof(object),
			typeof(ExportForm),
			new PropertyMetadata(null)
		);
		#endregion
		
		public ExportForm()
		{
			InitializeComponent();
			
			FontFamily = Settings.FontFamily;
			FontSize = 12;
			MinHeight = 150;
			MinWidth = 168;
			Height = MinHeight;
			Width = Height;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			Background = Settings.BackgroundBrush;

			DataContextChanged += (object sender, DependencyPropertyChangedEventArgs args) =>
			                      {
				                      // Any other DataContext leaves the existing bindings in
				                      // place.
				                      if (!(DataContext is ViewModel viewModel))
					                      return;
				                      SetBinding
				                      (
					                      ItemsProperty,
					                      new Binding()
					                      {
						                      Source = viewModel.VoiceEncoderProject.Info.Export,
						                      Path = new PropertyPath("List")
					                      }
				                      );
				                      SetBinding
				                      (
					                      ValueProperty,
					                      new Binding()
					                      {
						                      Mode = BindingMode.TwoWay,
						                      Source = viewModel.VoiceEncoderProject.Info.Export,
						                      Path = new PropertyPath("Value")
					                      }
				                      );
			                      };
		}

		protected class Config
		{
			internal Config(DependencyObject dependencyObject)
			{
				DependencyObject = dependencyObject;
			}

			internal DependencyObject DependencyObject { get; private set; }
			internal IDictionary Items { get; set; }
		}
		/// <summary>
		/// Takes the dictionary from e.NewValue when Items itself changed and otherwise reads the
		/// current Items value; either way the value must implement IDictionary or the cast fails.
		/// </summary>
		protected virtual Config GetConfig(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var Config = new Config(dependencyObject)
			{
				Items = e.Property != null && e.Property == ExportForm.ItemsProperty
					        ? (IDictionary)e.NewValue
					        : (IDictionary)dependencyObject.GetValue(ItemsProperty)
			};

			return Config;
		}
		protected static void AnyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExportForm Control = (ExportForm)d;
			Control.OnAnyParameterChanged(Control.GetConfig(d, e));
		}
		protected virtual void OnAnyParameterChanged(Config config)
		{
			// A new Grid is built on each change and replaces the previous one, so no buttons from
			// an earlier dictionary remain.
			Grid TargetDependencyObject = new Grid
			{
				Margin = new Thickness(0, 10, 0, 0)
			};
			
			var Controls = new List<RadioButton>();
			foreach (DictionaryEntry Item in config.Items)
			{
				var Control = new RadioButton
				{
					Style = (Style)Resources["RadioButtonStyle"],
				};
				Control.SetBinding
				(
					ContentProperty,
					new Binding()
					{
						Mode = BindingMode.OneWay,
						Source = Item.Value,
						Path = new PropertyPath("Text")
					}
				);
				Control.SetBinding
				(
					IsEnabledProperty,
					new Binding()
					{
						Mode = BindingMode.OneWay,
						Source = Item.Value,
						Path = new PropertyPath("Enabled")
					}
				);
				// All buttons share the form's Value as source; how an entry maps to a checked
				// state and back is left to IDictionaryToBooleanConverter, which receives the
				// entry as its parameter.
				Control.SetBinding
				(
					ToggleButton.IsCheckedProperty,
					new Binding()
					{
						Mode = BindingMode.TwoWay,
						RelativeSource = new RelativeSource()
						{
							AncestorType = typeof(ExportForm)
						},
						Path = new PropertyPath("Value"),
						ConverterParameter = Item,
						Converter = new IDictionaryToBooleanConverter()
					}
				);

				Controls.Add(Control);
				// Star rows of equal weight split the height evenly; for example, three entries
				// give each row a third.
				TargetDependencyObject.RowDefinitions.Add
				(
					new RowDefinition
					{
						Height = new GridLength(1, GridUnitType.Star)
					}
				);
			}

			// Rows follow the dictionary's enumeration order, so the first entry goes to row 0.
			for (int Index = 0; Index < Controls.Count; ++Index)
			{
				var Control = Controls[Index];
				TargetDependencyObject.Children.Add(Control);
				Grid.SetRow(Control, Index);
			}
			
			// Replaces the content of the first GroupBox found under this form.
			DependencyFactory.GetFirstChildOfTypes<GroupBox>(this).SetValue
			(
				ContentProperty,
				TargetDependencyObject
			);
		}
	}
}
