/*
 * Checks whether a bin file chosen by the user could be enforced over the bin file passed in. The
 * check is made by comparing the OTP buffers the two files produce for the same chip body. The
 * constructor stores the reference file and the device. OpenFileCommand does all the work: it
 * picks a body from the connected chip or from each file's OTP part number, generates both buffers
 * and compares them byte by byte. The result appears only as a message box. EnableEnforceProgram
 * and DialogResult are plain bindable state that this class does not read.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.QWriter.Core;

namespace Q_Writer.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class EnforceProgramViewModel : ViewModelBase
    {
        /// <summary>
        /// The reference file. Its buffer is called "current" in the check, while the newly opened
        /// file's buffer is called "flag".
        /// </summary>
        private readonly absBinFile _enforceBinFile;
        private readonly IDevice _device;
        /// <summary>
        /// The device is used only to ask an IOTPDevice for its chip when a file is opened.
        /// </summary>
        public EnforceProgramViewModel(bool enableEnforceProgram, absBinFile enforceBinFile, IDevice device)
        {
            EnableEnforceProgram = enableEnforceProgram;
            _enforceBinFile = enforceBinFile;
            _device = device;
        }

        #region Data bind property

        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private bool _enableEnforceProgram;
        public bool EnableEnforceProgram
        {
            get { return _enableEnforceProgram; }
            set
            {
                if (_enableEnforceProgram == value)
                    return;
                _enableEnforceProgram = value;
                RaisePropertyChanged("EnableEnforceProgram");
            }
        }

        #endregion

        #region Command

        private RelayCommand _oKCommand;
        public RelayCommand OkCommand
        {
            get { return _oKCommand ?? (_oKCommand = new RelayCommand(ExecuteOkCommand)); }
        }
        private void ExecuteOkCommand()
        {
            DialogResult = true;
        }

        private RelayCommand _openFileCommand;
        public RelayCommand OpenFileCommand
        {
            get { return _openFileCommand ?? (_openFileCommand = new RelayCommand(ExecuteOpenFileCommand)); }
        }
        /// <summary>
        /// The user cancelling the dialog ends the command with no message.
        /// </summary>
        private void ExecuteOpenFileCommand()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "bin files (*.bin)|*.bin",
                FilterIndex = 1,
                RestoreDirectory = true,
                Title = "Open Bin File",
            };
            if (openFileDialog.ShowDialog() != true)
                return;

            // Starts with the body whose id is -1. The id stays -1 unless the device implements
            // IOTPDevice and GetChip returns a real chip.
            Otp otp = OtpManager.GetBody(unchecked((OtpId)(-1)));
            if (_device is IOTPDevice)
            {
                IOTPDevice otpBody = _device as IOTPDevice;
                otpBody.GetChip(out otp);
            }

            BinFileResult readResult = BinFileManager.Read(openFileDialog.FileName);
            if (!readResult.IsReadOk)
            {
                MessageBoxService.ShowError(readResult.Message);
                return;
            }
            var binFile = readResult.BinFile;
            // With no chip known (id -1), each file is resolved to the latest body for its own OTP
            // part number. With a known chip, both files use that chip's body.
            Otp selectBody = (int)otp.Id == -1 ? OtpManager.GetLatestBody(binFile.Chip.OtpPN) : otp;

            var flagGetBufferResult = binFile.GetOtpBuffer(selectBody.Id, selectBody.Revision, new WriterConfigData());
            if (!flagGetBufferResult.Ok)
            {
                MessageBoxService.ShowError(flagGetBufferResult.Message.Description);
                return;
            }

            // The reference file's body is chosen the same way, so with no device the two files
            // may resolve to different bodies.
            Otp selectBody_currentFile = (int)otp.Id == -1 ? OtpManager.GetLatestBody(_enforceBinFile.Chip.OtpPN) : otp;
            var currentBufferResult = _enforceBinFile.GetOtpBuffer(selectBody_currentFile.Id, selectBody_currentFile.Revision, new WriterConfigData());
            if (!currentBufferResult.Ok)
            {
                MessageBoxService.ShowError(currentBufferResult.Message.Description);
                return;
            }

            IBuffer flagBuffer = flagGetBufferResult.Buffer;
            IBuffer currentBuffer = currentBufferResult.Buffer;
            // Buffers of different lengths cannot be compared position by position, so they are
            // reported as not enforceable.
            if (flagBuffer.Length != currentBuffer.Length)
            {
                MessageBoxService.ShowError(string.Format(MessageTable.CannotEnforce,_enforceBinFile.FileName));
                return;
            }

            // The checksum positions come from the reference file's body, and bytes at those
            // indexes are skipped.
            List<int> checksumAddressList = ChipInformationService.GetCodeChecksumAddress(selectBody_currentFile);

            bool canEnforce = true;
            // The rule kept by the loop is that every bit set in the current buffer must also be
            // set in the flag buffer; the flag buffer may only add 1 bits.
            for (int i = 0; i < flagBuffer.Length; i++)
            {
                if (!checksumAddressList.Contains(i))
                {
                    byte flagByte = flagBuffer[i];
                    byte currentByte = currentBuffer[i];
                    // XOR marks the bits that differ. For example, current 0x0A and flag 0x0E give
                    // diff 0x04; bit 2 is set in flag, so the byte passes. Swapping them (current
                    // 0x0E, flag 0x0A) gives the same diff, but bit 2 is clear in flag, so
                    // enforcement fails.
                    byte diffValue = (byte)(flagByte ^ currentByte);
                    if (diffValue!=0)
                    {
                        for (int j = 0; j <=7; j++)
                        {
                            // A differing bit that is clear in the flag byte means the current
                            // byte has a 1 there that the flag byte would clear.
                            if (IsBitSet(diffValue,j) && (!IsBitSet(flagByte,j)))
                            {
                                canEnforce = false;
                                break;
                            }
                        }
                    }
                    // The inner break only leaves the bit loop, so this second check is what stops
                    // the byte loop at the first failing byte.
                    if (!canEnforce)
                        break;
                }
            }

            // Both outcomes name the reference file's file name in the message.
            if (canEnforce)
            {
                MessageBoxService.ShowMessage(string.Format(MessageTable.CanEnforce , _enforceBinFile.FileName));
            }
            else
            {
                MessageBoxService.ShowError(string.Format(MessageTable.CannotEnforce, _enforceBinFile.FileName));
            }
        }

        /// <summary>
        /// Tests bit pos, where 0 is the least significant bit; the callers pass 0 to 7. For
        /// example, b = 0x05 and pos 2 gives 0x05 &amp; 0x04 = 0x04, which is true.
        /// </summary>
        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }

        #endregion
    }
}
