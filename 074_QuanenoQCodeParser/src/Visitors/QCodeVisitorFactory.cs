using System;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Creates the section visitor named in a Visitor.*.xml map. The name is the class name under
    /// Quaneno.QCode.Parser.Visitors, e.g. "PathSectionVisitor" or
    /// "SectionVisitors.VoiceFile.NX1.VoiceFileSectionVisitor".
    /// </summary>
    internal static class QCodeVisitorFactory
    {
        public static SectionVisitor CreateVisitor(string name, QCodeCodeVisitor visitor)
        {
            var fullName = name.Contains(".") && name.StartsWith("Quaneno.") ? name : "Quaneno.QCode.Parser.Visitors." + name;
            var type = typeof(QCodeVisitorFactory).Assembly.GetType(fullName, true);
            return (SectionVisitor)Activator.CreateInstance(type, visitor);
        }
    }
}
