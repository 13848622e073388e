/*
 * Root of the register XML document, holding one entry per ic element; LoadIxbeZoXml deserializes
 * it from a resource embedded in this assembly.
 */
using System.Xml.Serialization;

namespace Quaneno.Assembly.Chips.Definition
{
	[XmlRoot("register-define")]
	public class NY5RegisterDocModel
	{
		[XmlElement("ic")]
		public NY5RegisterIcModel[] IcList;

		public static NY5RegisterDocModel LoadIxbeZoXml()
		{
			var stream = typeof(NY5RegisterDocModel).Assembly.GetManifestResourceStream(
				"Quaneno.Assembly.Resource.ixbezo-register.xml");
			using (stream)
			{
				var xml = new XmlSerializer(typeof(NY5RegisterDocModel));
				return (NY5RegisterDocModel)xml.Deserialize(stream);
			}
		}
	}
}
