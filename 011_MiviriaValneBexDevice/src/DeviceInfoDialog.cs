using System.Drawing;
using System.Windows.Forms;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Shows the target emulator: its name, whether it is connected, its status and firmware
    /// version. The device service points Ice at the target and calls GetDeviceInfo before the
    /// dialog is shown; the window itself is made only when shown.
    /// </summary>
    internal class DeviceInfoDialog
    {
        private string _info = string.Empty;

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
                _info = Ice == null ? "No device" : Ice.DeviceName + "\r\nNot connected";
                return;
            }
            _info = string.Format("{0}\r\nStatus: {1}\r\nFirmware version: {2}", Ice.DeviceName, Ice.Status, Ice.FirmwareVersion);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var form = new Form())
            {
                form.Text = "Device Information";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(320, 120);
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(new Label { Dock = DockStyle.Fill, Padding = new Padding(8), Text = _info });
                form.Controls.Add(okButton);
                form.AcceptButton = okButton;
                return form.ShowDialog(owner);
            }
        }
    }
}
