/*
 * Parses a register table from XML into a tree of RegisterItem objects. Each element under the
 * document root becomes a top-level item, and nested elements become children linked back through
 * Parent. Attributes supply the name, a hexadecimal address and lists of hexadecimal values. An
 * item's Value setter notifies listeners through OnValueChangde when the value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaneno.QCode.Wpf.Utils
{
    class RegisterTableReader
    {
        public IList<RegisterItem> LoadXml(System.IO.Stream stream)
        {
            List<RegisterItem> list = new List<RegisterItem>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            foreach (var node in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                list.Add(CreatItem(node, null));
            }
            return (list);
        }

        /// <summary>
        /// The name starts as the element's tag and a Name attribute overrides it; attributes other
        /// than the four listed are ignored. A value that is not valid hexadecimal makes
        /// Int32.Parse throw out of LoadXml.
        /// </summary>
        RegisterItem CreatItem(XmlNode root, RegisterItem parent)
        {
            RegisterItem item = new RegisterItem() { Parent = parent, Name = root.Name };
            foreach (var attr in root.Attributes.OfType<XmlAttribute>())
            {
                switch (attr.Name)
                {
                    case "Name":
                        item.Name = attr.Value;
                        break;
                    case "Address":
                        item.Address = Int32.Parse(attr.Value, System.Globalization.NumberStyles.HexNumber);
                        break;
                    case "Filter":
                        item.Fillters = GetValues_Plus(attr.Value);
                        break;
                    case "MultiAddress":
                        item.MultiAddress = GetValues_Plus(attr.Value);
                        break;
                }
            }

            foreach (var node in root.ChildNodes.OfType<XmlElement>())
            {
                item.Children.Add(CreatItem(node, item));
            }

            return item;
        }

        /// <summary>
        /// Splits on '+' and parses each part as hexadecimal: "FF+0F" gives [255, 15] and "1A"
        /// gives [26]; empty parts, as in "A++B", are dropped.
        /// </summary>
        IList<int> GetValues_Plus(string str)
        {
            List<int> reslut = new List<int>();
            if (str.Contains("+"))
            {
                var parms=str.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var p in parms)
                {
                    reslut.Add(Int32.Parse(p, System.Globalization.NumberStyles.HexNumber));
                }
            }
            else
            {
                reslut.Add(Int32.Parse(str, System.Globalization.NumberStyles.HexNumber));
            }
            return reslut;
        }
    }

    public class RegisterItem
    {
        public RegisterItem Parent { get; set; }
        public string Name { get; set; } = String.Empty;
        int _Value;
        public int Value 
        {
            get { return _Value; }
            set {
                // Listeners run only when the value really changes; setting the same value again
                // raises nothing.
                if(_Value != value)
                {
                    _Value = value;
                    OnValueChangde?.Invoke(value);
                }
            }
        }
        /// <summary>
        /// Defaults to four 0xff entries, so Length is 4 unless a Filter attribute replaces the
        /// list.
        /// </summary>
        public IList<int> Fillters { get; set; } = new List<int>() { 0xff,0xff,0xff,0xff }; 
        public int Length { get { return Fillters.Count; } }
        public int Address { get; set; }
        public IList<int> MultiAddress { get; set; } = new List< int>();
        public int Shitt { get; set; }
        public IList<RegisterItem> Children { get; } = new List< RegisterItem>();

        public Action<int> OnValueChangde;

        public override string ToString()
        {
            return Name;
        }

    }
}
