/*
 * Reopens the settings dialog of an existing signal action block so its parameters can be edited.
 * The block is looked up in the sync entry named by the last index in SelectSyncIndexs, at the
 * position Selected.StartAddress. The selection is then moved to the block's full range, the
 * matching view model is filled from the block's stored values, and that view model's modal window
 * is shown. InternalCanExecute repeats the same lookup and enables the command only for block
 * classes, Type tags and parameter ranges that Execute can load. Drops stay disabled while a
 * dialog is open.
 */
using System.Linq;
using System.Windows;

using Quaneno.Audio.Telrevan;
using Quaneno.QFile;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Undo;

using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
  /// <summary>
  /// Execute never writes to the block itself; it copies the block's values into view models that
  /// the opened window reaches through DataContext, which is the main ViewModel.
  /// </summary>
  internal class EditPropertyCommand : AbstractMenuItemCommand
  {
    internal EditPropertyCommand(ViewModel viewModel)
      : base(viewModel, MenuItemType.EditProperty) { }

    /// <summary>
    /// Execute relies on InternalCanExecute having passed: the file is loaded, SelectSyncIndexs is
    /// non-empty, its last index is a key in Syncs, and a block exists at Selected.StartAddress.
    /// The branches are separate if statements rather than an else chain, so a window opens for
    /// every branch whose class test and Type test both match.
    /// </summary>
    public override void Execute(object? parameter)
    {
      try
      {
        this.ViewModel.AllowDrop = false;
        this.ViewModel.Player?.Stop();
        // Uses the last entry of SelectSyncIndexs as the sync key and Selected.StartAddress as the
        // index into that sync's SignalActionData. This is the same lookup that InternalCanExecute
        // checks.
        var signalActionBlock = this.ViewModel.TelrevanFile!.Syncs[this.ViewModel!.SelectSyncIndexs!.Value[this.ViewModel!.SelectSyncIndexs.Value.Count - 1]].SignalActionData[this.ViewModel.Selected.StartAddress];
        // Moves the selection to the block's stored start and end, cast to int. The loops below
        // add Selected.StartAddress to relative sample offsets, so this must run before them.
        this.ViewModel.Selected.Change((int)signalActionBlock.StartAddress, (int)signalActionBlock.EndAddress);
        // Each branch calls Iinitialization before copying in stored values, so values left over
        // from an earlier dialog are overwritten rather than mixed in.
        if (signalActionBlock is LevelControlSignalActionBlock levelControlSignalActionBlock && levelControlSignalActionBlock.Type == Audio.Telrevan.LevelType.LEVEL_CONTROL)
        {
          this.ViewModel.LevelControlViewModel.Iinitialization();
          this.ViewModel.LevelControlViewModel.Level.Value = (int)levelControlSignalActionBlock.Level;
          new LevelControlWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("LevelControlTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        // Ascend and descend blocks both carry a pair of initial and final levels, which are cast
        // to int for the view model.
        if (signalActionBlock is AscendSignalActionBlock ascendSignalActionBlock && ascendSignalActionBlock.Type == Audio.Telrevan.LevelType.ASCEND)
        {
          this.ViewModel.AscendViewModel.Iinitialization();
          this.ViewModel.AscendViewModel.Level.Initial.Value = (int)ascendSignalActionBlock.InitialLevel;
          this.ViewModel.AscendViewModel.Level.Final.Value = (int)ascendSignalActionBlock.FinalLevel;
          new AscendWindow()
          {
            Title = GuiFactory.GetXmlDataProviderString("AscendTitle"),
            Owner = this.Window!,
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is DescendSignalActionBlock descendSignalActionBlock && descendSignalActionBlock.Type == Audio.Telrevan.LevelType.DESCEND)
        {
          this.ViewModel.DescendViewModel.Iinitialization();
          this.ViewModel.DescendViewModel.Level.Initial.Value = (int)descendSignalActionBlock.InitialLevel;
          this.ViewModel.DescendViewModel.Level.Final.Value = (int)descendSignalActionBlock.FinalLevel;
          new DescendWindow()
          {
            Title = GuiFactory.GetXmlDataProviderString("DescendTitle"),
            Owner = this.Window!,
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        // The three Synchronize flags are not stored in the block. Each is derived as true exactly
        // when its initial and final values are equal; for example, a duty cycle of 50 to 50 gives
        // true, and 30 to 70 gives false.
        if (signalActionBlock is FlashingSignalActionBlock flashingSignalActionBlock && flashingSignalActionBlock.Type == Audio.Telrevan.LevelType.FLASHING)
        {
          this.ViewModel.FlashingViewModel.Iinitialization();
          this.ViewModel.FlashingViewModel.Frequency.Initial.Value = flashingSignalActionBlock.InitialFrequency;
          this.ViewModel.FlashingViewModel.Frequency.Final.Value = flashingSignalActionBlock.FinalFrequency;
          this.ViewModel.FlashingViewModel.Frequency.Synchronize.Value = this.ViewModel.FlashingViewModel.Frequency.Initial.Value == this.ViewModel.FlashingViewModel.Frequency.Final.Value;
          this.ViewModel.FlashingViewModel.DutyCycle.Initial.Value = (int)flashingSignalActionBlock.InitialDutyCycle;
          this.ViewModel.FlashingViewModel.DutyCycle.Final.Value = (int)flashingSignalActionBlock.FinalDutyCycle;
          this.ViewModel.FlashingViewModel.DutyCycle.Synchronize.Value = this.ViewModel.FlashingViewModel.DutyCycle.Initial.Value == this.ViewModel.FlashingViewModel.DutyCycle.Final.Value;
          this.ViewModel.FlashingViewModel.Level.Initial.Value = (int)flashingSignalActionBlock.InitialLevel;
          this.ViewModel.FlashingViewModel.Level.Final.Value = (int)flashingSignalActionBlock.FinalLevel;
          this.ViewModel.FlashingViewModel.Level.Synchronize.Value = this.ViewModel.FlashingViewModel.Level.Initial.Value == this.ViewModel.FlashingViewModel.Level.Final.Value;
          // Invert is copied as stored, with no conversion.
          this.ViewModel.FlashingViewModel.Invert.Value = flashingSignalActionBlock.Invert;
          // This is the only dialog here centred on the screen rather than on its owner.
          new FlashingWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("FlashingTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        // The collection is cleared first so that nodes do not pile up across openings. Node
        // samples are stored relative to the block start and are made absolute here; for example,
        // a node at 200 in a block starting at 1000 becomes 1200.
        if (signalActionBlock is NonLinearSignalActionBlock nonLinearSignalActionBlock && nonLinearSignalActionBlock.Type == Audio.Telrevan.LevelType.CURVE)
        {
          this.ViewModel.NonLinearViewModel.Iinitialization(this.ViewModel.Selected);
          this.ViewModel.NonLinearViewModel.NonLinearType.Value = nonLinearSignalActionBlock.NonLinearType;
          this.ViewModel.NonLinearViewModel.CoordinateCollection.Value.Clear();
          foreach (TelrevanNode node in nonLinearSignalActionBlock.Nodes)
            this.ViewModel.NonLinearViewModel.CoordinateCollection.Value.Add(new TelrevanNode(this.ViewModel.Selected.StartAddress + node.Sample, node.Level));
          new NonLinearWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("NonLinearTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is QActionPowerSignalActionBlock qActionPowerSignalActionBlock && qActionPowerSignalActionBlock.Type == Audio.Telrevan.LevelType.QACTION_POWER)
        {
          // The power view model receives its own array of every sample in the file via ToArray,
          // not only the selected range.
          this.ViewModel.PowerViewModel.Iinitialization(this.ViewModel.TelrevanFile!.SampleDatas.ToArray());
          this.ViewModel.PowerViewModel.Sensitivity.Value = qActionPowerSignalActionBlock.Sensitivity;
          this.ViewModel.PowerViewModel.MechanicalDelay.Value = qActionPowerSignalActionBlock.Delay;
          this.ViewModel.PowerViewModel.Duration.Value = qActionPowerSignalActionBlock.Duration;
          this.ViewModel.PowerViewModel.PowerFFTViewModel.LinearView.Value = qActionPowerSignalActionBlock.LinearView;
          this.ViewModel.PowerViewModel.PowerFFTViewModel.SplineCurves.Value = qActionPowerSignalActionBlock.SplineCurves;
          // Value and UndoValue get the same stored settings, so the dialog's starting state and
          // its undo baseline agree.
          this.ViewModel.PowerViewModel.PowerFFTViewModel.LinearView.UndoValue = qActionPowerSignalActionBlock.LinearView;
          this.ViewModel.PowerViewModel.PowerFFTViewModel.SplineCurves.UndoValue = qActionPowerSignalActionBlock.SplineCurves;
          this.ViewModel.PowerViewModel.PowerFFTViewModel.CoordinateCollection.Value.Clear();
          // Unlike curve nodes, these node samples are copied without adding
          // Selected.StartAddress.
          foreach (TelrevanNode node in qActionPowerSignalActionBlock.Nodes)
            this.ViewModel.PowerViewModel.PowerFFTViewModel.CoordinateCollection.Value.Add(new TelrevanNode(node.Sample, node.Level));

          // Capture runs only after all settings and nodes are loaded.
          this.ViewModel.PowerViewModel.Capture();
          new QActionPowerWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("QActionwithPowerTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is QActionLevelSignalActionBlock qActionLevelSignalActionBlock && qActionLevelSignalActionBlock.Type == Audio.Telrevan.LevelType.QACTION_LEVEL)
        {
          this.ViewModel.LevelViewModel.Iinitialization();
          this.ViewModel.LevelViewModel.Level.Value = (int)qActionLevelSignalActionBlock.Level;
          // The block's Duration feeds the view model's Time field, and Delay feeds Delay.
          this.ViewModel.LevelViewModel.Time.Value = qActionLevelSignalActionBlock.Duration;
          this.ViewModel.LevelViewModel.Delay.Value = qActionLevelSignalActionBlock.Delay;
          new QActionLevelWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("QActionwithLevelTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is QColorTakeTurnSignalActionBlock qColorTakeTurnSignalActionBlock && qColorTakeTurnSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_TAKETURN)
        {
          // The colour and power meter branches first replace SelectSyncIndexs with the block's
          // own channels, so the dialog works on the channels the block was built for. The block
          // itself was already fetched, so this call does not change which block is edited.
          this.ChangeSelectSync(qColorTakeTurnSignalActionBlock.Channel);
          this.ViewModel.ColorTakeTurnViewModel.Iinitialization(this.ViewModel.TelrevanFile!.SampleDatas.ToArray());
          // Offset is read at indexes 0, 1 and 2, so it must hold at least three entries.
          this.ViewModel.ColorTakeTurnViewModel.FirstOffset.Value = (int)qColorTakeTurnSignalActionBlock.Offset[0];
          this.ViewModel.ColorTakeTurnViewModel.SecondOffset.Value = (int)qColorTakeTurnSignalActionBlock.Offset[1];
          this.ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value = (int)qColorTakeTurnSignalActionBlock.Offset[2];
          this.ViewModel.ColorTakeTurnViewModel.ColorType.Value = qColorTakeTurnSignalActionBlock.ColorType;
          this.ViewModel.ColorTakeTurnViewModel.ColorPoints.Value.Clear();
          // Point samples are made absolute by adding Selected.StartAddress. New HSLColor and
          // RGBColor objects are built from the stored R, G and B components, so the dialog edits
          // copies, and GradualChange is copied through the nested initializer.
          foreach (var point in qColorTakeTurnSignalActionBlock.ColorPoints)
            this.ViewModel.ColorTakeTurnViewModel.ColorPoints.Value.Add(new ColorPoint(this.ViewModel.Selected.StartAddress + point.Sample, new HSLColor(point.HSLColor.R, point.HSLColor.G, point.HSLColor.B), new RGBColor(point.RGBColor.R, point.RGBColor.G, point.RGBColor.B))
            {
              GradualChange = { Value = point.GradualChange }
            });
          new QColorTakeTurnWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("QColorwithTakeTurnTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is QColorOnRouteSignalActionBlock qColorOnRouteSignalActionBlock && qColorOnRouteSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_ONROUTE)
        {
          this.ChangeSelectSync(qColorOnRouteSignalActionBlock.Channel);
          this.ViewModel.ColorOnRouteViewModel.Iinitialization();
          this.ViewModel.ColorOnRouteViewModel.FirstOffset.Value = (int)qColorOnRouteSignalActionBlock.Offset[0];
          this.ViewModel.ColorOnRouteViewModel.SecondOffset.Value = (int)qColorOnRouteSignalActionBlock.Offset[1];
          this.ViewModel.ColorOnRouteViewModel.ThirdOffset.Value = (int)qColorOnRouteSignalActionBlock.Offset[2];
          this.ViewModel.ColorOnRouteViewModel.ColorType.Value = qColorOnRouteSignalActionBlock.ColorType;
          this.ViewModel.ColorOnRouteViewModel.CirclePaletteColorType.Value = qColorOnRouteSignalActionBlock.CirclePaletteColorType;
          // Loop exists only on the on-route block; the power gauge branch below copies the same
          // fields except Loop.
          this.ViewModel.ColorOnRouteViewModel.Loop.Value = qColorOnRouteSignalActionBlock.Loop;
          this.ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Clear();
          // These points are X and Y pairs and are copied as they are, without any shift by the
          // selection start.
          foreach (var point in qColorOnRouteSignalActionBlock.ColorPoints)
            this.ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Add(new Point(point.X, point.Y));
          new QColorOnRouteWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("QColorwithOnRouteTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is QColorPowerGaugeSignalActionBlock qColorPowerGaugeSignalActionBlock && qColorPowerGaugeSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_POWERGAUGE)
        {
          this.ChangeSelectSync(qColorPowerGaugeSignalActionBlock.Channel);
          this.ViewModel.ColorPowerGaugeViewModel.Iinitialization();
          this.ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value = (int)qColorPowerGaugeSignalActionBlock.Offset[0];
          this.ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value = (int)qColorPowerGaugeSignalActionBlock.Offset[1];
          this.ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value = (int)qColorPowerGaugeSignalActionBlock.Offset[2];
          this.ViewModel.ColorPowerGaugeViewModel.ColorType.Value = qColorPowerGaugeSignalActionBlock.ColorType;
          this.ViewModel.ColorPowerGaugeViewModel.CirclePaletteColorType.Value = qColorPowerGaugeSignalActionBlock.CirclePaletteColorType;
          this.ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value.Clear();
          foreach (var point in qColorPowerGaugeSignalActionBlock.ColorPoints)
            this.ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value.Add(new Point(point.X, point.Y));
          new QColorPowerGaugeWindow()
          {
            Owner = this.Window!,
            Title = GuiFactory.GetXmlDataProviderString("QColorwithPowerGaugeTitle"),
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is PowerMeterSignalActionBlock powerMeterSignalActionBlock && powerMeterSignalActionBlock.Type == Audio.Telrevan.LevelType.POWER_METER)
        {
          this.ChangeSelectSync(powerMeterSignalActionBlock.Channel);
          this.ViewModel.PowerMeterViewModel.Iinitialization();
          this.ViewModel.PowerMeterViewModel.MechanicalDelay.Value = powerMeterSignalActionBlock.Delay;
          this.ViewModel.PowerMeterViewModel.ReleaseTime.Value = powerMeterSignalActionBlock.Time;
          // For each position, Levels[index] is written to the view model slot whose number is the
          // channel value at that position. A position is skipped when the channel number is at or
          // beyond the slot count or when Levels is shorter. For example, Channel {2,7,9} with
          // Levels {10,20} sets slot 2 to 10 and slot 7 to 20, and leaves slot 9 as
          // Iinitialization left it.
          for (int index = 0; index < powerMeterSignalActionBlock.Channel.Length; index++)
            if (powerMeterSignalActionBlock.Channel[index] < this.ViewModel.PowerMeterViewModel.Levels.Value.Count && index < powerMeterSignalActionBlock.Levels.Length)
              this.ViewModel.PowerMeterViewModel.Levels.Value[powerMeterSignalActionBlock.Channel[index]].Value = (int)powerMeterSignalActionBlock.Levels[index];
          new PowerMeterWindow()
          {
            Owner = this.Window!,
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
        if (signalActionBlock is AnimatorSignalActionBlock animatorSignalActionBlock && animatorSignalActionBlock.Type == Audio.Telrevan.LevelType.ANIMATOR)
        {
          // The animator view model is reset with the selection bounds, which by now equal the
          // block's range.
          this.ViewModel.AnimatorViewModel.Iinitialization(this.ViewModel.Selected.StartAddress, this.ViewModel.Selected.EndAddress);
          this.ViewModel.AnimatorViewModel.SegmentCount.Value = animatorSignalActionBlock.SegmentCount;
          this.ViewModel.AnimatorViewModel.CommonCount.Value = animatorSignalActionBlock.CommonCount;
          this.ViewModel.AnimatorViewModel.Segment.Value = animatorSignalActionBlock.Segment;
          this.ViewModel.AnimatorViewModel.Common.Value = animatorSignalActionBlock.Common;
          this.ViewModel.AnimatorViewModel.FrameFreq.Value = animatorSignalActionBlock.FrameFreq;
          this.ViewModel.AnimatorViewModel.StartPin.Value = animatorSignalActionBlock.StartPin;
          this.ViewModel.AnimatorViewModel.Points.Value.Clear();
          // Point samples are made absolute by adding the selection start. Each point's
          // coordinates go into a new ObservableCollection with Sample cast to int and no shift
          // applied.
          foreach (TelrevanAnimatorPoint point in animatorSignalActionBlock.Points)
            this.ViewModel.AnimatorViewModel.Points.Value.Add(new AnimatorPoint(point.Sample + this.ViewModel.Selected.StartAddress)
            {
              Coordinates = { Value = new ObservableCollection<AnimatorCoordinate>(point.Coordinates.Select(coordinate => new AnimatorCoordinate((int)coordinate.Sample, coordinate.Level))) }
            });
          new AnimatorWindow()
          {
            Owner = this.Window!,
            DataContext = this.ViewModel,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
          }.ShowDialog();
        }
      }
      finally
      {
        // Restored in finally so that an exception from a lookup or a dialog cannot leave
        // drag-and-drop disabled.
        this.ViewModel.AllowDrop = true;
      }
    }

    /// <summary>
    /// Replaces the whole collection with a new ObservableCollection instead of editing it in
    /// place, widening each byte to int and keeping the order. For example, channels {4,5,6} become
    /// the selection [4,5,6], whose last entry, 6, is the sync key the next lookup uses.
    /// </summary>
    private void ChangeSelectSync(byte[] channels)
      => this.ViewModel.SelectSyncIndexs!.Value = new ObservableCollection<int>(channels.Select(channel => (int)channel));

    /// <summary>
    /// The checks run in a fixed order, and each guard makes the next index operation valid. Only
    /// block classes whose Type tag agrees, and whose extra parameters are in range, enable the
    /// command.
    /// </summary>
    protected override bool InternalCanExecute(object? parameter)
    {
      // Short-circuit evaluation returns false for a missing file, an empty selection or an absent
      // sync key before any indexing into Syncs takes place.
      var canExecute = this.ViewModel.TelrevanFile is not null && this.ViewModel.SelectSyncIndexs!.Value.Count != 0 && this.ViewModel.TelrevanFile!.Syncs.ContainsKey(this.ViewModel!.SelectSyncIndexs!.Value[this.ViewModel!.SelectSyncIndexs.Value.Count - 1]);
      if (!canExecute)
        return canExecute;

      var signalActionData = this.ViewModel.TelrevanFile!.Syncs[this.ViewModel.SelectSyncIndexs!.Value[this.ViewModel.SelectSyncIndexs.Value.Count - 1]].SignalActionData;
      // Returns false when no block lies at Selected.StartAddress.
      if (this.ViewModel.Selected.StartAddress < 0 || this.ViewModel.Selected.StartAddress >= signalActionData.Count)
        return false;
      var signalActionBlock = signalActionData[this.ViewModel.Selected.StartAddress];
      // Rejects zero-length blocks, reversed ranges and ranges that reach past the sample data.
      // For example, with 1000 samples a block spanning 990 to 1000 fails, because EndAddress must
      // be at most 999.
      if (signalActionBlock.EndAddress - signalActionBlock.StartAddress == 0 || signalActionBlock.StartAddress > signalActionBlock.EndAddress || signalActionBlock.StartAddress >= this.ViewModel.TelrevanFile!.SampleDatas.Length || signalActionBlock.EndAddress >= this.ViewModel.TelrevanFile!.SampleDatas.Length)
        return false;
      if (signalActionBlock is LevelControlSignalActionBlock levelControlSignalActionBlock && levelControlSignalActionBlock.Type == Audio.Telrevan.LevelType.LEVEL_CONTROL)
        return true;
      if (signalActionBlock is AscendSignalActionBlock ascendSignalActionBlock && ascendSignalActionBlock.Type == Audio.Telrevan.LevelType.ASCEND)
        return true;
      if (signalActionBlock is DescendSignalActionBlock descendSignalActionBlock && descendSignalActionBlock.Type == Audio.Telrevan.LevelType.DESCEND)
        return true;
      if (signalActionBlock is FlashingSignalActionBlock flashingSignalActionBlock && flashingSignalActionBlock.Type == Audio.Telrevan.LevelType.FLASHING)
        return true;
      if (signalActionBlock is NonLinearSignalActionBlock nonLinearSignalActionBlock && nonLinearSignalActionBlock.Type == Audio.Telrevan.LevelType.CURVE)
        return true;
      // A power block is editable only when its stored SampleRate equals the file's
      // SamplesPerSecond; for example, a block saved at 44100 stays disabled in a 48000 file.
      if (signalActionBlock is QActionPowerSignalActionBlock qActionPowerSignalActionBlock && qActionPowerSignalActionBlock.Type == Audio.Telrevan.LevelType.QACTION_POWER && qActionPowerSignalActionBlock.SampleRate == this.ViewModel.TelrevanFile!.Format.SamplesPerSecond)
        return true;
      if (signalActionBlock is QActionLevelSignalActionBlock qActionLevelSignalActionBlock && qActionLevelSignalActionBlock.Type == Audio.Telrevan.LevelType.QACTION_LEVEL)
        return true;
      // The three colour block types each require exactly three channels, each below 32.
      if (signalActionBlock is QColorTakeTurnSignalActionBlock qColorTakeTurnSignalActionBlock && qColorTakeTurnSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_TAKETURN && qColorTakeTurnSignalActionBlock.Channel.Length == 3 && qColorTakeTurnSignalActionBlock.Channel.All(channel => channel < 32))
        return true;
      if (signalActionBlock is QColorOnRouteSignalActionBlock qColorOnRouteSignalActionBlock && qColorOnRouteSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_ONROUTE && qColorOnRouteSignalActionBlock.Channel.Length == 3 && qColorOnRouteSignalActionBlock.Channel.All(channel => channel < 32))
        return true;
      if (signalActionBlock is QColorPowerGaugeSignalActionBlock qColorPowerGaugeSignalActionBlock && qColorPowerGaugeSignalActionBlock.Type == Audio.Telrevan.LevelType.QCOLOR_POWERGAUGE && qColorPowerGaugeSignalActionBlock.Channel.Length == 3 && qColorPowerGaugeSignalActionBlock.Channel.All(channel => channel < 32))
        return true;
      // A power meter needs more than two channels, that is, three or more, each below 32.
      if (signalActionBlock is PowerMeterSignalActionBlock powerMeterSignalActionBlock && powerMeterSignalActionBlock.Type == Audio.Telrevan.LevelType.POWER_METER && powerMeterSignalActionBlock.Channel.Length > 2 && powerMeterSignalActionBlock.Channel.All(channel => channel < 32))
        return true;
      // The pin span, StartPin - 1 + CommonCount + SegmentCount, must not exceed 32. For example,
      // StartPin 1 with 8 common and 16 segment pins gives 24 and is enabled, while StartPin 20
      // with the same counts gives 43 and is disabled.
      if (signalActionBlock is AnimatorSignalActionBlock animatorSignalActionBlock && animatorSignalActionBlock.Type == Audio.Telrevan.LevelType.ANIMATOR && animatorSignalActionBlock.StartPin - 1 + animatorSignalActionBlock.CommonCount + animatorSignalActionBlock.SegmentCount <= 32)
        return true;
      // Any other combination leaves the command disabled, including a known class whose Type tag
      // does not match it.
      return false;
    }
  }
}
