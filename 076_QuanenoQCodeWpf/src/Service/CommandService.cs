/*
 * Creates command objects from a type or a type name. Section commands get the data and chip
 * services set on them before they are returned, while plain ICommand types are only instantiated.
 */
namespace Quaneno.QCode.Wpf.Service
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Quaneno.QCode.Core.Service;
    using Quaneno.QCode.Wpf.Command;
    using Quaneno.QCode.Wpf.Model;

    public  class CommandService
    {
        internal ICommand Create(string name, DataService data, ChipService chip)
        {
            try
            {
                // Type.GetType needs an assembly-qualified name unless the type is in the calling
                // assembly or mscorlib. An unknown name yields null, and CreateInstance then
                // throws.
                return Create(Type.GetType(name), data, chip);
            }
            catch
            {
                throw;
            }
        }

        ICommand Create(Type type, DataService data, ChipService chip)
        {
            try
            {
                // The type needs a public parameterless constructor and must derive from
                // SectionCommandBase, or the cast throws.
                var cmd = (SectionCommandBase)Activator.CreateInstance(type);
                cmd.Service = data;
                cmd.ChipService = chip;
                return cmd;
            }
            catch
            {
                throw;
            }
        }

        internal ICommand Create<T>(DataService data, ChipService chip) where T:SectionCommandBase
        {
            try
            {
                return Create(typeof(T), data, chip);
            }
            catch
            {
                throw;
            }
        }

        internal ICommand Create<T>() where T:ICommand
        {
            try
            {
               // No services are assigned to these commands.
               return (ICommand)Activator.CreateInstance(typeof(T));
            }
            catch
            {
                throw;
            }
        }
    }
}
