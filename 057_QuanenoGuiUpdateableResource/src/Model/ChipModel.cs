/*
 * Holds bindable chip details: an IcBody id, a mapping id and an optional UDR size. Setting
 * MappingId also raises IsVisibility, since that flag is computed from it.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class ChipModel : ObservableObject
    {
        private MaskRomId _icBody;
        private string _mappingId;
        private long? _udrSize;

        public MaskRomId IcBody
        {
            get => _icBody;
            set
            {
                _icBody = value;
                RaisePropertyChanged("IcBody");
            }
        }

        public string MappingId
        {
            get => _mappingId;
            set
            {
                _mappingId = value;
                RaisePropertyChanged("MappingId");
                RaisePropertyChanged("IsVisibility");
            }
        }

        public long? UdrSize
        {
            get => _udrSize;
            set
            {
                _udrSize = value;
                RaisePropertyChanged("UdrSize");
            }
        }

        /// <summary>
        /// IsVisibility is false only when MappingId is exactly "-". Null, empty or any other text
        /// gives true.
        /// </summary>
        public bool IsVisibility => MappingId!="-";
       
    }
}
