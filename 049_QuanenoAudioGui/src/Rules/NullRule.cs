/*
 * Do-nothing IRule returned when no rule is registered for an item.
 */
namespace Quaneno.Audio.Gui.Rules {
	class NullRule : IRule
	{
		public void Excuse() {
			return;
		}
	}

}
