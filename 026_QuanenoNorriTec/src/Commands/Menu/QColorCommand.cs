/*
 * Opens the color editing dialog for the current section of the selected design tab and stores
 * what the dialog returns. Run reads the section's stored color settings from ProjectServices, or
 * builds defaults when there are none, and converts them into a QColorDialogSettings object for
 * the section's DrawQColor. A non-null result is converted back into new stored settings and
 * passed to RefreshQColorSettings. Pins go out as display text through GetPinText and come back as
 * names through GetPinName. Mark offsets are rebased against the dialog's selected range on the
 * way back.
 */
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.NorriTec.ExceptionHandle;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.NorriTec.Services.Project;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
	public class QColorCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			// Run does nothing unless a project is open, the selected tab is a design page and
			// that page's editor has a current section.
			if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null)
			{
				string sectionName = (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SectionName;
				Generator.QColorSettings qColorSettings = ProjectServices.GetQColorSettings(sectionName);
				// With no stored settings for this section name, defaults are built whose length
				// is the span of the section's current selection, for example a range from 2.5 to
				// 10 gives a length of 7.5.
				if (qColorSettings == null)
				{
					qColorSettings = new Generator.QColorSettings();
					qColorSettings.Name = sectionName;
					double length = (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SelectedRange.End - (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SelectedRange.Start;
					qColorSettings.Length = length;
				}
				QColorDialogSettings qColorDialogSettings = new QColorDialogSettings();
				qColorDialogSettings.ProductName = System.Windows.Forms.Application.ProductName;
				// The dialog's version text is the assembly product with its literal prefix
				// removed, followed by a fixed build tag.
				qColorDialogSettings.ProductVersion = Core.ApplicationInfo.AssemblyProduct.Replace("Q-Light ", string.Empty) + " [Build: 181018.00]";
				qColorDialogSettings.Name = (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.SectionName;
				qColorDialogSettings.Loop = qColorSettings.Loop;
				qColorDialogSettings.Length = qColorSettings.Length;
				// An empty stored pin leaves the dialog's pin untouched. A non-empty one is
				// converted to display text through ChipSpecification.GetPinText, and if that
				// lookup yields an empty string, ExceptionHandler.Throw is called with code 1
				// instead. The green and blue pins below follow the same rule.
				if (qColorSettings.Pins.RedPin != string.Empty)
				{
					if (Core.ChipSpecification.GetPinText(qColorSettings.Pins.RedPin) != string.Empty)
					{
						qColorDialogSettings.Pins.RedPin = Core.ChipSpecification.GetPinText(qColorSettings.Pins.RedPin);
					}
					else
					{
						ExceptionHandler.Throw(1);
					}
				}
				if (qColorSettings.Pins.GreenPin != string.Empty)
				{
					if (Core.ChipSpecification.GetPinText(qColorSettings.Pins.GreenPin) != string.Empty)
					{
						qColorDialogSettings.Pins.GreenPin = Core.ChipSpecification.GetPinText(qColorSettings.Pins.GreenPin);
					}
					else
					{
						ExceptionHandler.Throw(1);
					}
				}
				if (qColorSettings.Pins.BluePin != string.Empty)
				{
					if (Core.ChipSpecification.GetPinText(qColorSettings.Pins.BluePin) != string.Empty)
					{
						qColorDialogSettings.Pins.BluePin = Core.ChipSpecification.GetPinText(qColorSettings.Pins.BluePin);
					}
					else
					{
						ExceptionHandler.Throw(1);
					}
				}
				qColorDialogSettings.Offsets.RedOffset = qColorSettings.Offsets.RedOffset;
				qColorDialogSettings.Offsets.GreenOffset = qColorSettings.Offsets.GreenOffset;
				qColorDialogSettings.Offsets.BlueOffset = qColorSettings.Offsets.BlueOffset;
				qColorDialogSettings.Ratios.RedRatio = qColorSettings.Ratios.RedRatio;
				qColorDialogSettings.Ratios.GreenRatio = qColorSettings.Ratios.GreenRatio;
				qColorDialogSettings.Ratios.BlueRatio = qColorSettings.Ratios.BlueRatio;
				// Each stored mark is copied field by field into a new HexagonColorMark, so the
				// dialog gets its own mark objects rather than the ones held in the stored
				// settings.
				foreach (IColorMark mark in qColorSettings.Marks)
				{
					IColorMark iColorMark = new HexagonColorMark();
					iColorMark.ID = mark.ID;
					iColorMark.Type = mark.Type;
					iColorMark.Offset = mark.Offset;
					iColorMark.Color = mark.Color;
					qColorDialogSettings.ColorMarks.Add(iColorMark);
				}
				foreach (Color customColor in qColorSettings.CustomColors)
				{
					qColorDialogSettings.CustomColors.Add(customColor);
				}
				// DrawQColor receives the assembled settings; only a non-null return is written
				// back, otherwise the stored settings are left as they were.
				QColorDialogSettings editedDialogSettings = (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.DrawQColor(qColorDialogSettings);
				if (editedDialogSettings != null)
				{
					Generator.QColorSettings editedSettings = new Generator.QColorSettings();
					editedSettings.Name = editedDialogSettings.Name;
					editedSettings.Loop = editedDialogSettings.Loop;
					// Length comes from the range selected in the dialog, not from the length
					// passed in, e.g. a dialog range of 10 to 25 is stored as 15.
					editedSettings.Length = editedDialogSettings.SelectedRange.End - editedDialogSettings.SelectedRange.Start;
					editedSettings.Ratios.RedRatio = editedDialogSettings.Ratios.RedRatio;
					editedSettings.Ratios.GreenRatio = editedDialogSettings.Ratios.GreenRatio;
					editedSettings.Ratios.BlueRatio = editedDialogSettings.Ratios.BlueRatio;
					editedSettings.Offsets.RedOffset = editedDialogSettings.Offsets.RedOffset;
					editedSettings.Offsets.GreenOffset = editedDialogSettings.Offsets.GreenOffset;
					editedSettings.Offsets.BlueOffset = editedDialogSettings.Offsets.BlueOffset;
					// Unlike the outgoing direction, every pin is converted back with GetPinName
					// with no empty check first; a pin whose name lookup returns an empty string
					// leads to ExceptionHandler.Throw with code 0.
					if (Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.RedPin) != string.Empty)
					{
						editedSettings.Pins.RedPin = Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.RedPin);
					}
					else
					{
						ExceptionHandler.Throw(0);
					}
					if (Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.GreenPin) != string.Empty)
					{
						editedSettings.Pins.GreenPin = Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.GreenPin);
					}
					else
					{
						ExceptionHandler.Throw(0);
					}
					if (Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.BluePin) != string.Empty)
					{
						editedSettings.Pins.BluePin = Core.ChipSpecification.GetPinName(editedDialogSettings.Pins.BluePin);
					}
					else
					{
						ExceptionHandler.Throw(0);
					}
					foreach (IColorMark colorMark in editedDialogSettings.ColorMarks)
					{
						IColorMark storedMark = new HexagonColorMark();
						storedMark.ID = colorMark.ID;
						storedMark.Type = colorMark.Type;
						// Mark offsets are stored relative to the start of the dialog's selected
						// range: a mark at 12 in a range starting at 10 is stored with offset 2.
						storedMark.Offset = colorMark.Offset - editedDialogSettings.SelectedRange.Start;
						storedMark.Color = colorMark.Color;
						editedSettings.Marks.Add(storedMark);
					}
					foreach (Color dialogCustomColor in editedDialogSettings.CustomColors)
					{
						editedSettings.CustomColors.Add(dialogCustomColor);
					}
					// The section is identified to ProjectServices only through the Name field
					// copied from the dialog settings.
					ProjectServices.RefreshQColorSettings(editedSettings);
				}
			}
		}

		/// <summary>
		/// Enabled under the same conditions Run checks, plus the current section reporting
		/// CanQColor.
		/// </summary>
		public override bool IsEnabled
		{
			get
			{
				if (!ProjectServices.IsNullProject && Gui.FormSingleton.MainForm.TabManagerControl != null && Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab is DesignTabPage && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection != null && (Gui.FormSingleton.MainForm.TabManagerControl.SelectedTab as DesignTabPage).SectionEditor.CurrentSection.CanQColor)
				{
					return true;
				}
				return false;
			}
		}
	}
}
