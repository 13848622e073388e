/*
 * Holds one segment of a link script. The constructor sets defaults and Set applies parsed options
 * by ScriptOptionType. Type starts as None, and ScriptMemory.AddSegment replaces it with that
 * memory's type when Load names it.
 */
namespace Quaneno.Assembly.Linker.Script {
	class ScriptSegment : IScriptSegment, ISetable {
		public ScriptSegment(string name) {
			Name = name;
			Define = false;
			Load = string.Empty;
			Run = string.Empty;
			Offset = 0;
			Start = 0;
			Type = ScriptMemType.None;
		}

		public string Name { get; set; }

		public bool Define { get; set; }

		public string Load { get; set; }

		public int Offset { get; set; }

		public string Run { get; set; }

		public int Start { get; set; }

		public bool Omission { get; set; }

		public ScriptMemType Type { get; set; }

		public override string ToString() { return Name; }

		/// <summary>
		/// Options a segment lacks, such as Size or Fill, have no case and are ignored. Each cast
		/// requires value to have the matching type.
		/// </summary>
		public void Set(ScriptOptionType option, object value) {
			switch (option) {
				case ScriptOptionType.Name:
					Name = (string)value;
					break;

				case ScriptOptionType.Define:
					Define = (bool)value;
					break;

				case ScriptOptionType.Load:
					Load = (string)value;
					break;

				case ScriptOptionType.Offset:
					Offset = (int)value;
					break;

				case ScriptOptionType.Run:
					Run = (string)value;
					break;

				case ScriptOptionType.Start:
					Start = (int)value;
					break;

				case ScriptOptionType.Type:
					Type = (ScriptMemType)value;
					break;

				case ScriptOptionType.Omission:
					Omission = (bool)value;
					break;
			}
		}
	}
}
