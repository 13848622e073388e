// Stand-in for the IDE host (not in this project): the Windows Forms side of its core. Menus and tool
// bars are built from the codons of the add-in tree: a menu item creates its command, sets the owner
// and runs it; a builder adds the items it builds; the items are built again each time a context menu
// opens.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Miviria.Core.WinForms
{
    /// <summary>
    /// Builds the items of a sub menu each time the menu is built.
    /// </summary>
    public interface ISubmenuBuilder
    {
        ToolStripItem[] BuildSubmenu(Codon codon, object owner);
    }

    /// <summary>
    /// A menu item with a check mark.
    /// </summary>
    public class MenuCheckBox : ToolStripMenuItem
    {
        public MenuCheckBox(string text)
            : base(text)
        {
        }
    }

    public static class MenuService
    {
        public static ContextMenuStrip CreateContextMenu(object owner, string addInTreePath)
        {
            var menu = new ContextMenuStrip();
            menu.Items.AddRange(CreateMenuItems(owner, addInTreePath));
            menu.Opening += (sender, e) =>
            {
                menu.Items.Clear();
                menu.Items.AddRange(CreateMenuItems(owner, addInTreePath));
            };
            return menu;
        }

        internal static ToolStripItem[] CreateMenuItems(object owner, string addInTreePath)
        {
            var items = new List<ToolStripItem>();
            foreach (Codon codon in AddInTree.GetCodons(addInTreePath))
            {
                switch (codon.Name)
                {
                    case "Separator":
                        items.Add(new ToolStripSeparator());
                        break;
                    case "Builder":
                        var builder = (ISubmenuBuilder)Activator.CreateInstance(codon.Class);
                        ToolStripItem[] built = builder.BuildSubmenu(codon, owner);
                        if (built != null)
                        {
                            items.AddRange(built);
                        }
                        break;
                    default:
                        var item = new ToolStripMenuItem(codon.Label);
                        item.Name = codon.Id;
                        Codon itemCodon = codon;
                        item.Click += (sender, e) => RunCommand(itemCodon, owner);
                        items.Add(item);
                        break;
                }
            }
            return items.ToArray();
        }

        internal static void RunCommand(Codon codon, object owner)
        {
            var command = (AbstractCommand)Activator.CreateInstance(codon.Class);
            command.Owner = owner;
            command.Run();
        }
    }

    public static class ToolbarService
    {
        public static ToolStrip CreateToolStrip(object owner, string addInTreePath)
        {
            var toolStrip = new ToolStrip();
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            foreach (Codon codon in AddInTree.GetCodons(addInTreePath))
            {
                if (codon.Name == "Separator")
                {
                    toolStrip.Items.Add(new ToolStripSeparator());
                    continue;
                }
                var button = new ToolStripButton(codon.Label);
                button.Name = codon.Id;
                Codon buttonCodon = codon;
                button.Click += (sender, e) => MenuService.RunCommand(buttonCodon, owner);
                toolStrip.Items.Add(button);
            }
            return toolStrip;
        }
    }

    public static class WinFormsResourceService
    {
        private static Font defaultMonospacedFont;

        public static Font DefaultMonospacedFont
        {
            get
            {
                if (defaultMonospacedFont == null)
                {
                    defaultMonospacedFont = LoadDefaultMonospacedFont(FontStyle.Regular);
                }
                return defaultMonospacedFont;
            }
        }

        public static Font LoadDefaultMonospacedFont(FontStyle style)
        {
            return new Font(FontFamily.GenericMonospace, 10, style);
        }

        public static Font LoadFont(string fontName, int size)
        {
            return new Font(fontName, size);
        }
    }
}
