/*
 * Records color-mark edits made in QColorDialog so that an undo history can reverse and reapply
 * them. Each class captures at construction the values its edit needs, such as the mark, its
 * position, old and new color, offset or type, and the selected index, and keeps them in readonly
 * fields. Undo and Redo hold no logic of their own: they hand the stored values back to matching
 * Undo and Redo methods on the dialog, which performs the actual change. Each object keeps
 * references to the dialog and to mark instances, so replay acts on those same objects.
 */
using System.Collections.Generic;
using System.Drawing;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Undo;

namespace Quaneno.Action.Gui.ActionComponent.Dialog;

/// <summary>
/// Common base that restates IUndoable as abstract members, so the undo history can treat every
/// kind of mark edit alike.
/// </summary>
internal abstract class AbstractDataUndo : IUndoable
{
    #region IUndoable Members

    public abstract void Undo();
    public abstract void Redo();

    #endregion
}

internal class AddColorMarkUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    private readonly int index;
    private readonly IColorMark addMark;
    /// <summary>
    /// Selection index captured when the mark was added, handed back to the dialog on undo.
    /// </summary>
    private readonly int selectedMarkIndex;

    public AddColorMarkUndo(QColorDialog Dialog, int Index, IColorMark AddMark, int SelectedMarkIndex)
    {
        this.qColorDialog = Dialog;
        this.index = Index;
        this.addMark = AddMark;
        this.selectedMarkIndex = SelectedMarkIndex;
    }

    #region IUndoable Members

    public override void Undo()
    {
        // Undo needs only the insertion position and the earlier selection, not the mark itself.
        this.qColorDialog.UndoAddColorMark(this.index, this.selectedMarkIndex);
    }

    public override void Redo()
    {
        // Redo reinserts the same mark instance at its recorded position, which is passed for both
        // index arguments.
        this.qColorDialog.RedoAddColorMark(this.index, this.addMark, this.index);
    }

    #endregion
}

internal class DeleteColorMarkUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    private readonly int index;
    private readonly IColorMark deleteMark;
    private readonly int selectedMarkIndex;

    public DeleteColorMarkUndo(QColorDialog Dialog, int Index, IColorMark DeleteMark, int SelectedMarkIndex)
    {
        this.qColorDialog = Dialog;
        this.index = Index;
        this.deleteMark = DeleteMark;
        this.selectedMarkIndex = SelectedMarkIndex;
    }

    #region IUndoable Members

    public override void Undo()
    {
        // Undo reinserts the deleted instance at its former position, passing that position for
        // both index arguments.
        this.qColorDialog.UndoDeleteColorMark(this.index, this.deleteMark, this.index);
    }

    public override void Redo()
    {
        // Redo removes at the stored position again and passes the selection captured at delete
        // time.
        this.qColorDialog.RedoDeleteColorMark(this.index, this.selectedMarkIndex);
    }

    #endregion
}

internal class DragColorMarkUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    /// <summary>
    /// The dictionary is stored by reference, not copied, so any later change to it also changes
    /// what Undo and Redo replay.
    /// </summary>
    private readonly Dictionary<IColorMark, IColorMark> dragedMarks;

    public DragColorMarkUndo(QColorDialog Dialog, Dictionary<IColorMark, IColorMark> DragedMarks)
    {
        this.qColorDialog = Dialog;
        this.dragedMarks = DragedMarks;
    }

    #region IUndoable Members

    public override void Undo()
    {
        this.qColorDialog.UndoDragColorMark(this.dragedMarks);
    }

    public override void Redo()
    {
        this.qColorDialog.RedoDragColorMark(this.dragedMarks);
    }

    #endregion
}

internal class MarkColorChangedUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    private readonly IColorMark changedMark;
    private readonly int selectedMarkIndex;
    /// <summary>
    /// Both colors are kept so that Undo and Redo each set an absolute value rather than toggling
    /// the current one.
    /// </summary>
    private readonly Color oldColor;
    private readonly Color newColor;

    public MarkColorChangedUndo(QColorDialog Dialog, IColorMark ChangedMark, Color OldColor, Color NewColor, int SelectedMarkIndex)
    {
        this.qColorDialog = Dialog;
        this.changedMark = ChangedMark;
        this.oldColor = OldColor;
        this.newColor = NewColor;
        this.selectedMarkIndex = SelectedMarkIndex;
    }

    #region IUndoable Members

    public override void Undo()
    {
        this.qColorDialog.UndoMarkColorChanged(this.changedMark, this.oldColor, this.selectedMarkIndex);
    }

    public override void Redo()
    {
        this.qColorDialog.RedoMarkColorChanged(this.changedMark, this.newColor, this.selectedMarkIndex);
    }

    #endregion
}

internal class MarkOffsetChangedUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    private readonly IColorMark offsetChangedMark;
    /// <summary>
    /// Offsets are stored as absolute values; unlike the color and type edits, this edit carries no
    /// selection index.
    /// </summary>
    private readonly double oldOffset;
    private readonly double newOffset;

    public MarkOffsetChangedUndo(QColorDialog Dialog, IColorMark OffsetChangedMark, double OldOffset, double NewOffset)
    {
        this.qColorDialog = Dialog;
        this.offsetChangedMark = OffsetChangedMark;
        this.oldOffset = OldOffset;
        this.newOffset = NewOffset;
    }

    #region IUndoable Members

    public override void Undo()
    {
        this.qColorDialog.UndoMarkOffsetChanged(this.offsetChangedMark, this.oldOffset);
    }

    public override void Redo()
    {
        this.qColorDialog.RedoMarkOffsetChanged(this.offsetChangedMark, this.newOffset);
    }

    #endregion
}

internal class MarkTypeChangedUndo : AbstractDataUndo
{
    private readonly QColorDialog qColorDialog;
    private readonly IColorMark changedMark;
    private readonly int selectedMarkIndex;
    /// <summary>
    /// Old and new type are kept together so the same object can be undone and redone repeatedly.
    /// </summary>
    private readonly ColorMarkType oldType;
    private readonly ColorMarkType newType;

    public MarkTypeChangedUndo(QColorDialog Dialog, IColorMark ChangedMark, ColorMarkType OldType, ColorMarkType NewType, int SelectedMarkIndex)
    {
        this.qColorDialog = Dialog;
        this.changedMark = ChangedMark;
        this.oldType = OldType;
        this.newType = NewType;
        this.selectedMarkIndex = SelectedMarkIndex;
    }

    #region IUndoable Members

    public override void Undo()
    {
        this.qColorDialog.UndoMarkTypeChanged(this.changedMark, this.oldType, this.selectedMarkIndex);
    }

    public override void Redo()
    {
        this.qColorDialog.RedoMarkTypeChanged(this.changedMark, this.newType, this.selectedMarkIndex);
    }

    #endregion
}
