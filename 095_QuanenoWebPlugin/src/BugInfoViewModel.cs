/*
 * Builds the list of coloured messages for the bug info dialog. It keeps only bug entries whose
 * body names the loaded file's chip family or the given OTP id. All filtering happens once in the
 * constructor, and the view binds to MessageInfos afterwards. OkCommand sets DialogResult to true
 * and raises its change notification. Colour strings are parsed with BrushConverter, and black is
 * used when parsing gives nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Web.Plugin.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Web.Plugin
{
    class BugInfoViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        private RelayCommand _oKFileCommand;
        private string _messageText;
        private List<MessageInfo> _messageInfos = new List<MessageInfo>();

        public BugInfoViewModel(ToolBugInfo toolBugInfo, IBinFile binFile, OtpId otp, string language)
        {
            // A bug item adds one message for each matching body entry. An item whose body matches
            // twice, once by chip family and once by OTP id, is therefore listed twice.
            foreach (var item1 in toolBugInfo.BugItems)
            {
                foreach (var item2 in item1.Body)
                {
                    ChipFamily chipFamily = ChipUtility.ConvertChipFamily(item2);
                    OtpId otpId = ChipUtility.ConvertOtpId(item2);

                    // An entry matches on chip family or on OTP id. The Unknown and Unregisted
                    // values are ruled out first, so an entry that converts to neither never
                    // matches, even when the file itself is unknown.
                    if ((chipFamily != ChipFamily.ChipFamilyUnknown && binFile.Chip.ChipFamily == chipFamily) || (otpId != OtpId.Unregisted && otp == otpId))
                    {
                        // Black stays when the item has no colour string or its string cannot be
                        // turned into a solid brush.
                        SolidColorBrush solidColorBrush = Brushes.Black;
                        if (!string.IsNullOrEmpty(item1.Color))
                        {
                            SolidColorBrush converColor = this.ConvertColor(item1.Color);
                            if(converColor !=null)
                            {
                                solidColorBrush = converColor;
                            }
                        }
                        // The description is chosen by the language argument, and tab characters
                        // are removed before display.
                        string desc = item1.Description[language].Replace("\t","");
                        this.MessageInfos.Add(new MessageInfo(desc, solidColorBrush));
                    }
                }
            }
        }

        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
                // Change notification is raised on every set, even when the value is unchanged,
                // unlike MessageText and MessageInfos.
                RaisePropertyChanged("DialogResult");
            }
        }

        public string MessageText
        {
            get
            {
                return this._messageText;
            }
            set
            {
                if (this._messageText == value)
                {
                    return;
                }

                this._messageText = value;
                this.RaisePropertyChanged("MessageText");
            }
        }

        public List<MessageInfo> MessageInfos
        {
            get
            {
                return this._messageInfos;
            }
            set
            {
                // The comparison is by reference, so assigning the same list raises nothing.
                // Adding to the list in place raises nothing either, because List<T> gives no
                // change notification.
                if (this._messageInfos == value)
                {
                    return;
                }

                this._messageInfos = value;
                this.RaisePropertyChanged("MessageInfos");
            }
        }
        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return _oKFileCommand ?? (_oKFileCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        private void ExecuteOkCommand()
        {
            DialogResult = true;
        }

        /// <summary>
        /// Returns null for an empty string or one BrushConverter cannot parse. For example, "Red"
        /// or "#FF0000" gives a red brush, while "notacolor" gives null.
        /// </summary>
        private SolidColorBrush ConvertColor(string color)
        {
            try
            {
                if(string.IsNullOrEmpty(color))
                {
                    return null;
                }
                var brushConverter = new BrushConverter().ConvertFromString(color);
                return brushConverter as SolidColorBrush;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverse conversion. Any converter exception gives an empty string instead.
        /// </summary>
        private string ConvertColor(SolidColorBrush color)
        {
            try
            {
                return new BrushConverter().ConvertToString(color);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
