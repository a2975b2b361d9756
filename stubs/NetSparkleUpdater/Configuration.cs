// Stand-in for NetSparkleUpdater's Configuration base class and AssemblyReflectionAccessor.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using NetSparkleUpdater.Interfaces;

namespace NetSparkleUpdater.Configurations
{
    /// <summary>Update-check state; subclasses decide where it is stored.</summary>
    public abstract class Configuration
    {
        protected Configuration(IAssemblyAccessor assemblyAccessor)
        {
            InstalledVersion = assemblyAccessor?.AssemblyVersion;
        }

        /// <summary>Version of the running software, compared with the appcast's versions.</summary>
        public string InstalledVersion { get; protected set; }
        public bool CheckForUpdate { get; protected set; }
        public DateTime LastCheckTime { get; protected set; }
        public string LastVersionSkipped { get; protected set; }
        public bool DidRunOnce { get; protected set; }
        public bool IsFirstRun { get; protected set; }
        public DateTime LastConfigUpdate { get; protected set; }
        public string PreviousVersionOfSoftwareRan { get; protected set; }

        public virtual void TouchProfileTime() => LastConfigUpdate = DateTime.Now;

        public virtual void TouchCheckTime() => LastCheckTime = DateTime.Now;

        public virtual void SetVersionToSkip(string version) => LastVersionSkipped = version;

        /// <summary>Reads the stored values again.</summary>
        public abstract void Reload();
    }
}

namespace NetSparkleUpdater.AssemblyAccessors
{
    /// <summary>Reads the version of the named assembly; null names the running program.</summary>
    public class AssemblyReflectionAccessor : IAssemblyAccessor
    {
        private readonly Assembly assembly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssemblyReflectionAccessor(string assemblyName)
        {
            assembly = assemblyName == null
                ? Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()
                : Assembly.Load(assemblyName);
        }

        public string AssemblyVersion => assembly.GetName().Version.ToString();
    }
}
