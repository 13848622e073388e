/*
 * Holds bindable serial connection settings: the interface, port name, baud rate, parity, data
 * bits and stop bits, using the System.IO.Ports Parity and StopBits enums. Each setter stores the
 * value and raises PropertyChanged without range checks.
 */
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO.Ports;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model.Download
{
    public class DeviceConnectionModel : ObservableObject
    {
        /// <summary>
        /// The defaults are 1000000 baud, 8 data bits and one stop bit. Parity starts at the enum's
        /// zero value, Parity.None.
        /// </summary>
        private int _baudRate = 1000000;
        private int _dataBits = 8;
        private StopBits _stopBits = StopBits.One;
        private InterfaceType _interface;
        private string _portName;
        private Parity _parity;

        public InterfaceType Interface 
        {
            get=> _interface;
            set
            {
                _interface = value;
                RaisePropertyChanged("Interface");
            }
        }
        /// <summary>
        /// PortName is null until it is set.
        /// </summary>
        public string PortName
        {
            get=> _portName;
            set
            {
                _portName = value;
                RaisePropertyChanged("PortName");
            }
        }
        public int BaudRate 
        {
            get=> _baudRate;
            set
            {
                _baudRate = value;
                RaisePropertyChanged("BaudRate");
            }
        }
        public Parity Parity 
        {
            get=> _parity;
            set
            {
                _parity = value;
                RaisePropertyChanged("Parity");
            }
        }
        public int DataBits
        {
            get=> _dataBits;
            set
            {
                _dataBits = value;
                RaisePropertyChanged("DataBits");
            }
        }
        public StopBits StopBits 
        {
            get=> _stopBits;
            set
            {
                _stopBits = value;
                RaisePropertyChanged("StopBits");
            }
        }
    }
}
