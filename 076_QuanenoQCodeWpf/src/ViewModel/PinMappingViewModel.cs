/*
 * Lists the I/O pins of the current chip together with what each one is used for, and rebuilds the
 * list after every parse. When ParserService reports a parse, Update runs on the UI dispatcher and
 * asks DataService for the project. For each pin returned by the pin manager's capability query,
 * it adds a PinModel whose Description comes from a fixed table of usage values and display texts.
 * PinModel shows the pin's formatted name and tracks its own selection, and SelectedItem holds the
 * list's current choice.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Compiler.NY9T;


namespace Quaneno.QCode.Wpf.ViewModel
{
    public class PinMappingViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        public ObservableCollection<PinModel> Items { get; } = new ObservableCollection<PinModel>();
        /// <summary>
        /// Maps IOPinUsedType values to display text, and several values share one label such as
        /// "RFID" or "SPI Flash". A type missing from the table is shown as "-".
        /// </summary>
        private Dictionary<IOPinUsedType, string>   Dic { get; } = new Dictionary<IOPinUsedType, string>
        {
            { (IOPinUsedType)0x40000 , "ADC Input" },
            { ((IOPinUsedType)0x1_0000_0000_000) , "External Amplifier" },
            { ((IOPinUsedType)0x800) , "Comparator" },
            { ((IOPinUsedType)0x1000) , "Comparator" },
            { ((IOPinUsedType)0x2_0000_0001) , "Input" },
            { ((IOPinUsedType)0x2_0000_0002) , "Output" },
            { ((IOPinUsedType)0x200_0000_0001) , "I2C (Data)" },
            { ((IOPinUsedType)0x200_0000_0002) , "I2C (Clock)" },
            { ((IOPinUsedType)0x10_0000_0000) , "IR RX" },
            { ((IOPinUsedType)0x20) , "IR TX" },
            { ((IOPinUsedType)0x20_0000_0000_000) , "IR RX Ground" },
            { ((IOPinUsedType)0x0200) , "HW IR Wakeup" },
            { ((IOPinUsedType)0x0080) , "IR RX"  },
            { ((IOPinUsedType)0x0040) , "IR RX"  },
            { ((IOPinUsedType)0x0004_0000_0001) , "Matrix Input" },
            { ((IOPinUsedType)0x0004_0000_0002) , "Matrix Output" },
            { ((IOPinUsedType)0x800_0000_0000) , "LED String"  },
            { ((IOPinUsedType)0x00) , "Output" },
            { ((IOPinUsedType)0x08) , "OSC (Input)" },
            { ((IOPinUsedType)0x10) , "OSC (Output)" },
            { ((IOPinUsedType)0x4000) , "PWM" },
            { ((IOPinUsedType)0x04) , "Reset" },
            { ((IOPinUsedType)0x100_0000_0000) , "RFC (RR)" },
            { ((IOPinUsedType)0x100_0000_0002) , "RFC (CX)" },
            { ((IOPinUsedType)0x100_0000_0003) , "RFC (RRL)" },
            { ((IOPinUsedType)0x100_0000_0001) , "RFC (RS)" },
            { ((IOPinUsedType)0x40_0000_0000) , "RFID" },
            { ((IOPinUsedType)0x80_0000_0000) , "RFID" },
            { ((IOPinUsedType)0x0002_0000) , "RFID" },
            { ((IOPinUsedType)0x20_0000_0000) , "RFID" },
            { ((IOPinUsedType)0x0008_0000_0001) , "Serial Control" },
            { ((IOPinUsedType)0x0008_0000_0002) , "Serial Control" },
            { ((IOPinUsedType)0x1_0000_0000_002) , "Sound Localization" },
            { ((IOPinUsedType)0x0001_0000) , "SPI Flash" },
            { ((IOPinUsedType)0x0001_0001) , "SPI Flash" },
            { ((IOPinUsedType)0x0001_0002) , "SPI Flash" },
            { ((IOPinUsedType)0x2000) , "Touch" },
            { ((IOPinUsedType)0x8_0000_0000_000) , "UART (RX)"  },
            { ((IOPinUsedType)0x4_0000_0000_000) , "UART (TX)" },
        };
        
        public PinMappingViewModel(DataService dataService)
        {
            DataService = dataService;

            // Update always runs through the application dispatcher because it changes Items,
            // which the view binds to.
            ParserService.OnParsed += (sender, e) => App.Current.Dispatcher.Invoke(() => { Update(e); });
        }

        DataService     DataService { get; }
        
        private void    Update(ParserEventArgs e)
        {
            // Items is cleared first, so when no project or chip is available the list ends up
            // empty rather than showing the pins of an earlier parse.
            Items.Clear();
            DataService?.GetData((project, a) =>
            {
                if(project?.CurrentChip != null)
                {
                    // The pins to show come from the pin manager filtered by a single capability
                    // value. GetPin then reports each pin's usage type, and that type selects the
                    // description.
                    IList<IoPin>     pins = project.IoPinManager?.GetPinsByCapability((IOPinUsedType)0x2_0000_0002);
                    
                    foreach(IoPin pin in pins)
                    {
                        Dictionary<string, object>  parameter;
                        IOPinUsedType   type = project.IoPinManager.GetPin(pin, out parameter);

                        // Each row is built complete, with both Pin and Description set before it
                        // enters Items.
                        Items.Add(new PinModel() { Pin = pin, Description = Dic.ContainsKey(type) ? Dic[type] : "-" });
                    }
                }
            });
        }
        
        private PinModel _SelectedItem = null;
        public PinModel  SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if(_SelectedItem != value)
                {
                    _SelectedItem = value;
                    // The change is raised only when a different model is assigned.
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }
    }

    
    /// <summary>
    /// One row of the pin list.
    /// </summary>
    public class PinModel : GalaSoft.MvvmLight.ViewModelBase
    {

        public  IoPin   Pin { get; set; }
        public  string  Label
        {
            get
            {
                // Computed on every read by formatting Pin with "F", and empty when Pin is null.
                // Pin and Description raise no change events, so later changes to them are not
                // pushed to bindings.
                if(Pin != null) { return Pin.ToString("F"); }

                return string.Empty;
            }
        }
        public  string  Description { get; set; }

        private bool    _isSelected = false;
        public bool  IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if(_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
