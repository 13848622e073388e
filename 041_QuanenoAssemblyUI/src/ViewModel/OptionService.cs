/*
 * Supplies the IC body choices for the options panel and keeps the model's IcBody in step with the
 * selection. The list is built from the available chips, filtered by support type and grouped
 * under family headers, and it starts with an Auto entry that is also the initial selection.
 * Unlock rebuilds it to include bodies that are supported but not normal and returns the selection
 * to Auto.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.UI.Model;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.UI.ViewModel
{

    /// <summary>
    /// One row of the body list: either a selectable body with Text, or a family header whose
    /// Header is set while Body is UNKNOWN and Text is empty.
    /// </summary>
    internal class BodyItem
    {
        public BodyItem(MaskRomId body, string text)
        {
            Body = body;
            Text = text;
        }

        public MaskRomId Body { get; set; }

        public string Header { get; set; }

        public string Text { get; set; }
    }

    internal class OptionService : ViewModelBase
    {
        readonly ProjectModel _model;
        BodyItem _selectedBody;

        public OptionService(ProjectModel model)
        {
            _model = model;
            BodiesCVS = GetBodies(false);
            _selectedBody = BodiesCVS[0];
        }

        public List<BodyItem> BodiesCVS { get; set; }

        public BodyItem SelectedBody
        {
            get
            {
                return _selectedBody;
            }

            set
            {
                _selectedBody = value;


                // Selecting an item writes its body into the model, so a header row or Auto writes
                // UNKNOWN.
                _model.IcBody = value.Body;
                OnPropertyChanged("SelectedBody");
            }
        }

        public void SetBody(MaskRomId body)
        {
            // Selects the first entry with the given body; if none matches, the selection and
            // model stay as they were.
            foreach (var i in BodiesCVS.Where(e => e.Body == body))
            {
                SelectedBody = i;
                return;
            }
        }

        public void Unlock()
        {
            BodiesCVS = GetBodies(true);
            SelectedBody = BodiesCVS[0];
            OnPropertyChanged("BodiesCVS");
        }

        /// <summary>
        /// Variant families share a display name, so NY5P and NY5PS both map to NY5+, NY8S to NY8,
        /// NY9 and NY9S to NY9U; unlisted families map to an empty name.
        /// </summary>
        private string ConvertFamilyToName(ChipFamily family)
        {
            switch (family)
            {
                case ChipFamily.NY4:
                    return "NY4";
                case ChipFamily.NY5:
                    return "NY5";
                case ChipFamily.NY5P:
                    return "NY5+";
                case ChipFamily.NY5PS:
                    return "NY5+";
                case ChipFamily.NY6:
                    return "NY6";
                case ChipFamily.VALRATRA:
                    return "VALRATRA";
                case ChipFamily.NY8:
                    return "NY8";
                case ChipFamily.NY8S:
                    return "NY8";
                case ChipFamily.TELTENIX:
                    return "TELTENIX";
                case ChipFamily.NY9T:
                    return "NY9T";
                case ChipFamily.NY9:
                case ChipFamily.NY9S:
                    return "NY9U";
                default:
                    return "";
            }
        }


        private List<BodyItem> GetBodies(bool showAll)
        {
            var availableChips = AssemblyManager.GetAvailableChips();
            List<BodyItem> bodies = new List<BodyItem>();

            string lastName = "";
            bodies.Add(new BodyItem(MaskRomId.UNKNOWN, "Auto"));
            for (int i = 0; i < availableChips.Length; i++)
            {
                MaskRomId mask = availableChips[i].MaskId;
                IcSupportType supportType = Miviria.Asm.Common.IcBodyListXmlSource.Instance.GetSupportType(mask);
                if (supportType == IcSupportType.NotSupport)
                    continue;

                if (!showAll && supportType != IcSupportType.Normal)
                    continue;

                string text = EnumEx.GetDescription(mask);
                IMaskRom info = MaskRomManager.GetBody(mask);
                // A header is added whenever the family name differs from the previous chip's, so
                // grouping relies on chip order: NY4, NY4, NY5 gives Auto, NY4 header, two bodies,
                // NY5 header, one body. A chip whose family maps to an empty name right after Auto
                // gets no header.
                if (ConvertFamilyToName(info.Family) != lastName)
                {
                    bodies.Add(new BodyItem(MaskRomId.UNKNOWN, string.Empty) { Header = ConvertFamilyToName(info.Family) });
                    lastName = ConvertFamilyToName(info.Family);
                }
                bodies.Add(new BodyItem(mask, text));
            }

            return bodies;
        }
    }
}
