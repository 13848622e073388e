using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The assembler front end (041, zennonix.exe, loaded from bin/): the body list its window's
    /// option panel shows (OptionService, which ProjectViewModel makes first), and Build as
    /// Project runs it, for the window and for the /bypass command line. The window's view model
    /// holds WPF types, which Mono lacks: the project reports to its windowless view model here.
    /// </summary>
    public class ZennonixTests : IDisposable
    {
        private static readonly System.Reflection.Assembly Exe =
            System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zennonix.exe"));

        private readonly string dir = Path.Combine(Path.GetTempPath(), "zennonix-" + Guid.NewGuid().ToString("N"));
        private readonly Lines messages = new Lines();

        public ZennonixTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private class Lines : List<string>, IMessageWriter
        {
            public void WriteLine(string text) => Add(text);
        }

        private static Type T(string name) => Exe.GetType("Quaneno.Assembly.UI." + name, true);

        private static object New(string type, params object[] args) =>
            Activator.CreateInstance(T(type), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);

        private static object Get(object target, string name) =>
            target.GetType().GetProperty(name) != null
                ? target.GetType().GetProperty(name).GetValue(target)
                : target.GetType().GetField(name).GetValue(target);

        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        /// <summary>The project as Runner makes it: its model and the windowless view model.</summary>
        private object NewProject(out object model)
        {
            model = New("Model.ProjectModel");
            var project = New("Core.Project", messages, model);
            project.GetType().GetProperty("ViewModel").SetValue(project, New("ViewModel.NotWindowViewModel", model));
            return project;
        }

        private string Source(string body)
        {
            var path = Path.Combine(dir, "t.asm");
            File.WriteAllText(path, "\tlist p=" + body + "\n\tNOP\n");
            return path;
        }

        /// <summary>
        /// Project.Build past its file check, call by call (its method names WPF's MessageBox):
        /// the body (from the source's list line when Auto), the body list's check, the engineer
        /// warning, and the builder CreateBuilder picks.
        /// </summary>
        private static object Builder(object project, object model)
        {
            var body = (MaskRomId)Get(model, "IcBody");
            if (body == MaskRomId.UNKNOWN)
            {
                var parser = New("Core.AsmOptionParser");
                Call(parser, "Parse", ((List<string>)Get(model, "SourceList"))[0]);
                body = (MaskRomId)Get(parser, "IcBody");
            }
            if (!(bool)Call(project, "CheckIcbodySupport", body))
            {
                return null;
            }
            Call(project, "CheckAndShowEngineerWarning");
            return Call(project, "CreateBuilder", body);
        }

        [Fact]
        public void WindowListsTheAssemblersBodiesAndItsChoiceSetsTheProjectsBody()
        {
            var model = New("Model.ProjectModel");
            var option = New("ViewModel.OptionService", model);

            var bodies = ((IEnumerable)Get(option, "BodiesCVS")).Cast<object>().ToList();
            Assert.Equal("Auto", Get(bodies[0], "Text"));
            Assert.Superset(new HashSet<string> { "NY4B105A", "NY5C185B", "NY5Q026A", "NY6C345A", "NY7C520A", "NY9T004A", "NY4P065C" },
                new HashSet<string>(bodies.Where(b => (MaskRomId)Get(b, "Body") != MaskRomId.UNKNOWN).Select(b => (string)Get(b, "Text"))));
            Assert.Contains(bodies, b => (string)Get(b, "Header") == "NY4");

            // The setter writes the model, then its change notice asks for WPF's Application, which
            // Mono lacks.
            var ex = Assert.Throws<TargetInvocationException>(() => option.GetType().GetProperty("SelectedBody")
                .SetValue(option, bodies.First(b => (string)Get(b, "Text") == "NY6C345A")));
            Assert.Contains("PresentationFramework", ex.InnerException.Message);
            Assert.Equal(MaskRomId.NY6C345A, Get(model, "IcBody"));
        }

        /// <summary>
        /// No body of the chip data is of a family the in-process Builder takes (MN101/MN103, M32R,
        /// NX100, MN102): each listed body goes to the outside OldVersion\zennonix.exe, which is not
        /// here, so the build thread ends in "Build fail". (The source is put in the model, which the
        /// builder reads, without a file row: a row's status change asks for WPF.)
        /// </summary>
        [Fact]
        public void BuildOfAListedBodyRunsOnTheOutsideBuilderThatIsNotHere()
        {
            var project = NewProject(out var model);
            ((List<string>)Get(model, "SourceList")).Add(Source("NY4B105A"));
            foreach (var body in new[] { MaskRomId.NY4B105A, MaskRomId.NY5C185B, MaskRomId.NY5Q026A,
                MaskRomId.NY6C345A, MaskRomId.NY7C520A, MaskRomId.NY9T004A })
            {
                model.GetType().GetField("IcBody").SetValue(model, body);
                Assert.Equal("OldZennonixBuilder", Builder(project, model).GetType().Name);
            }

            Call(Builder(project, model), "Build", MaskRomId.NY9T004A);
            Call(project, "Wait");
            Assert.Equal("Build fail", Get(model, "StatusText"));
            Assert.False((bool)Get(model, "Executing"));
            Assert.Empty(messages);
        }

        [Fact]
        public void BypassBuildTakesTheBodyFromTheSourceAndPicksTheBuilder()
        {
            var project = NewProject(out var model);
            Call(New("CommandLine.OldFormatCommandParser", new[] { "/bypass", "/o=" + Source("NY9T004A") }, project), "Parse");

            Assert.True((bool)Get(model, "Bypass"));
            Assert.Equal(MaskRomId.UNKNOWN, Get(model, "IcBody"));
            Assert.Equal("OldZennonixBuilder", Builder(project, model).GetType().Name);
        }

        [Fact]
        public void BodyNotInTheListIsRefusedBeforeAnyBuilder()
        {
            var project = NewProject(out var model);
            Call(New("CommandLine.OldFormatCommandParser", new[] { "/bypass", "/p=NY8A051A", "/o=" + Source("NY8A051A") }, project), "Parse");

            Assert.Null(Builder(project, model));
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("not support ic body")), Assert.Single(messages));
        }

        [Fact]
        public void ConfigBlockSwitchTakesAT9xFileAsASource()
        {
            var project = NewProject(out var model);
            var t9x = Path.Combine(dir, "t.t9x");
            File.WriteAllText(t9x, "");
            Call(New("CommandLine.OldFormatCommandParser", new[] { "/bypass", "/f=" + t9x }, project), "Parse");

            Assert.Equal(new[] { t9x }, (List<string>)Get(model, "SourceList"));
            Assert.Null(Get(model, "CbFileName"));
        }
    }
}
