/*
 * Resolves reflection-only assembly loads from a fixed directory. The display name is cut at its
 * first comma and ".dll" is appended, so "Foo, Version=…" becomes "Foo.dll" under the root.
 */
using System.IO;
using System.Reflection;
using System;

namespace Quaneno.SpiEncoder.Domain.Detail {
    internal class AssemblyResolver {
        private readonly string _dll_root;

        public AssemblyResolver(string dll_root) {
            _dll_root = dll_root;
        }

        public System.Reflection.Assembly ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args) {
            string am = args.Name;
            // A name without a comma is used unchanged, so no extension is added.
            if (am.IndexOf(',') >= 0) {
                am = am.Substring(0, am.IndexOf(','));
                am += ".dll";
            }
            return System.Reflection.Assembly.ReflectionOnlyLoadFrom(Path.Combine(_dll_root, am));
        }
    }
}
