// Stand-in for the AvalonDock docking library (Xceed.Wpf.AvalonDock): a docking manager that holds a tree
// of layout elements (panes and their contents, found by ContentId); it arranges nothing on screen.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
        public LayoutRoot Layout { get; set; } = new LayoutRoot();
    }
}

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutElement Parent { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
    }

    public abstract class LayoutElement : ILayoutElement
    {
        public ILayoutElement Parent { get; internal set; }
    }

    /// <summary>
    /// An element with children; adding a child makes this its parent.
    /// </summary>
    public abstract class LayoutGroup : LayoutElement, ILayoutContainer
    {
        protected LayoutGroup()
        {
            Items.CollectionChanged += (s, e) =>
            {
                if (e.NewItems == null) return;
                foreach (LayoutElement item in e.NewItems) item.Parent = this;
            };
        }

        public ObservableCollection<LayoutElement> Items { get; } = new ObservableCollection<LayoutElement>();

        public IEnumerable<ILayoutElement> Children => Items;
    }

    public class LayoutRoot : LayoutGroup
    {
    }

    public class LayoutPanel : LayoutGroup
    {
    }

    public class LayoutAnchorablePane : LayoutGroup
    {
    }

    public class LayoutDocumentPane : LayoutGroup
    {
    }

    public abstract class LayoutContent : LayoutElement
    {
        public string ContentId { get; set; }

        public string Title { get; set; }

        public object Content { get; set; }

        public bool IsSelected { get; set; }
    }

    public class LayoutAnchorable : LayoutContent
    {
        public bool IsVisible { get; private set; } = true;

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;
    }

    public class LayoutDocument : LayoutContent
    {
    }

    public static class Extensions
    {
        /// <summary>
        /// Every element below the given one, depth first.
        /// </summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            if (element is ILayoutContainer container)
            {
                foreach (var child in container.Children)
                {
                    yield return child;
                    foreach (var descendent in child.Descendents())
                        yield return descendent;
                }
            }
        }
    }
}
