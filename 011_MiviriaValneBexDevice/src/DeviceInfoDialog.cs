using System.Drawing;
using System.Windows.Forms;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Shows the target emulator: its name, whether it is connected, its status and firmware
    /// version. The device service points Ice at the target and calls GetDeviceInfo before the
    /// dialog is shown.
    /// </summary>
    internal class DeviceInfoDialog : Form
    {
        private readonly Label _infoLabel;

        public DeviceInfoDialog()
        {
            Text = "Device Information";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 120);

            _infoLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_infoLabel);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }

        /// <summary>
        /// The emulator shown; null when the target slot holds none.
        /// </summary>
        public absDeviceBase Ice { get; set; }

        /// <summary>
        /// Reads the emulator's information into the dialog.
        /// </summary>
        public void GetDeviceInfo()
        {
            if (Ice == null || !Ice.DeviceExist)
            {
                _infoLabel.Text = Ice == null ? "No device" : Ice.DeviceName + "\r\nNot connected";
                return;
            }
            _infoLabel.Text = string.Format("{0}\r\nStatus: {1}\r\nFirmware version: {2}", Ice.DeviceName, Ice.Status, Ice.FirmwareVersion);
        }
    }
}
