/*
 * Fills a string list at construction from an XML resource: each child element named Key with a
 * Word attribute adds that attribute lowercased, and other nodes are skipped.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class ReservePaths : List<string>
    {
        const string KEY = "Key";
        const string WORD = "Word";        
        public ReservePaths()
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(Properties.Resources.ReservePath);
            foreach (System.Xml.XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (node.Name == KEY && node.Attributes[WORD] != null)
                    Add(node.Attributes[WORD].Value.ToLower());
            }
        }
    }
}
