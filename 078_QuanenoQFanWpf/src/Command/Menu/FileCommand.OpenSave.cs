/*
 * Implements the menu commands that start a new project, open a .qfp project from a file dialog or
 * the recent-file list, and save or save as. Every command's Run first calls CheckProjectChange
 * and stops when it returns false. Opening reads and rebuilds the project on a worker thread while
 * a modal progress window blocks the UI thread, and every change to the loaded item's services
 * goes back through the dispatcher. Progress is split into three ranges: reading takes 0–30,
 * pictures 31–80 and actions 81–100.
 */
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.Files.XML;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.Percentage;
using Quaneno.QFan.Wpf.ViewModel.Percentage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    class FileCommand_New : FileCommand
    {
        public FileCommand_New(DataService service, RecentFileService recent) : base(service, recent)
        { }

        public override void Run(DataItem item, Exception e)
        {
            if (!CheckProjectChange(item))
                return;

            // The parameter is replaced by a fresh item built on a 64k mask ROM chip; the previous
            // item is not touched.
            item = new DataItem()
            {
                Chip = new Core.ChipBody(Quaneno.Core.MaskRomId.Rom64k)
            };
            Service.Load(item);
            // Called after Load so that the new empty project starts with its change flag cleared.
            item.ClearProjectChange();
        }
    }

    class FileCommand_Open : FileCommand
    {
        public FileCommand_Open(DataService service, RecentFileService recent) : base(service, recent)
        { }


        public override void Run(DataItem item, Exception e)
        {
            if (!CheckProjectChange(item))
                return;

            var OpenDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "QFP File | *.qfp",
                Multiselect = false,
                InitialDirectory = Core.ApplicationSetting.ProjectDirectory
            };

            if (OpenDialog.ShowDialog() == true)
            {
                Open(OpenDialog.FileName);
                // The folder is remembered even when Open fails, so the next dialog starts where
                // the user last looked.
                Core.ApplicationSetting.ProjectDirectory = System.IO.Path.GetDirectoryName(OpenDialog.FileName);
            }
        }

        /// <summary>
        /// Returns true only when the worker reaches the end of a successful load. ShowDialog
        /// blocks this thread until the worker's finally block closes the window, so result is read
        /// only after the worker has finished writing it.
        /// </summary>
        public bool Open(string path)
        {
            try
            {
                var handle = new PercentageViewModel()
                {
                    Work = PercentageViewModel.WorkType.Load
                };

                var dialog = new PercentageWindow()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = handle
                };

                bool result = false;
                var l_load_th = new Thread(() =>
                {
                    try
                    {
                        var file = new XMLReader();
                        ProjectFile project;
                        // Short-circuits, so Create runs only if the XML read succeeded; failure
                        // of either shows message 8, while an exception shows message 29 with the
                        // path.
                        if (
                            file.Read(path, out project,
                            new PorgressInvoke()
                            {
                                Min = 0,
                                Max = 30,
                                Handle = handle
                            }) &&
                            Create(project, out var data))
                        {
                            // Overwrites the FilePath that Create copied from the file object with
                            // the path actually opened.
                            data.FilePath = path;

                            // The item is handed to the service before pictures and actions are
                            // added, so those additions appear in the item the UI already shows.
                            Application.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                                Service.Load(data);
                            }));

                            AddPicture(data, project,
                                new PorgressInvoke()
                                {
                                    Min = 31,
                                    Max = 80,
                                    Handle = handle
                                });
                            AddAction(data, project,
                                new PorgressInvoke()
                                {
                                    Min = 81,
                                    Max = 100,
                                    Handle = handle
                                });

                            // Cleared only after all pictures and steps are added, so the
                            // additions made while loading do not count as user edits.
                            data.ClearProjectChange();
                            RecentFile.InsertRecentFile(path);
                            result = true;
                        }
                        else
                            MessageService.Show(8);
                    }
                    catch (Exception)
                    {
                        MessageService.Show(29, path);
                    }
                    finally
                    {
                        // Runs on success, failure and exception alike; closing the window is what
                        // lets ShowDialog return on the UI thread.
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            dialog.Close();
                        }));
                    }
                });

                l_load_th.Start();

                // The wait cursor is set after the thread starts and is reset in the outer finally
                // whatever the outcome.
                Mouse.OverrideCursor = Cursors.Wait;
                dialog.ShowDialog();
                return result;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns false with null data when the chip option is not recognised. Each enum option is
        /// applied only if it parses, otherwise the item keeps its default; an RX pin that fails to
        /// parse is ignored.
        /// </summary>
        bool Create(ProjectFile file, out DataItem data)
        {
            if (Core.ChipBody.Create(file.Option.Chip, out var chip))
            {
                data = new DataItem()
                {
                    Chip = chip
                };

                data.Brightness = file.Option.Brightness;
                data.ClientName = file.Option.ClientName;
                data.Enable_External_Path = file.Option.Enabled_ExternalASM;
                data.External_Path = file.Option.ExternalASM;
                data.FilePath = file.FilePath;
                data.OSC = file.Option.OSC;
                data.PowerOnDelay = file.Option.PowerOnDelay;
                data.RX_Enabled = file.Option.RX;
                if (Enum.TryParse(file.Option.MotorDirection, out NYEnum.DirectionType l_motor))
                    data.MotorDirection = l_motor;

                if (Enum.TryParse(file.Option.VDD, out NYEnum.VDDType l_vdd))
                    data.VDD = l_vdd;

                if (Enum.TryParse(file.Option.RXBit, out NYEnum.RXBitType l_rxBit))
                    data.RX_Bit = l_rxBit;

                if (Enum.TryParse(file.Option.IRCRC, out NYEnum.CRCType l_crc))
                    data.CRC = l_crc;

                if (Enum.TryParse(file.Option.ImageType, out NYEnum.ImageType l_imgType))
                    data.ImageType = l_imgType;

                if (Enum.TryParse(file.Option.LVR, out Quaneno.Core.LvrVoltage l_lvrType))
                    data.LvrVoltage = l_lvrType;

                if (!string.IsNullOrWhiteSpace(file.Option.RXPin))
                {
                    try
                    {
                        data.RX_Pin = Core.ChipPin.Create(file.Option.RXPin);
                    }
                    catch { }
                }

                if (Enum.TryParse(file.Option.LED_Type, out NYEnum.RGBType l_rgb_type))
                    data.RGB = l_rgb_type;

                if (Enum.TryParse(file.Option.ColorMode, out NYEnum.ColorMode l_color_mode))
                    data.Mode = l_color_mode;

                if (Enum.TryParse(file.Option.LED_Data0, out NYEnum.LEDDataType l_LEDdata0))
                    data.LEDData0 = l_LEDdata0;

                if (Enum.TryParse(file.Option.LED_Data1, out NYEnum.LEDDataType l_LEDdata1))
                    data.LEDData1 = l_LEDdata1;

                // Rebuilds the pin-to-LED assignments from the saved mapping.
                foreach (var item in file.PINMapping)
                {
                    // A pin whose only entry is None is treated as unused and left unassigned.
                    if (item.Value.Count == 1 && item.Value[0] == LEDNO.None)
                        continue;

                    var list = new List<LEDNO>();
                    foreach (var ledno in item.Value)
                    {
                        // LED numbers above the chip's limit are dropped; with MaxLEDCount 16, an
                        // entry of 17 is skipped.
                        if ((int)ledno > chip.MaxLEDCount)
                            continue;

                        // An LED already held by an earlier pin is not assigned again, so the
                        // first pin listed in the mapping keeps it.
                        if (!data.PinManager.GetPinByUsed(ledno, out _))
                            list.Add(ledno);
                    }

                    var pin = Core.ChipPin.Create(item.Key);
                    data.PinManager.SetPinUsed(pin, list);
                }

                data.PicService.LedCount = file.Option.LEDCount;
                data.PicService.Resolution = file.Option.Resolution;
                data.PicService.Angle = file.Option.Angle;
                data.PicService.CurrentColor = System.Windows.Media.Color.FromRgb(file.Option.R, file.Option.G, file.Option.B);
                data.PicService.Inside = file.Option.Inner;
                data.PicService.LED_Width = file.Option.LEDWidth;
                data.PicService.LED_Gap = file.Option.Spacing;

                // The power-on-play flag is restored only for chips that support it.
                if (chip.SupportPOP)
                {
                    data.ActionService.POP = file.Option.EnabledPowerOnPlay;
                }
                // The saved sentence index is used only if it addresses an existing action; with 3
                // actions only 0 to 2 are accepted.
                if (file.Option.PowerOnPlay >= 0 && file.Option.PowerOnPlay < file.Actions.Count)
                    data.ActionService.POPSentence = file.Option.PowerOnPlay;

                return true;
            }

            data = null;
            return false;
        }

        /// <summary>
        /// Each picture is added on the UI thread, with the first one flagged because the count is
        /// still 0 at that point.
        /// </summary>
        private void AddPicture(DataItem item, ProjectFile file, IPorgressInvoke progress)
        {
            foreach (var pic in file.Pictures)
            {
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    item.PicService.Add(Picture.Create(item, pic), item.PicService.Count == 0);
                }));
                Thread.Sleep(10);
                // Reports the share of pictures added so far, for example 2 of 4 gives 50; an
                // empty picture list skips the loop, so there is no division by zero.
                progress.ProgressChange(item.PicService.Count * 100 / file.Pictures.Count);
            }
        }

        /// <summary>
        /// Each saved action becomes a Sentence that is registered with the action service before
        /// its steps are filled in.
        /// </summary>
        private void AddAction(DataItem item, ProjectFile file, IPorgressInvoke progress)
        {
            for (int i = 0; i < file.Actions.Count; ++i)
            {
                var old = file.Actions[i];
                var sen = new Sentence(item)
                {
                    Loop = old.Loop
                };
                Application.Current.Dispatcher.Invoke(new System.Action(() => { item.ActionService.AddSentence(sen); }));
                // Gives each action an equal slice of 0–100 within the outer reporter; with 4
                // actions, i = 1 gets 25 to 50.
                AddStep(item, old, sen, new PorgressInvoke()
                {
                    Min = 100 * (i + 0) / file.Actions.Count,
                    Max = 100 * (i + 1) / file.Actions.Count,
                    Handle = progress
                });
            }
        }

        /// <summary>
        /// Builds ActionItems from the saved steps and appends them to the sentence on the UI
        /// thread.
        /// </summary>
        private void AddStep(DataItem item, ProjectActionDataList sentence, Sentence sen, IPorgressInvoke progress)
        {
            for (int j = 0; j < sentence.Count; ++j)
            {
                var step = sentence[j];

                // A last step with picture index -1 is skipped and not restored.
                if (step.PictureIndex == -1 && j == sentence.Count - 1)
                    continue;

                var action = new Core.ActionItem(item);

                if (Enum.TryParse(step.ActionType, out NYEnum.ActionType type))
                    action.ActionType = type;

                // Steps that point outside the picture list get no graphic.
                action.Graphic = item.PicService.ValidIndex(step.PictureIndex) ? item.PicService.Items[step.PictureIndex] : null;

                if (Enum.TryParse(step.Direction, out NYEnum.DirectionType direction))
                    action.Direction = direction;

                if (Enum.TryParse(step.FlowingEffect, out NYEnum.FlowingEffectType flowingEffect))
                    action.FlowingEffect = flowingEffect;

                if (Enum.TryParse(step.RotationEffect, out NYEnum.RotationEffectType rotationEffect))
                    action.RotationEffect = rotationEffect;

                action.Duration = step.Duration;
                action.VixenDuration = step.VixenDuration;
                action.Frequency = step.Frequency;
                action.Speed = step.Frequency;
                action.StepDuration = step.Duration;
                action.Step = step.Step;
                action.Invert = step.Invert;

                foreach (var control in step.ControlMap.LightPoints)
                    action.ControlMap.LightPoint.Add(control);

                Application.Current.Dispatcher.Invoke(new System.Action(() => { item.ActionService.AddStep(sen, action); }));
                // Progress is measured against all saved entries, so when the last one is skipped
                // it tops out below 100; with 5 entries it reaches 80.
                progress.ProgressChange(sen.Count * 100 / sentence.Count);
            }
        }
    }

    /// <summary>
    /// Reuses the Open logic without a dialog; FileName must be set before Run, and the project
    /// folder setting is not updated.
    /// </summary>
    class FileCommand_RecentFile : FileCommand_Open
    {
        public FileCommand_RecentFile(DataService service, RecentFileService recent) : base(service, recent)
        { }

        public string FileName { get; set; }

        public override void Run(DataItem item, Exception e)
        {
            if (!CheckProjectChange(item))
                return;

            Open(FileName);
        }
    }

    class FileCommand_SaveAs : FileCommand
    {
        public FileCommand_SaveAs(DataService service, RecentFileService recent) : base(service, recent)
        { }

        public override bool CanExecute(object parameter)
        {
            // Enabled only when a service exists and holds data; a null service gives null ==
            // false, which is false.
            return Service?.IsNullData == false;
        }

        public override void Run(DataItem item, Exception e)
        {
            SaveAs(item);
        }
    }

    /// <summary>
    /// Inherits the SaveAs enabling rule and replaces Run so that it calls Save instead of SaveAs.
    /// </summary>
    class FileCommand_Save : FileCommand_SaveAs
    {
        public FileCommand_Save(DataService service, RecentFileService recent) : base(service, recent)
        { }

        public override bool CanExecute(object parameter)
        {
            return Service?.IsNullData == false;
        }

        public override void Run(DataItem item, Exception e)
        {
            Save(item);
        }
    }
}
