namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Result of a device call. Without a given text, Messages is the text of ErrorCode in the
    /// current culture and ChangeLanguage reads it again; a given text is kept as it is. The text
    /// takes the device name as {0}, then the arguments.
    /// </summary>
    public class DeviceResult : IDeviceResult
    {
        private readonly object[] args;

        private readonly bool hasMessage;

        /// <summary>
        /// A result with the code's message; it succeeds when the code is SUCCESS.
        /// </summary>
        public DeviceResult(MessageCode errorCode, string deviceName)
            : this(errorCode, deviceName, errorCode == MessageCode.SUCCESS)
        {
        }

        public DeviceResult(MessageCode errorCode, string deviceName, bool success, params object[] args)
        {
            this.ErrorCode = errorCode;
            this.DeviceName = deviceName;
            this.Success = success;
            this.args = args ?? new object[0];
            this.ChangeLanguage();
        }

        /// <summary>
        /// A failed result with the given text.
        /// </summary>
        public DeviceResult(MessageCode errorCode, string deviceName, string message)
            : this(errorCode, deviceName, message, false)
        {
        }

        public DeviceResult(MessageCode errorCode, string deviceName, string message, bool success)
        {
            this.ErrorCode = errorCode;
            this.DeviceName = deviceName;
            this.Success = success;
            this.args = new object[0];
            this.hasMessage = !string.IsNullOrEmpty(message);
            this.Messages = message;
            this.ChangeLanguage();
        }

        public string DeviceName { get; }

        public MessageCode ErrorCode { get; }

        public string Messages { get; private set; }

        public bool Success { get; }

        public void ChangeLanguage()
        {
            if (!this.hasMessage)
            {
                this.Messages = MessageFactory.GetMessage(this.ErrorCode, this.MessageArguments(this.args));
            }
        }

        protected virtual object[] MessageArguments(object[] arguments)
        {
            var all = new object[arguments.Length + 1];
            all[0] = this.DeviceName;
            arguments.CopyTo(all, 1);
            return all;
        }

        /// <summary>
        /// A result reads as true when it succeeded.
        /// </summary>
        public static implicit operator bool(DeviceResult result)
        {
            return result != null && result.Success;
        }

        public override string ToString()
        {
            return $"{this.DeviceName}: {this.Messages}";
        }
    }
}
