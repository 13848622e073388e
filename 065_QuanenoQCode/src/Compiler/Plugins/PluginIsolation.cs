/*
 * Finds compiler plugins and loads them only when asked. PluginController is a lazily created
 * singleton. It scans the directory of the executing assembly reflection-only, reading assembly
 * attributes named PluginAttribute to map each chip family to the path of the assembly that serves
 * it. GetPlugin then loads that assembly for real, creates its manager and keeps it under a lock
 * until Clear resets it. PluginLoader resolves reflection-only dependencies from the same
 * directory while it is alive. InterAppDomainCancellable wraps a CancellationTokenSource as a
 * remotable object with a bounded lease.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Plugins
{
    /// <summary>
    /// As a MarshalByRefObject it is reached through a proxy from another application domain, so
    /// Cancel there acts on this one source.
    /// </summary>
    class InterAppDomainCancellable : MarshalByRefObject, ICancellationTokenSource
    {
        private CancellationTokenSource _source = new CancellationTokenSource();

        public CancellationToken Token
        {
            get { return _source.Token; }
        }

        public void Cancel()
        {
            _source.Cancel();
        }

        public void Dispose()
        {
            _source.Dispose();
        }

        /// <summary>
        /// Remoting lease: the object lives 30 seconds after activation, and each remote call
        /// extends what remains to at least 20 seconds; once the lease runs out with no calls,
        /// proxies to it stop working.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            var lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromSeconds(30);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(20);
            }
            return lease;
        }
    }

    /// <summary>
    /// One entry per chip family. AssemblyPath is set by the scan; Loaded and Manager are filled by
    /// GetPlugin and reset by Clear.
    /// </summary>
    class Plugin
    {
        public bool Loaded { get; set; }
        public string AssemblyPath { get; set; }
        public Type ManagerType { get; set; }
        public IPluginManager Manager { get; set; }
    }

    /// <summary>
    /// The resolve handler is attached in the constructor and detached in Dispose, so it is active
    /// only inside the using blocks that create a loader.
    /// </summary>
    class PluginLoader : IDisposable
    {
        private string searchPath = string.Empty;

        public PluginLoader()
        {
            searchPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            searchPath = Path.GetDirectoryName(searchPath);
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
        }

        public System.Reflection.Assembly Load(string filename)
        {
            return System.Reflection.Assembly.LoadFrom(filename);
        }

        public System.Reflection.Assembly ReflectionOnlyLoad(string filename)
        {
            return System.Reflection.Assembly.ReflectionOnlyLoadFrom(filename);
        }

        /// <summary>
        /// Takes the simple name before the first comma, e.g. "Quaneno.Core, Culture=neutral" gives
        /// "Quaneno.Core". It matches that name case-insensitively against the DLLs next to this
        /// assembly, and otherwise falls back to a reflection-only load by the full name.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var arg = args.Name.Split(',');
            var shortname = arg[0];
            var files = Directory.GetFiles(searchPath, "*.dll");
            foreach (var file in files)
            {
                var shortFilename = Path.GetFileNameWithoutExtension(file);
                if (string.Equals(shortFilename, shortname, StringComparison.OrdinalIgnoreCase))
                    return System.Reflection.Assembly.ReflectionOnlyLoadFrom(file);
            }
            return System.Reflection.Assembly.ReflectionOnlyLoad(args.Name);

        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= CurrentDomain_ReflectionOnlyAssemblyResolve;
        }
    }

    class PluginController
    {
        private static PluginController instance;
        /// <summary>
        /// Guards singleton creation only; lockObj guards loading and clearing plugins.
        /// </summary>
        private static object _instanceLockObj = new object();
        private readonly Dictionary<ChipFamily, Plugin> plugins;
        private readonly object lockObj = new object();
        /// <summary>
        /// Scans only Quaneno.QCode.Compiler.*.dll files reflection-only, so no plugin code runs
        /// until GetPlugin; unreadable files are skipped silently.
        /// </summary>
        private PluginController()
        {
            var rootAsm = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            rootAsm = Path.GetDirectoryName(rootAsm);
            plugins = new Dictionary<ChipFamily, Plugin>();
            using (var loader = new PluginLoader())
            {
                var asms = Directory.GetFiles(rootAsm);
                foreach (var item in asms)
                {
                    if (!item.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                        continue;

                    var shortName = Path.GetFileNameWithoutExtension(item);
                    // Only names like "Quaneno.QCode.Compiler.X.dll" pass; other DLLs in the
                    // folder, such as "Quaneno.Core.dll", are never inspected.
                    if (!shortName.StartsWith("Quaneno.QCode.Compiler.", StringComparison.OrdinalIgnoreCase))
                        continue;

                    try
                    {
                        var subAsm = loader.ReflectionOnlyLoad(item);
                        introspectAssembly(subAsm);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // The compilers are built into this library as well; its own plugin attributes count
            // like those of a plugin file.
            try
            {
                introspectAssembly(System.Reflection.Assembly.GetExecutingAssembly());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Double-checked locking: the directory scan runs once, on first access, by whichever
        /// thread gets the lock first.
        /// </summary>
        public static PluginController Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_instanceLockObj)
                    {
                        if (instance == null)
                        {
                            instance = new PluginController();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The key set is filled only in the constructor, so it is fixed once the instance exists.
        /// </summary>
        public IEnumerable<ChipFamily> SupportedFamilies
        {
            get
            {
                return plugins.Keys;
            }
        }

        /// <summary>
        /// The attribute is matched by type name and its arguments by full type name rather than by
        /// Type identity, so attributes from assemblies loaded reflection-only still match.
        /// </summary>
        private void introspectAssembly(System.Reflection.Assembly assembly)
        {
            var attrs = assembly.GetCustomAttributesData();
            foreach (var attr in attrs)
            {
                var targetTypeName = attr.Constructor.DeclaringType.Name;
                if (!"PluginAttribute".Equals(targetTypeName))
                    continue;
                var family = ChipFamily.All;
                Type managerType = null;
                foreach (var ctorArg in attr.ConstructorArguments)
                {
                    var val = ctorArg.Value;
                    if (ctorArg.ArgumentType.FullName == typeof(ChipFamily).FullName)
                    {
                        family = (ChipFamily)val;
                    }
                    else if (ctorArg.ArgumentType == typeof(Type))
                    {
                        managerType = (Type)ctorArg.Value;
                    }
                }
                // Both a family other than All and a manager type must appear; All marks "not
                // given".
                if (family != ChipFamily.All && managerType != null)
                {
                    var pginInfo = new Plugin
                    {
                        Loaded = false,
                        AssemblyPath = new Uri(assembly.CodeBase).LocalPath
                    };
                    // Add throws on a family already registered, which stops reading the rest of
                    // that assembly's attributes; the constructor's catch swallows it.
                    plugins.Add(family, pginInfo);
                }
            }
        }

        /// <summary>
        /// A family absent from the scan throws TypeLoadException. The first call for a known
        /// family loads its assembly, while later calls return the cached entry until Clear.
        /// </summary>
        public Plugin GetPlugin(ChipFamily family)
        {
            if (!Instance.plugins.ContainsKey(family))
                throw new TypeLoadException("cannot load Plugin for ChipFamily: " + family.ToString());
            lock (lockObj)
            {

                if (Instance.plugins[family].Loaded)
                    return Instance.plugins[family];


                using (var loader = new PluginLoader())
                {
                    var asm = loader.Load(Instance.plugins[family].AssemblyPath);
                    var attrs = asm.GetCustomAttributes(typeof(PluginAttribute), false);
                    foreach (var attr in attrs.OfType<PluginAttribute>().Where(a => a.Family == family))
                    {
                        // Assembly.CreateInstance returns null when the named type is not in that
                        // assembly, which leaves Manager null.
                        var manager = (IPluginManager)asm.CreateInstance(attr.FactoryType.FullName);
                        Instance.plugins[family].Manager = manager;
                        instance.plugins[family].Loaded = true;
                    }
                }
                // An assembly may register several families; only the manager of the requested
                // family is taken. Marked loaded even when no attribute created a manager, so a later call returns
                // a plugin whose Manager is null.
                Instance.plugins[family].Loaded = true;
                return Instance.plugins[family];
            }
        }

        /// <summary>
        /// Drops managers and loaded flags so the next GetPlugin creates new managers; the
        /// family-to-path map from the scan stays, and loaded assemblies stay in the domain.
        /// </summary>
        public void Clear()
        {
            lock (lockObj)
            {

                foreach (var plugin in plugins)
                {
                    plugin.Value.Loaded = false;
                    plugin.Value.Manager = null;
                }
            }
        }
    }
}
