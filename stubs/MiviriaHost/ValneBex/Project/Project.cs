// Stand-in for the IDE host (not in this project): its project model. A project file is read as
// MSBuild-style XML: the elements of a PropertyGroup are the properties, the elements of an ItemGroup
// the items (their element name is the item type, Include the file or reference, relative to the
// project's folder). Its preferences (e.g. a pad's layout) are kept in "<project file>.user".
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Miviria.Core;
using Miviria.ValneBex.Internal.Templates;

namespace Miviria.ValneBex.Project
{
    /// <summary>
    /// The type of a project item (its element name in the project file).
    /// </summary>
    public struct ItemType : IEquatable<ItemType>
    {
        public static readonly ItemType None = new ItemType("None");
        public static readonly ItemType Compile = new ItemType("Compile");
        public static readonly ItemType Reference = new ItemType("Reference");

        private readonly string itemName;

        public ItemType(string itemName)
        {
            this.itemName = itemName;
        }

        public string ItemName
        {
            get { return itemName; }
        }

        public bool Equals(ItemType other)
        {
            return string.Equals(itemName, other.itemName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is ItemType && Equals((ItemType)obj);
        }

        public override int GetHashCode()
        {
            return itemName == null ? 0 : itemName.ToLowerInvariant().GetHashCode();
        }

        public static bool operator ==(ItemType a, ItemType b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ItemType a, ItemType b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return itemName;
        }
    }

    public abstract class ProjectItem
    {
        protected ProjectItem(IProject project, ItemType itemType, string include)
        {
            Project = project;
            ItemType = itemType;
            FileName = include;
        }

        public IProject Project { get; private set; }

        public ItemType ItemType { get; private set; }

        /// <summary>
        /// The file's full path, or the text of a reference.
        /// </summary>
        public string FileName { get; set; }
    }

    public class FileProjectItem : ProjectItem
    {
        public FileProjectItem(IProject project, ItemType itemType, string fileName)
            : base(project, itemType, fileName)
        {
        }
    }

    public class ReferenceProjectItem : ProjectItem
    {
        public ReferenceProjectItem(IProject project, string include)
            : base(project, ItemType.Reference, include)
        {
        }
    }

    public interface IProject
    {
        string Name { get; }

        string FileName { get; }

        string Language { get; }
    }

    /// <summary>
    /// Gives the project engine to a loaded project; the stand-in host reads project files itself.
    /// </summary>
    public interface IMSBuildEngineProvider
    {
    }

    public interface ILanguageBinding
    {
        string Language { get; }

        IProject LoadProject(string fileName, string projectName, IMSBuildEngineProvider provider);

        IProject CreateProject(ProjectCreateInformation info);
    }

    public class Solution
    {
        public IProject StartupProject { get; set; }
    }

    /// <summary>
    /// A project of the host's build: properties and items read from its project file.
    /// </summary>
    public abstract class NyBuildBasedProject : IProject
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ProjectItem> items = new List<ProjectItem>();
        private readonly Properties preferenceProperty = new Properties();

        public string Name { get; set; }

        public string FileName { get; set; }

        public abstract string Language { get; }

        public IList<ProjectItem> Items
        {
            get { return items; }
        }

        public Properties PreferenceProperty
        {
            get { return preferenceProperty; }
        }

        /// <summary>
        /// The property's value, or null when the project has no such property.
        /// </summary>
        public string GetEvaluatedProperty(string propertyName)
        {
            string value;
            return properties.TryGetValue(propertyName, out value) ? value : null;
        }

        public virtual ItemType GetDefaultItemType(string fileName)
        {
            return ItemType.None;
        }

        protected void LoadProject(string fileName)
        {
            FileName = Path.GetFullPath(fileName);
            XElement root = XDocument.Load(FileName).Root;
            foreach (XElement group in root.Elements())
            {
                if (group.Name.LocalName == "PropertyGroup")
                {
                    foreach (XElement property in group.Elements())
                    {
                        properties[property.Name.LocalName] = property.Value;
                    }
                }
                else if (group.Name.LocalName == "ItemGroup")
                {
                    foreach (XElement item in group.Elements())
                    {
                        items.Add(CreateProjectItem(new ItemType(item.Name.LocalName), (string)item.Attribute("Include")));
                    }
                }
            }
            LoadPreferences();
        }

