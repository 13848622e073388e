/*
 * Builds a ProjectFile, a flat snapshot of a DataItem made of plain values and strings. It holds
 * the device options, the pins in use, every picture and every sentence with its actions. Enum
 * settings become their names, and pictures are split by kind into FasData or VixenData. Actions
 * are reduced to one record type in which the meaning of Frequency and Duration depends on the
 * effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Quaneno.QFan.Wpf.Factory;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.ViewModel.Percentage;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.ViewModel;

namespace Quaneno.QFan.Wpf.Files.Project
{
    class ProjectFile
    {
        /// <summary>
        /// The path is fixed at construction; Create takes it from the DataItem.
        /// </summary>
        public ProjectFile(string path)
        {
            FilePath = path;
        }

        public string FilePath { get; }
        public string ProductVersion { get; set; }

        public ProjectOption Option { get; set; } = new ProjectOption();
        public Dictionary<string, List<LEDNO>> PINMapping { get; } = new Dictionary<string, List<LEDNO>>();
        public List<IPictureData> Pictures { get; } = new List<IPictureData>();
        public List<ProjectActionDataList> Actions { get; } = new List<ProjectActionDataList>();

        public static ProjectFile Create(DataItem item)
        {
            // Copies scalar settings, turning enum-like values into strings with ToString and
            // splitting the current colour into separate bytes.
            ProjectFile result = new ProjectFile(item.FilePath)
            {
                ProductVersion = "Q-Fan 3.30",
                Option = new ProjectOption()
                {
                    ClientName=item.ClientName,
                    Chip = item.Chip.ChipType.ToString(),
                    PowerOnDelay = item.PowerOnDelay,
                    VDD = item.VDD.ToString(),
                    RX = item.RX_Enabled,
                    RXBit = item.RX_Bit.ToString(),
                    IRCRC = item.CRC.ToString(),
                    RXPin = item.RX_Pin.ToString(),
                    LEDCount = item.PicService.LedCount,
                    Inner = item.PicService.Inside,
                    OSC = item.OSC,
                    LVR = item.LvrVoltage.ToString(),
                    LEDWidth = item.PicService.LED_Width,
                    Spacing = item.PicService.LED_Gap,
                    MotorDirection = item.MotorDirection.ToString(),
                    Angle = (float)item.PicService.Angle,
                    Resolution = item.PicService.Resolution,
                    R = item.PicService.CurrentColor.R,
                    G = item.PicService.CurrentColor.G,
                    B = item.PicService.CurrentColor.B,
                    Brightness = item.Brightness,
                    LED_Type = item.RGB.ToString(),
                    ColorMode = item.Mode.ToString(),
                    ImageType = item.ImageType.ToString(),
                     LED_Data0 = item.LEDData0.ToString(),
                     LED_Data1 = item.LEDData1.ToString()
                }
                 
            };
            // When the external path is off, Enabled_ExternalASM stays false and ExternalASM stays
            // null.
            if (item.Enable_External_Path)
            {
                result.Option.Enabled_ExternalASM = item.Enable_External_Path;
                result.Option.ExternalASM = item.External_Path;
            }
            result.Option.EnabledPowerOnPlay = item.ActionService.POP;
            result.Option.PowerOnPlay = item.ActionService.POPSentence;

            // Pins with no uses are left out, so the map holds only pins that are used.
            foreach (var pin in item.PinManager.Pins)
            {
                var used = item.PinManager.GetPinUsed(pin);
                if (used.Count > 0)
                {
                    result.PINMapping[pin.ToString()] = used;
                }
            }
            // PictureFile picks the stored form: FasData for point-based pictures, VixenData for
            // the rest. The list keeps the order of PicService.Items, which PictureIndex relies
            // on.
            foreach (Picture pic in item.PicService.Items)
            {
                if (pic.PictureFile)
                {
                    result.Pictures.Add(FasData.Create(pic));
                }
                else
                {
                    result.Pictures.Add( VixenData.Create(pic));
                }
            }
            // Sentence names are zero-based index strings, unlike the 1-based numbers in the CSV.
            for (int i = 0; i < item.ActionService.Sentences.Count; i++)
            {
                Sentence temp = item.ActionService.Sentences[i];
                ProjectActionDataList tempData = new ProjectActionDataList()
                {
                    Name = i.ToString(),
                    Loop = temp.Loop
                };
                foreach (ActionItem action in temp)
                {
                    // PictureIndex is -1 when the action's picture is not in the list.
                    ProjectActionDataList.ProjectActionData tempActionData = new ProjectActionDataList.ProjectActionData()
                    {
                        ActionType = action.ActionType.ToString(),
                        Frequency = action.Frequency,
                        Duration = action.Duration,
                        VixenDuration=action.VixenDuration,
                        Step = action.Step,
                        PictureIndex = item.PicService.Items.IndexOf(action.Graphic),
                        Direction = action.Direction.ToString(),
                        FlowingEffect = action.FlowingEffect.ToString(),
                        RotationEffect = action.RotationEffect.ToString(),
                        Invert = action.Invert
                    };
                    // Flowing and rotational effects keep Speed in the Frequency field.
                    if (action.ActionType == ActionType.Flowing || action.ActionType == ActionType.Rotational)
                    {
                        tempActionData.Frequency = action.Speed;
                    }
                    // CircleStepping keeps StepDuration in the Duration field and copies the lit
                    // step cells into a new ProjectPictureData.
                    if (action.ActionType == ActionType.CircleStepping)
                    {
                        tempActionData.Duration = action.StepDuration;
                        tempActionData.ControlMap = new ProjectPictureData();
                        foreach (var light in action.ControlMap.LightPoint)
                        {
                            tempActionData.ControlMap[light.Resolution, light.LED] = true;
                        }
                    }
                    tempData.Add(tempActionData);
                }
                result.Actions.Add(tempData);
            }
            return result;
        }
    }

    /// <summary>
    /// Device and display settings of a project. The enum-backed ones are stored as names from
    /// ToString.
    /// </summary>
    public class ProjectOption
    {
        public string ClientName { get; set; }
        public string Chip { get; set; }
        public float PowerOnDelay { get; set; }
        public int Brightness { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public bool RX { get; set; }
        public string RXBit { get; set; }
        public string IRCRC { get; set; }
        public string RXPin { get; set; }
        public int LEDCount { get; set; }
        public int Inner { get; set; }
        public int LEDWidth { get; set; }
        public int Spacing { get; set; }
        public int OSC { get; set; }
        public string LVR { get; set; }
        public string MotorDirection { get; set; }
        public string ImageType { get; set; }
        public float Angle { get; set; }
        public int Resolution { get; set; }
        public bool EnabledPowerOnPlay { get; set; } = false;
        public int PowerOnPlay { get; set; }
        public string VDD { get; set; }
        public bool Enabled_ExternalASM { get; set; } = false;
        public string ExternalASM { get; set; }

        public string LED_Type { get; set; }
        public string ColorMode { get; set; }
        public string LED_Data0 { get; set; }
        public string LED_Data1 { get; set; }
    }

    /// <summary>
    /// Set of lit (x, y) points, with x matched to Coordinate.Resolution and y to LED. Here it
    /// holds step maps.
    /// </summary>
    class ProjectPictureData
    {
        public string Name { get; set; }
        public int Resolution { get; set; } = 128;
        public List<Coordinate> LightPoints { get; set; } = new List<Coordinate>();
        /// <summary>
        /// Reading returns true only if a matching point exists. Writing false removes the first
        /// match and returns at once, so the list is not enumerated after the change.
        /// </summary>
        public bool this[int x, int y]
        {
            get
            {
                foreach (Coordinate pos in LightPoints)
                {
                    if (pos.Resolution == x && pos.LED == y)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                foreach (Coordinate pos in LightPoints)
                {
                    if (pos.Resolution == x && pos.LED == y)
                    {
                        if (value == false)
                        {
                            LightPoints.Remove(pos);
                            return;
                        }
                    }
                }
                if (value == true)
                {
                    LightPoints.Add(new Coordinate()
                    {
                        Resolution = x,
                        LED = y,
                    });
                }
            }
        }
    }

    /// <summary>
    /// One sentence: its actions in order, plus its name and loop flag.
    /// </summary>
    class ProjectActionDataList : List<ProjectActionDataList.ProjectActionData>
    {
        public string Name { get; set; }
        public bool Loop { get; set; }
        /// <summary>
        /// One action, with its effect enums kept as names. Frequency and Duration are reused per
        /// effect as in Create, and ControlMap is set only for CircleStepping.
        /// </summary>
        public class ProjectActionData
        {
            public string ActionType { get; set; }
            public float Frequency { get; set; }
            public float Duration { get; set; } = 1;
            public float VixenDuration { get; set; }
            public int Step { get; set; }
            public int PictureIndex { get; set; }
            public string Direction { get; set; }
            public string FlowingEffect { get; set; }
            public string RotationEffect { get; set; }
            public ProjectPictureData ControlMap { get; set; }
            public bool Invert { get; set; }
        }
    }
}
