/*
 * Builds a tree of bindable view models for choosing chip templates. A series holds one entry per
 * chip in its chip list. Each chip entry holds one category per template collection that the
 * template service returns for that chip's ID, and each category holds one entry per template.
 * Selection and expansion flags raise change notifications only when the value actually changes.
 * Each chip entry creates its own TemplatePanel with itself as data context, and categories and
 * templates re-raise their text properties when the culture changes.
 */
using GalaSoft.MvvmLight;
using Quaneno.Core;
using Quaneno.QCode.Wpf.Service.Template;
using Quaneno.QCode.Wpf.View.Template;
using Quaneno.QCode.Wpf.ViewModel.Option.ICBody;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.ViewModel.Template
{
    class SeriesModel : ObservableObject
    {
        public IList<ChipTemplateModel> Collecition { get; } = new List<ChipTemplateModel>();
        /// <summary>
        /// Builds one ChipTemplateModel per chip in list.Chips, in list order, asking the service
        /// for that chip's templates by ID; a null or empty result is accepted and simply yields a
        /// chip entry with no categories.
        /// </summary>
        public SeriesModel(ChipList list, UserControl ctrl,TemplateService service)
        {
            this.Chips = list;
            this.Ctrl = ctrl;
            foreach (var item in list.Chips)
            {
                this.Collecition.Add(new ChipTemplateModel(
                    this,
                    item,
                    service.GetTemplates(item.ID)
                    ));
            }
        }
        public ChipList Chips { get; }
        public UserControl Ctrl { get; }
        /// <summary>
        /// Returns the first chip entry whose chip ID equals id; when none matches, including an
        /// empty series, model is null and the method returns false.
        /// </summary>
        public bool Contains(MaskRomId id, out ChipTemplateModel model)
        {
            model = this.Collecition.FirstOrDefault(o => o.Chip.ID == id);
            return model != null;
        }

        bool _IsExpanded;
        bool _IsSelected;

        public string Text => this.Chips.Text;
        public bool IsExpanded
        {
            get => this._IsExpanded;
            set
            {
                if (this._IsExpanded != value)
                {
                    this._IsExpanded = value;
                    this.RaisePropertyChanged(nameof(IsExpanded));
                }
            }
        }
        public bool IsSelected
        {
            get => this._IsSelected;
            set
            {
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }


    }
    class ChipTemplateModel : ObservableObject
    {
        /// <summary>
        /// Wraps each template collection in a TemplateModelCollection; the null-conditional Count
        /// check lets a null list behave like an empty one, leaving ItemSource empty and
        /// SelectedItem null.
        /// </summary>
        public ChipTemplateModel(SeriesModel owner, ChipViewModel vm, System.Collections.Generic.List<TemplateCollection> templates)
        {
            this.Owner = owner;
            this.Chip = vm;
            this.ItemSource = new List<TemplateModelCollection>();
            if (templates?.Count>0)
            {
                foreach (var item in templates)
                {
                    this.ItemSource.Add(new TemplateModelCollection(item));
                }
            }
            // The first category starts selected, as the first template of each category does.
            this.SelectedItem = this.ItemSource.FirstOrDefault();

            // The panel is created inside the constructor, so every chip entry owns exactly one
            // view bound to itself, and Ctrl is never null once construction succeeds.
            Ctrl = new TemplatePanel()
            {
                DataContext = this,
            };
        }
        public SeriesModel Owner { get; }
        public ChipViewModel Chip { get; }
        public UserControl Ctrl { get; }
        bool _IsSelected;
        TemplateModelCollection _SelectedItem;
        public string Text => this.Chip.ICBody;
        public bool IsSelected
        {
            get => this._IsSelected;
            set
            {
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
        public TemplateModelCollection SelectedItem
        {
            get => this._SelectedItem;
            set
            {
                if (this._SelectedItem != value)
                {
                    this._SelectedItem = value;
                    this.RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }
        public IList<TemplateModelCollection> ItemSource { get; }
        public override string ToString() => this.Text;
    }
    class TemplateModelCollection : ObservableObject
    {
        public IList<TemplateModel> Collecition { get; } = new List<TemplateModel>();
        public TemplateModelCollection(TemplateCollection coll)
        {
            this.Coll = coll;
            foreach (var item in coll)
            {
                // Count is read before Add, so only the first template is marked IsSelected;
                // SelectedItem is not set here and stays null until the view assigns it.
                this.Collecition.Add(new TemplateModel(item) { IsSelected = this.Collecition.Count == 0 });
            }
            // Text reads straight through to the collection, so raising its change here is what
            // makes bindings re-read it after a culture change.
            CultureService.CurrentCultureChanged += (obj) =>
            {
                this.RaisePropertyChanged(nameof(this.Text));
            };
        }
        public TemplateCollection Coll { get; }
        TemplateModel _SelectedItem;
        public TemplateModel SelectedItem
        {
            get => this._SelectedItem;
            set
            {
                if (this._SelectedItem != value)
                {
                    this._SelectedItem = value;
                    this.RaisePropertyChanged(nameof(this.SelectedItem));
                }
            }
        }

        public string Text => this.Coll.Text;
    }
    class TemplateModel : ObservableObject
    {
        public TemplateModel(TemplateInfo info)
        {
            this.Info = info;
            CultureService.CurrentCultureChanged += (obj) =>
            {
                this.RaisePropertyChanged(nameof(this.Text));
                this.RaisePropertyChanged(nameof(this.Description));
            };
        }
        public TemplateInfo Info { get; }
        /// <summary>
        /// Both properties return null when Info is null, so a missing template shows as empty text
        /// rather than throwing.
        /// </summary>
        public string Text => this.Info?.Text;
        public string Description => this.Info?.Description;
        bool _IsSelected;
        public bool IsSelected
        {
            get => this._IsSelected;
            set
            {
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
    }
}
