/*
 * Maps option items to the rules that run when their value changes. Any unmapped item gets a
 * NullRule, so callers can call Excuse without checking. The mapped rules are built once in the
 * constructor and every lookup returns the same instance, so a Value set on one stays until it is
 * set again.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal class RulesTable
    {
        #region Properties
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange
        {
            get;
        }

        /// <summary>
        /// Nothing in this class adds entries here, so GetBeforeValueChangeRule returns a NullRule
        /// for every item.
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange
        {
            get;
        }

        protected CodeConverterProject Project
        {
            get;
            private set;
        }

        public IRule InitializeRule
        {
            get;
            protected set;
        }
        #endregion

        #region Method
        internal RulesTable(CodeConverterProject project)
        {
            Project = project;
            RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
            InitializeRule = new Rule_Initialize(project);

            // When changed, five of these items only clear the conversion result, while
            // OneToOneConvert also adjusts OptimizationCodeSize. Each item gets its own rule
            // instance.
            RuleTable_OnValueChange[ItemType.OptimizationCodeSize] = new Rule_ClearConvertResult(project);
            RuleTable_OnValueChange[ItemType.OneToOneConvert] = new Rule_OneToOneConvertChanged(project);
            RuleTable_OnValueChange[ItemType.DeleteLastJump] = new Rule_ClearConvertResult(project);
            RuleTable_OnValueChange[ItemType.RetiaNotLabel] = new Rule_ClearConvertResult(project);
            RuleTable_OnValueChange[ItemType.UnlimitedRegisterOfTargetBody] = new Rule_ClearConvertResult(project);
            RuleTable_OnValueChange[ItemType.UnlimitedRegisterOfSourceBody] = new Rule_ClearConvertResult(project);
        }

        public IRule GetOnValueChangeRule(ItemType item)
        {
            if (!RuleTable_OnValueChange.ContainsKey(item))
            {
                // Each miss returns a new NullRule, never null, so the result can be used
                // directly.
                return new NullRule();
            }

            return RuleTable_OnValueChange[item];
        }

        public IRule GetBeforeValueChangeRule(ItemType item)
        {
            if (!RuleTable_BeforeValueChange.ContainsKey(item))
            {
                return new NullRule();
            }

            return RuleTable_BeforeValueChange[item];
        }
        #endregion
    }
}
