/*
 * Reuses GenerateSynthesizeHLineContent with one change: its Brush override returns Silver, giving
 * a differently coloured variant of those lines.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
	[SuppressMessage(
			"Style",
			"IDE1006:命名样式",
			Justification = "必需如此，否则 XAML Binding 时无法找到正确的绑定源。"
			)
	]
	internal class GenerateSynthesizeSelectHLineContent : GenerateSynthesizeHLineContent
	{
		protected override Brush Brush
		{
			get;
		} = Brushes.Silver;

		public GenerateSynthesizeSelectHLineContent
		(
			Linear_RulerProperties rulerProperties
		) : base(rulerProperties)
		{
		}
	}
}
