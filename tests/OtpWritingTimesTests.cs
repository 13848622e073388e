using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core.Getopt;
using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Service;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// OTP Writing Times core (025), called as the commands of its window (024) call it. The
    /// records server is not here: the service address setting points at this machine, where
    /// nothing answers, so every server call ends in the connection error E0000.
    /// </summary>
    public class OtpWritingTimesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "otp-" + Guid.NewGuid().ToString("N"));

        public OtpWritingTimesTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoginWithoutTheServerIsRefused()
        {
            // Login_LoginCommand: client and password typed in, then IsValidUser.
            var project = new OTPWritingTimesProject();
            project.Info.Client.Value = "client";
            project.Info.Password.Value = "secret";

            var result = project.Info.IsValidUser();

            Assert.False(result.Item1);
            Assert.Equal(ErrorCode.E0000, result.Item2);
            Assert.StartsWith("Connection Error.", result.Item2.GetMaessage());
            Assert.False(project.Info.IsSuperUser);
        }

        [Fact]
        public void QueryChecksTheDatesBeforeAskingTheServer()
        {
            // Query_QueryCommand: an end date before the start date, then the default range.
            var project = new OTPWritingTimesProject();
            var from = project.Query.TimeFrom.Value;
            project.Query.TimeTo.Value = from.AddDays(-1);
            Assert.Equal(ErrorCode.E0002, project.Query.Execute().Item2);

            project.Query.TimeTo.Value = from.AddDays(7);
            var result = project.Query.Execute();

            Assert.Equal(ErrorCode.E0000, result.Item2);
            Assert.Empty(project.Query.Files.Value);
        }

        [Fact]
        public void SetWriteTimeRefusesABinWithoutOtpBody()
        {
            // A bin of NY4B105A made by the assembler and the linker; the chip table has no OTP body
            // of that family, so the select rule refuses it and Submit finds no bin.
            var src = Path.Combine(dir, "t.asm");
            File.WriteAllText(src, "start:\n\tMVLA\t5\n\tNOP\n\tJMP\tstart\n");
            var obj = Path.Combine(dir, "t.o");
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
            Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-B", "-o", Path.Combine(dir, "t"), obj }));
            var project = new OTPWritingTimesProject();

            // SetWriteTime_SelectBinCommand shows the rule's message.
            var refused = Assert.Throws<Exception>(() => project.SetWriteTime.SelectBin.Value = Path.Combine(dir, "t.bin"));
            Assert.Equal(ErrorCode.E0004.GetMaessage(), refused.Message);
            Assert.Equal(string.Empty, project.SetWriteTime.SelectBin.Value);

            // SetWriteTime_SubmitCommand: the count is checked first, then the bin.
            project.SetWriteTime.AbleToWrite.Value = 0;
            Assert.Equal(ErrorCode.E0006.GetMaessage(), project.SetWriteTime.Set().Item2);
            project.SetWriteTime.AbleToWrite.Value = 100;
            var result = project.SetWriteTime.Set();
            Assert.False(result.Item1);
            Assert.Equal(ErrorCode.E0007.GetMaessage(), result.Item2);
        }

        [Fact]
        public void AddClientChecksItsFieldsBeforeAskingTheServer()
        {
            // Account_AddClientCommand, then Account_AddCLientConfirmCommand and Account_ReloadCommand.
            var project = new OTPWritingTimesProject();
            project.Info.Client.Value = "master";
            project.Account.NewClient();
            var user = project.Account.User.Value;
            Assert.Equal("master", user.MasterUserName);
            user.UserName = "sub";
            user.Password = "a";
            user.ConfirmNewPassword = "b";
            Assert.Equal(ErrorCode.E0011, project.Account.Add().Item2);
            user.ConfirmNewPassword = "a";
            user.UserName = new string('n', 41);
            Assert.Equal(ErrorCode.E0013, project.Account.Add().Item2);

            Assert.Equal(ErrorCode.E0000, project.Account.Execute().Item2);
            Assert.Empty(project.Account.Users.Value);
        }

        [Fact]
        public void ChangePasswordNeedsTheSameNewPasswordTwice()
        {
            // Menu_ChangePassword_ConfirmCommand with a confirmation that differs.
            var project = new OTPWritingTimesProject();
            project.Info.CurrentPassword.Value = "old";
            project.Info.NewPassword.Value = "new1";
            project.Info.ConfirmNewPassword.Value = "new2";

            var result = project.Info.ChangePassword(false);

            Assert.False(result.Item1);
            Assert.Equal(ErrorCode.E000F, result.Item2);
        }

        [Fact]
        public void DetailOfTheTickedRecordNeedsTheServer()
        {
            // Query_DetailCommand: the ticked row of the query grid, then Query.Detail.
            var project = new OTPWritingTimesProject();
            var file = new FileInfoViewModel(new Quaneno.Web.Core.FileInfoEx { FileId = "1" }) { IsSelected = true };
            project.Query.Files.Value.Add(file);

            var result = project.Query.Detail(project.Query.Files.Value.Where(f => f.IsSelected));

            Assert.Equal(ErrorCode.E0000, result.Item2);
            Assert.Empty(project.Query.Details.Value);
        }

        [Fact]
        public void RemoveKeepsTheRecordsTheServerDidNotDelete()
        {
            // Query_RemoveCommand: the rows of the grid and the ticked one.
            var project = new OTPWritingTimesProject();
            var file = new FileInfoViewModel(new Quaneno.Web.Core.FileInfoEx { FileId = "1" }) { IsSelected = true };
            project.Query.Files.Value.Add(file);

            var result = project.Query.Remove(project.Query.Files.Value.ToList(), project.Query.Files.Value.Where(f => f.IsSelected));

            Assert.False(result.Item1);
            Assert.Same(file, Assert.Single(project.Query.Files.Value));
        }

        [Fact]
        public void EditClientChangesACopyUntilTheServerSavesIt()
        {
            // Account_EditClientCommand (and Account_ViewClientCommand) copy the ticked client;
            // Account_EditClientConfirmCommand then runs Account.Edit.
            var project = new OTPWritingTimesProject();
            var client = new UserViewModel(new Quaneno.Web.Core.User { UserName = "sub", Remark = "old" }) { IsSelected = true };
            project.Account.Users.Value.Add(client);

            Assert.True(project.Account.EditClient(project.Account.Users.Value.Where(u => u.IsSelected)).Item1);
            project.Account.User.Value.EditRemark = "new";
            var result = project.Account.Edit();

            Assert.Equal(ErrorCode.E0000, result.Item2);
            Assert.Equal("old", client.Remark);

            // With no client ticked any more, the edit is refused, though the last copy stays.
            client.IsSelected = false;
            Assert.Equal(ErrorCode.E0000, project.Account.EditClient(project.Account.Users.Value.Where(u => u.IsSelected)).Item2);
        }

        [Fact]
        public void EditPasswordOfAClientNeedsTheSameNewPasswordTwice()
        {
            // Account_EditPasswordConfirmCommand on the copy made by Account_EditPasswordCommand.
            var project = new OTPWritingTimesProject();
            var client = new UserViewModel(new Quaneno.Web.Core.User { UserName = "sub" }) { IsSelected = true };
            project.Account.EditClient(new[] { client });
            project.Account.User.Value.NewPassword = "a";
            project.Account.User.Value.ConfirmNewPassword = "b";

            Assert.Equal(ErrorCode.E0011, project.Account.EditPassword().Item2);
        }

        [Fact]
        public void RemoveClientKeepsTheClientsTheServerDidNotDelete()
        {
            // Account_RemoveCommand: the rows of the account grid and the ticked one.
            var project = new OTPWritingTimesProject();
            var client = new UserViewModel(new Quaneno.Web.Core.User { UserName = "sub" }) { IsSelected = true };
            project.Account.Users.Value.Add(client);

            var result = project.Account.Remove(project.Account.Users.Value.ToList(), project.Account.Users.Value.Where(u => u.IsSelected));

            Assert.False(result.Item1);
            Assert.Same(client, Assert.Single(project.Account.Users.Value));
        }
        [Fact]
        public void HistoryListTakesTheHistoryWindowsLines()
        {
            // Menu_HistoryCommand reads HistoryData and hands it to RevisionHistoryWpf.LoadHistory,
            // which steps onto the list's first child and inserts the tool's lines after it.
            var array = (byte[])Quaneno.OTP_Writing_Times.Properties.Resources.ResourceManager.GetObject("HistoryData");
            var doc = new System.Xml.XmlDocument();
            doc.Load(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetChars(array))));
            var navigator = doc.CreateNavigator();
            navigator.MoveToRoot();
            navigator.MoveToFirstChild();
            navigator.MoveToFirstChild();
            navigator.InsertElementAfter(string.Empty, "toolname", string.Empty, "OTP_Writing-Times");

            Assert.Equal("history_list", doc.DocumentElement.Name);
            Assert.Empty(doc.GetElementsByTagName("history_item"));
        }

        [Fact]
        public void AboutReadsNameVersionAndCopyrightOfTheExe()
        {
            // Menu_AboutCommand opens AboutDialogWpf, which reads these three attributes of the entry
            // assembly, OTP_Writing-Times.exe.
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OTP_Writing-Times.exe"));

            var name = (Quaneno.Core.QuanenoProductNameAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductNameAttribute), true)[0];
            var version = (Quaneno.Core.QuanenoProductVersionAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductVersionAttribute), true)[0];
            var copyright = (Quaneno.Core.QuanenoCopyrightAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoCopyrightAttribute), true)[0];

            Assert.Equal("OTP_Writing-Times 2.39", name.ProductName);
            Assert.Equal("2.39.250822", version.Version.BuildVersion);
            Assert.Equal("Copyright (C) 2025 Quaneno", copyright.ToString());
        }
    }
}
