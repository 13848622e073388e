/*
 * View model for an options dialog with four option models: an Iap reserve option and three
 * LED-strip models (single string, scrolling text, sync play). It marks the Iap or LED-strip side
 * dirty whenever one of its models raises PropertyChanged. Changing the language resets the thread
 * cultures and reloads MessageResourceDictionary. OKCommand sets DialogResult to true. The
 * constructor applies the current UI culture; callers should assign the option models before
 * calling Initialize, since the handlers attach only to the instances present at that moment.
 */
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model.ReserveOptionModel;
using Quaneno.Gui.UpdateableResource.Service;
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.LEDStrip;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    public class UdrOptionViewModel : ViewModelBase
    {
        #region Members
        /// <summary>
        /// Only ever set to true within this class; nothing here resets either flag after a save or
        /// cancel.
        /// </summary>
        bool _isIapDirty;
        bool _isLedStripDirty;

        /// <summary>
        /// Stays null until OKCommand runs; no code in this class sets it to false.
        /// </summary>
        bool? _dialogResult = null;

        /// <summary>
        /// Default instances let Initialize subscribe even if the caller never supplies models; an
        /// instance assigned after Initialize gets no dirty-tracking handler.
        /// </summary>
        IapReserveOptionModel _iapReserveOption = new IapReserveOptionModel();
        SingleStringModel _singleStringOption = new SingleStringModel();
        ScrollingTextModel _scrollingTextOption = new ScrollingTextModel();
        SyncPlayModel _syncPlayOption = new SyncPlayModel();

        LanguageType _language;
        WpfLanguageService LanguageService { get; } = new WpfLanguageService();
        RelayCommand _okCommnad;
        bool _isIapEnable = true;
        bool _isLedStripEnable = true;

        #endregion Members

        #region Property

        /// <summary>
        /// Directory joined with the language heads below to locate the resource dictionaries for
        /// each language.
        /// </summary>
        public string LanguageFileDir { get; } = "/Quaneno.Gui.UpdateableResource;component/Language";
        public string UILanguageHead { get; } = "NYUDRUI";
        private string UIMessageLanguageHead { get; } = "NYUDRUIMessage";
        public UdrOptionViewModel()
        {
            // Runs in the constructor so MessageResourceDictionary and the thread cultures are set
            // before any binding reads them.
            InitializeLanguage();
        }
        public ResourceDictionary MessageResourceDictionary { get; set; }

        public LanguageType Language
        {
            get
            {
                return _language;
            }
            set
            {
                // Assigned first because the culture lines below read the Language getter, which
                // returns this field.
                _language = value;
                //選択した言語をUI言語とする
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(WpfLanguageService.ConvertLanguage(Language));
                //メッセージ通知用
                MessageResourceDictionary = LanguageService.GetResourceDictionary(value, LanguageFileDir, UIMessageLanguageHead);
                RaisePropertyChanged(nameof(Language));
            }
        }

        public IapReserveOptionModel IapReserveOption
        {
            get
            {
                return this._iapReserveOption;
            }
            set
            {
                // Replacing the model does not move the PropertyChanged subscription made in
                // Initialize.
                this._iapReserveOption = value;
                RaisePropertyChanged(nameof(IapReserveOption));
            }
        }

        public SingleStringModel SingleStringOption
        {
            get
            {
                return this._singleStringOption;
            }
            set
            {
                this._singleStringOption = value;
                RaisePropertyChanged(nameof(SingleStringOption));
            }
        }
        public ScrollingTextModel ScrollingTextOption
        {
            get
            {
                return this._scrollingTextOption;
            }
            set
            {
                this._scrollingTextOption = value;
                RaisePropertyChanged(nameof(ScrollingTextOption));
            }
        }

        public SyncPlayModel SyncPlayOption
        {
            get
            {
                return this._syncPlayOption;
            }
            set
            {
                this._syncPlayOption = value;
                RaisePropertyChanged(nameof(SyncPlayOption));
            }
        }

        public bool IsIapDirty
        {
            get
            {
                return this._isIapDirty;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value does not change.
                this._isIapDirty = value;
                RaisePropertyChanged(nameof(IsIapDirty));
            }
        }

        public bool IsLedStripDirty
        {
            get
            {
                return this._isLedStripDirty;
            }
            set
            {
                this._isLedStripDirty = value;
                RaisePropertyChanged(nameof(IsLedStripDirty));
            }
        }
        public bool IsIapEnable
        {
            get
            {
                return this._isIapEnable;
            }
            set
            {
                this._isIapEnable = value;
                RaisePropertyChanged(nameof(IsIapEnable));
            }
        }

        public bool IsLedStripEnable
        {
            get
            {
                return this._isLedStripEnable;
            }
            set
            {
                this._isLedStripEnable = value;
                RaisePropertyChanged(nameof(IsLedStripEnable));
            }
        }

        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }
            set
            {
                this._dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }
        #endregion Property

        #region Command

        public ICommand OKCommand
        {
            get
            {
                // Created once on first access and reused; no can-execute delegate is passed, so
                // the command is always enabled.
                return this._okCommnad ?? (this._okCommnad = new RelayCommand(OKFunction));
            }
        }

        #endregion Command

        #region Execute Command


        private void OKFunction()
        {
            DialogResult = true;
        }

        #endregion Execute Command

        #region Public Method

        public void Initialize()
        {
            // Any PropertyChanged event from the Iap model marks it dirty, whichever property
            // changed. Calling Initialize twice adds duplicate handlers, which only set the same
            // flag again.
            IapReserveOption.PropertyChanged += (s, e) =>
            {
                IsIapDirty = true;
            };

            SingleStringOption.PropertyChanged += (s, e) =>
            {
                IsLedStripDirty = true;
            };

            ScrollingTextOption.PropertyChanged += (s, e) =>
            {
                IsLedStripDirty = true;
            };

            SyncPlayOption.PropertyChanged += (s, e) =>
            {
                IsLedStripDirty = true;
            };

            // ToList takes a snapshot, so sections added to Items later get no handler, and
            // removed ones keep theirs. Adding or removing items marks the LED strip dirty only if
            // SyncPlayModel itself raises PropertyChanged.
            foreach (CSVSectionModel model in SyncPlayOption.Items.ToList())
            {
                model.PropertyChanged += (s, e) =>
                {
                    IsLedStripDirty = true;
                };
            }

        }
        public void SetLanguage(string value)
        {
            // Converts the culture-style string to a LanguageType, then lets the Language setter
            // apply the cultures and reload the messages.
            LanguageType language = WpfLanguageService.ConvertLanguage(value);

            Language = language;
        }
        #endregion Public Method

        #region Private Method

        private void InitializeLanguage()
        {
            // Starts from the thread's existing UI culture name; the setter then replaces both
            // cultures with the name converted back from the resulting LanguageType.
            LanguageType language = WpfLanguageService.ConvertLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            Language = language;

        }

        #endregion Private Method
    }
}
