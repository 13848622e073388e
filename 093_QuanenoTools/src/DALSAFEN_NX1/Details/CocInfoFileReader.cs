/*
 * Loads a COC XML file and collects the name attributes of func elements under coc/jmp-table and
 * coc/otp-func into two lists, keeping document order and duplicates. Any exception while loading
 * or querying is traced and turned into the default NDS32CocInfo rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    static class CocInfoFileReader
    {
        public static NDS32CocInfo ReadCocInfoXml(string xmlFileName)
        {
            try
            {
                NDS32CocInfo infos =  TryReadCocInfoXml(xmlFileName);
                return infos;
            }
            catch (System.IO.IOException e)
            {
                Trace.TraceError("CocInfoFileReader " + e.Message);
            }
            catch (System.FormatException e)
            {
                Trace.TraceError("CocInfoFileReader " + e.Message);
            }
            catch (Exception e)
            {
                Trace.TraceError("CocInfoFileReader " + e.Message);
            }
            return default(NDS32CocInfo);
        }

        private static NDS32CocInfo TryReadCocInfoXml(string xmlFileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileName);
            XmlNamespaceManager nsm = new XmlNamespaceManager(doc.NameTable);
            // Binding prefix x to the root element's namespace lets the XPath queries match
            // elements declared in that namespace.
            nsm.AddNamespace("x", doc.DocumentElement.NamespaceURI);

            NDS32CocInfo info;
            info = default(NDS32CocInfo);
            info.JumpTable = new List<string>();
            info.OtpFuncCalledByXip = new List<string>();

            foreach (XmlNode node in doc.SelectNodes("/x:coc/x:jmp-table/x:func", nsm))
            {
                // A func element without a name attribute throws here; ReadCocInfoXml catches it
                // and discards the entries already read.
                info.JumpTable.Add(node.Attributes["name"].Value);
            }
            foreach (XmlNode node in doc.SelectNodes("/x:coc/x:otp-func/x:func", nsm))
            {
                info.OtpFuncCalledByXip.Add(node.Attributes["name"].Value);
            }

            return info;
        }
    }
}
