/*
 * Holds a chip's register table as a list of RegisterItem read from an XML resource packed into
 * the application. Each subclass picks its table in its constructor. Initialize lets the two NX1
 * tables ask a GDB-capable device to fill them by register name, while the other tables do nothing
 * there. The nibble helpers rebuild register values from a raw memory buffer, with each item's
 * filters masking one 4-bit piece per byte.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Quaneno.Core;
using Quaneno.QCode.Wpf.Service.Device;
using Quaneno.QCode.Wpf.Utils;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// 注册器集合
    /// </summary>
    public abstract class RegisterColleciton : List<RegisterItem>
    {
        /// <summary>
        /// 讀取內容
        /// </summary>
        /// <param name="path"></param>
        protected void Load(string path)
        {
            // The pack URI names a resource compiled into the application, and items are appended
            // in the order the reader returns them.
            var items = new RegisterTableReader().LoadXml(Application.GetResourceStream(new Uri(path)).Stream);
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public abstract void Initialize(ISolsaTiaice device);

        /// <summary>
        /// Walks the tree recursively and assigns Value only to leaves; parent items keep their
        /// Value.
        /// </summary>
        protected void GetValue_Nibble(byte[] Memory, RegisterItem item)
        {
            if (item.Children.Count > 0)
            {
                foreach (var subItem in item.Children)
                {
                    GetValue_Nibble(Memory, subItem);
                }
            }
            else
            {
                // An item whose bytes run past the buffer end is skipped, leaving its
                // old Value unchanged.
                if (item.Address + item.Length <= Memory.Length)
                {
                    byte[] Data = new byte[item.Length];
                    // Fillters must have no more entries than Length, or Data[i] throws. For
                    // example, with Data {0x03, 0x05} and filters {0x0F, 0x0F}, the value is 0x03
                    // + (0x05 << 4) = 0x53.
                    Array.Copy(Memory, item.Address, Data, 0, item.Length);
                    item.Value = 0;
                    for (int i = 0; i < item.Fillters.Count; i++)
                    {
                        item.Value += (Data[i] & item.Fillters[i]) << (i * 4);
                    }
                }
            }
        }
    }
    class NX1_RegisterColleciton : RegisterColleciton
    {
        public NX1_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NX1.xml");
        }

        /// <summary>
        /// The name array is built once from the items loaded in the constructor and cached; items
        /// added later are not in it.
        /// </summary>
        private string[] _StringArray;
        private string[] StringArray
        {
            get
            {
                if (_StringArray == null)
                {
                    var list = new List<string>();
                    foreach (var item in this)
                    {
                        list.Add(item.Name);
                    }
                    _StringArray = list.ToArray();
                }
                return _StringArray;
            }
        }

        public override void Initialize(ISolsaTiaice device)
        {
            // Only devices implementing IGDBMathod fill this table. For any other device the
            // values are left as they are.
            if (device is IGDBMathod m)
            {
                m.GetRegisterOnly(this, StringArray);
            }
        }
    }
    class NX1EF_RegisterColleciton : RegisterColleciton
    {
        public NX1EF_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NX1EF.xml");
        }

        /// <summary>
        /// Same lazily built name cache as the NX1 table.
        /// </summary>
        private string[] _StringArray;
        private string[] StringArray
        {
            get
            {
                if (_StringArray == null)
                {
                    var list = new List<string>();
                    foreach (var item in this)
                    {
                        list.Add(item.Name);
                    }
                    _StringArray = list.ToArray();
                }
                return _StringArray;
            }
        }

        public override void Initialize(ISolsaTiaice device)
        {
            if (device is IGDBMathod m)
            {
                m.GetRegisterOnly(this, StringArray);
            }
        }
    }
    class NY4_RegisterColleciton : RegisterColleciton
    {
        public NY4_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NY4.xml");
        }

        /// <summary>
        /// Nothing fills this table on Initialize.
        /// </summary>
        public override void Initialize(ISolsaTiaice device)
        {
        }
    }
    class NY5_RegisterColleciton : RegisterColleciton
    {
        public NY5_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NY5.xml");
        }

        public override void Initialize(ISolsaTiaice device)
        {
        }
    }
    class NY6_RegisterColleciton : RegisterColleciton
    {
        public NY6_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NY6.xml");
        }

        public override void Initialize(ISolsaTiaice device)
        {
        }
    }
    class VALRATRA_RegisterColleciton : RegisterColleciton
    {
        public VALRATRA_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_VALRATRA.xml");
        }

        public override void Initialize(ISolsaTiaice device)
        {
        }
    }
    class NY9T_RegisterColleciton : RegisterColleciton
    {
        public NY9T_RegisterColleciton()
        {
            Load("pack://application:,,,/Quaneno.QCode.Wpf;component/Resource/Register/RegisterTable_NY9T.xml");
        }

        public override void Initialize(ISolsaTiaice device)
        {
        }

        /// <summary>
        /// Each nibble comes from its own address. An address past the buffer end contributes zero
        /// but keeps its shift position. With addresses 2 and 7, Memory[2]=0x1A, Memory[7]=0x04 and
        /// filters 0x0F, the value is 0x0A + (0x04 &lt;&lt; 4) = 0x4A.
        /// </summary>
        protected void GetMultiAddressValue_Nibble(byte[] Memory, RegisterItem item)
        {
            item.Value = 0;
            for (int i = 0; i < item.MultiAddress.Count; i++)
            {
                var addr = item.MultiAddress[i];
                if (addr < Memory.Length)
                {
                    item.Value += (Memory[addr] & item.Fillters[i]) << (i * 4);
                }
            }
        }
    }
}
