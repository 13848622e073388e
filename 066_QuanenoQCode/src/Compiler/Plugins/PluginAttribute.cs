/*
 * An assembly-level attribute that pairs a chip family with a factory type. Several may be placed
 * on one assembly, and both values are set by the constructor and are read-only afterwards.
 */
using System;
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Plugins
{
    [AttributeUsage(AttributeTargets.Assembly,AllowMultiple=true)]
    public class PluginAttribute : Attribute
    {
        private ChipFamily family = ChipFamily.NIL;
        private Type factoryType;

        public PluginAttribute(ChipFamily family,Type factoryType)
        {
            this.family = family;
            this.factoryType = factoryType;
        }

        public ChipFamily Family
        {
            get { return family; }
        }

        public Type FactoryType
        {
            get { return factoryType; }
        }
    }
}
