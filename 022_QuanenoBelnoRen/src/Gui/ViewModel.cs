using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.Util;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// Data of the main window: the conversion project, the source and target bodies offered for
    /// the opened file, the path of the last converted output and the menu entries.
    /// </summary>
    internal class ViewModel : NotifyData
    {
        #region 建構子
        public ViewModel()
        {
            foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)))
            {
                MenuItems[type] = new ContextMenuItem
                {
                    Command = MenuItemWords.GetCommand(type, this),
                    InputGesture = MenuItemWords.GetInputGesture(type),
                    Images = Enum.GetValues(typeof(ImageStateType)).Cast<ImageStateType>()
                        .ToDictionary(state => state, state => ImageStateWords.GetBitmapImage(type, state)),
                };
            }
            SetLanguage();
        }
        #endregion

        #region 屬性
        public CodeConverterProject CodeConverterProject { get; } = new CodeConverterProject();

        /// <summary>
        /// The output of the last conversion; empty until a conversion has written it.
        /// </summary>
        public OptionBase<string> ConvertPath { get; } = new OptionBase<string>(string.Empty, true);

        /// <summary>
        /// Source bodies the opened file allows: name and display text.
        /// </summary>
        public ObservableDictionary<string, string> IcBodys { get; } = new ObservableDictionary<string, string>();

        private string _icBody = string.Empty;

        /// <summary>
        /// The chosen source body; choosing another one reads the file again for it.
        /// </summary>
        public string IcBody
        {
            get => _icBody;
            set
            {
                _icBody = value ?? string.Empty;
                if (_icBody != string.Empty) CodeConverterProject.ChangeIcBody(_icBody);
                OnPropertyChanged(nameof(IcBody));
                OnPropertyChanged(nameof(RecommendedIc));
            }
        }

        /// <summary>
        /// Target bodies offered for the opened file, with their display text.
        /// </summary>
        public ObservableDictionary<MaskRomId, string> MaskRomIds { get; } = new ObservableDictionary<MaskRomId, string>();

        /// <summary>
        /// The opened file's recommended body, named as the target list names it.
        /// </summary>
        public string RecommendedIc => CodeConverterProject.BinFile?.RecommendedIc.GetDescription().Replace();

        private MaskRomId _targetIcBody = (MaskRomId)(-1);

        public MaskRomId TargetIcBody
        {
            get => _targetIcBody;
            set
            {
                _targetIcBody = value;
                CodeConverterProject.TargetIcBody = MaskRomManager.GetBody(value) as IMicronMaskRom;
                OnPropertyChanged(nameof(TargetIcBody));
            }
        }

        /// <summary>
        /// Engineering mode of the option window; nothing in this tool turns it on.
        /// </summary>
        public bool UserEngineeringUnlock { get; set; }

        public Dictionary<MenuItemType, ContextMenuItem> MenuItems { get; } = new Dictionary<MenuItemType, ContextMenuItem>();

        /// <summary>
        /// Texts of the window's labels in the current language.
        /// </summary>
        public Dictionary<LabelType, string> Labels { get; } = new Dictionary<LabelType, string>();
        #endregion

        #region 類別方法
        /// <summary>
        /// Forgets the opened file: its bodies, the chosen target, the output path and the
        /// messages.
        /// </summary>
        internal void ClearAllObject()
        {
            IcBodys.Clear();
            _icBody = string.Empty;
            MaskRomIds.Clear();
            _targetIcBody = (MaskRomId)(-1);
            CodeConverterProject.TargetIcBody = null;
            ConvertPath.Value = string.Empty;
            CodeConverterProject.FilePath.Value = string.Empty;
            CodeConverterProject.Messages.Clear();
            OnPropertyChanged();
        }

        /// <summary>
        /// Offers the target bodies of the opened file's group and picks the recommended one.
        /// </summary>
        internal void MaskRomIdsChange()
        {
            MaskRomIds.Clear();
            var binFile = CodeConverterProject.BinFile;
            if (binFile == null) return;
            foreach (var id in BodyConstantService.BodyList(binFile).Where(BodyConstantService.GetMaskRomDisplay))
            {
                MaskRomIds[id] = id.GetDescription().Replace();
            }
            var recommended = binFile.RecommendedIc;
            if ((int)recommended != -1 && !MaskRomIds.ContainsKey(recommended))
            {
                MaskRomIds[recommended] = recommended.GetDescription().Replace();
            }
            TargetIcBody = recommended;
        }

        /// <summary>
        /// Menu and label texts in the current language.
        /// </summary>
        internal void SetLanguage()
        {
            foreach (var item in MenuItems)
            {
                item.Value.Title = item.Key.GetLanguage();
            }
            foreach (LabelType type in Enum.GetValues(typeof(LabelType)))
            {
                Labels[type] = type.GetLanguage();
            }
            OnPropertyChanged(nameof(Labels));
        }

        /// <summary>
        /// Messages already shown, again in the current language.
        /// </summary>
        internal void ChangeLanguage()
        {
            foreach (var message in CodeConverterProject.Messages)
            {
                message.GetLanguage();
            }
            OnPropertyChanged();
        }
        #endregion
    }
}
