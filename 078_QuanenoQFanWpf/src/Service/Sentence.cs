/*
 * A list of action steps that also carries a DataItem owner and a Loop flag. A change to Loop is
 * reported through the owner's RaiseProjectChange.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
namespace Quaneno.QFan.Wpf.Service
{
    public class Sentence:List<ActionItem>
    {
        public Sentence(DataItem item)
        {
            Item = item;
        }
        DataItem Item { get;}
        void RaiseChanged()
        {
            // Item is never null-checked, so a Sentence built with null throws when Loop changes.
            Item.RaiseProjectChange();
        }
        bool _Loop = false;
        public bool Loop
        {
            get { return _Loop; }
            set
            {
                if (_Loop != value)
                {
                    _Loop = value;
                    RaiseChanged();
                }
            }
        }
    }
}
