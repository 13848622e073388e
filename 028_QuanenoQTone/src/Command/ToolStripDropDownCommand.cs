/*
 * Executing asks the toolbar button given at construction to show its drop-down menu items; the
 * parameter is ignored.
 */
namespace Quaneno.QTone.Command
{
    using System;
    using System.Windows;

    using Quaneno.QTone.Core;
    using Quaneno.QTone.Gui;

    internal class ToolStripDropDownCommand : ICommands
    {
        private readonly QTone.Gui.ToolBarButton _toolBarButton;

        public ToolStripDropDownCommand(Quaneno.QTone.Gui.ToolBarButton obj)
            : base()
        {
            this._toolBarButton = obj;
        }

        public override void Execute(Object parameter)
        {
            this._toolBarButton.ShowDropDownMenuItem();
        }
    }
}
