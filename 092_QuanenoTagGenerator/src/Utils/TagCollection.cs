/*
 * Reads the Tags XML resource into lists of embedded resource paths keyed by group id, loading
 * once in the constructor.
 */
using System.Collections.Generic;
using System.Xml;
using Quaneno.TagGenerator.Properties;

namespace Quaneno.TagGenerator.Utils
{
    class TagCollection
    {
        private const string PATH = "Path";

        private Dictionary<int, List<TagInfo>> Tags { get; } = new Dictionary<int, List<TagInfo>>();

        public TagCollection()
        {
            Load();
        }

        private void Load()
        {
            var xml = new XmlDocument();
            xml.LoadXml(Properties.Resources.Tags);

            if (xml.DocumentElement == null) return;

            // Each child of the root becomes one group whose id is its position, so the first
            // child is id 0 and the second is id 1.
            for (var i = 0; i < xml.DocumentElement.ChildNodes.Count; i++)
            {
                var tagInfos = new List<TagInfo>();
                foreach (XmlNode tag in xml.DocumentElement.ChildNodes[i].ChildNodes)
                {
                    tagInfos.Add(new TagInfo { Path = tag.Attributes[PATH].Value });
                }
                Tags[i] = tagInfos;
            }
        }

        public bool ContainID(int id)
        {
            return Tags.ContainsKey(id);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id that was not loaded, so check it with ContainID
        /// first.
        /// </summary>
        public IList<TagInfo> GetTags(int id)
        {
            return Tags[id];
        }
    }
}
