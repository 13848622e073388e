namespace Miviria.Config.Valratra.View
{
	/// <summary>
	/// Interaction logic for OptionPageView.xaml
	/// </summary>
	public partial class OptionPageView
	{
		/// <summary>
		/// No code-behind beyond loading the XAML.
		/// </summary>
		public OptionPageView()
		{
			this.InitializeComponent();
		}
	}
}