        /// <summary>
        /// Writes the project file, and with savePreferences its preferences too.
        /// </summary>
        public void Save(bool savePreferences)
        {
            var propertyGroup = new XElement("PropertyGroup");
            foreach (KeyValuePair<string, string> property in properties)
            {
                propertyGroup.Add(new XElement(property.Key, property.Value));
            }
            var itemGroup = new XElement("ItemGroup");
            foreach (ProjectItem item in items)
            {
                string include = item is ReferenceProjectItem ? item.FileName : GetRelativePath(item.FileName);
                itemGroup.Add(new XElement(item.ItemType.ItemName, new XAttribute("Include", include)));
            }
            new XDocument(new XElement("Project", propertyGroup, itemGroup)).Save(FileName);

            if (savePreferences)
            {
                var preferences = new XElement("Preferences");
                foreach (string key in preferenceProperty.Keys)
                {
                    object value = preferenceProperty.Get(key);
                    var writer = new StringWriter();
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                    preferences.Add(new XElement("Property", new XAttribute("key", key),
                        new XAttribute("type", value.GetType().AssemblyQualifiedName), writer.ToString()));
                }
                new XDocument(preferences).Save(FileName + ".user");
            }
        }

        private void LoadPreferences()
        {
            if (!File.Exists(FileName + ".user"))
            {
                return;
            }
            foreach (XElement property in XDocument.Load(FileName + ".user").Root.Elements("Property"))
            {
                Type type = Type.GetType((string)property.Attribute("type"));
                object value = new XmlSerializer(type).Deserialize(new StringReader(property.Value));
                preferenceProperty.Set((string)property.Attribute("key"), value);
            }
        }

        private string GetRelativePath(string fileName)
        {
            string directory = Path.GetDirectoryName(FileName) + Path.DirectorySeparatorChar;
            return fileName.StartsWith(directory, StringComparison.OrdinalIgnoreCase) ? fileName.Substring(directory.Length) : fileName;
        }

        private ProjectItem CreateProjectItem(ItemType itemType, string include)
        {
            if (itemType == ItemType.Reference)
            {
                return new ReferenceProjectItem(this, include);
            }
            return new FileProjectItem(this, itemType, Path.Combine(Path.GetDirectoryName(FileName), include));
        }
    }

    /// <summary>
    /// A project that the host builds.
    /// </summary>
    public abstract class CompilableProject : NyBuildBasedProject
    {
        protected CompilableProject(IMSBuildEngineProvider provider)
        {
        }

        protected CompilableProject(Solution solution)
        {
        }

        /// <summary>
        /// Sets up a new project from the creation information: its name, its file and its
        /// configuration block.
        /// </summary>
        protected void Create(ProjectCreateInformation info)
        {
            Name = info.ProjectName;
            FileName = info.OutputProjectFileName;
            CreateConfigBlock(info);
        }

        protected virtual void CreateConfigBlock(ProjectCreateInformation info)
        {
        }
    }

    public static class ProjectService
    {
        public static Solution OpenSolution { get; set; }

        public static void AddProjectItem(IProject project, ProjectItem item)
        {
            ((NyBuildBasedProject)project).Items.Add(item);
        }

        /// <summary>
        /// The IC body a project is written for: its ChipId property.
        /// </summary>
        public static string GetBodyName(IProject project)
        {
            var nyProject = project as NyBuildBasedProject;
            return nyProject == null ? null : nyProject.GetEvaluatedProperty("ChipId");
        }

        /// <summary>
        /// How many conditional breakpoints the ICE takes: the four breakpoint slots of its
        /// conditional breakpoint table.
        /// </summary>
        public static int GetMaxConditionalBpNumber()
        {
            return 4;
        }
    }
}
