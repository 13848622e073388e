/*
 * Base types for rules that act on a VoiceSectionProject, following the same Option, ExValue,
 * Value and Excuse pattern as the filter rules.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.Gui;

namespace Quaneno.Audio.Gui.Rules
{
    #region Base Rules

    /// <summary>
    /// The project is fixed at construction; the option and values are set before each Excuse call.
    /// </summary>
    internal abstract class AbstractRule<T> : IRule
    {
        /// <summary>
        /// Project.
        /// </summary>
        protected VoiceSectionProject Project { get; }
        /// <summary>
        /// Option.
        /// </summary>
        public RuleOption<T> Option { get; set; }
        /// <summary>
        /// 古い値
        /// </summary>
        public T ExValue { get; set; }
        /// <summary>
        /// 値
        /// </summary>
        public T Value { get; set; }
        /// <summary>
        /// インスタンス化
        /// </summary>
        protected AbstractRule(VoiceSectionProject project) => Project = project;
        /// <summary>
        /// Applies the rule using Project and the values currently assigned.
        /// </summary>
        public abstract void Excuse();
    }
    /// <summary>
    /// Adds a Section target, set per use, to the project-bound rule.
    /// </summary>
    internal abstract class AbstractSectionRule<T> : AbstractRule<T>
    {
        /// <summary>
        /// Section.
        /// </summary>
        public Section Section { get; set; }
        /// <summary>
        /// インスタンス化
        /// </summary>
        protected AbstractSectionRule(VoiceSectionProject project) : base(project) {}
    }
    #endregion
}
