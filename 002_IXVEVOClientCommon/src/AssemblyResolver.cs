/************************************************************************************************
 * File Name:   AssemblyResolver.cs
 *
 * Abstract:    Resolves conflicting dll assemblies.
 *
 * Environment:
 *               Windows
 *               C# Visual Studio 2022
 *
 ***********************************************************************************************/

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Serilog;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Handler for AppDomain.AssemblyResolve, which the runtime calls when it cannot bind an
    /// assembly; returning null lets that bind fail as usual, so every early exit below declines
    /// the request instead of throwing.
    /// </summary>
    public class AssemblyResolver
    {
        /// <summary>
        /// Requests whose name contains this text are satellite resource assemblies, and they are
        /// declined so culture lookups fall back to the neutral resources.
        /// </summary>
        private const string ResourcesExtension = ".resources";
        private const string DllExtension = "dll";
        private const char Separator = ',';
        private const bool isDebug = false;

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                if (args == null || String.IsNullOrEmpty(args.Name))
                {
                    Log.Warning("Conflicting assembly name is null or argument is empty.");
                    return null;
                }
                // ignore the localized resources
                if (args.Name.Contains(ResourcesExtension))
                {
                    return null;
                }
                Log.Information("Resolving assembly conflict for " + args.Name);
                // check for already loaded assemblies
                Assembly loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
                // The match compares full names, including version, culture and public key token,
                // so a loaded assembly with a different version does not satisfy the request.
                if (loadedAssembly != null)
                {
                    Log.Information("Conflicting assembly is already loaded.");
                    return loadedAssembly;
                }
                // split the name to get the dll name
                string[] names = args.Name.Split(Separator);
                if (names.Length == 0)
                {
                    Log.Warning("Conflicting assembly name could not be retrieved.");
                    return null;
                }
                string dllName = names[0] + "." + DllExtension;
                // determine the path to the assembly folder
                string executingFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Only the folder that holds this assembly is searched, whatever the current
                // working directory is.
                if (String.IsNullOrEmpty(executingFolder))
                {
                    Log.Warning("Could not retrieve the execution assembly directory.");
                    return null;
                }
                // Assembly.LoadFrom accepts this file URI form as well as a plain path.
                string dllPath = "file:///" + executingFolder + "/" + dllName;
                if (String.IsNullOrEmpty(dllPath))
                {
                    return null;
                }
                Log.Information("Loading conflicting assembly: " + dllName + " from " + dllPath);
                // The version of the file found there is not checked against the requested one
                // before it is returned.
                return Assembly.LoadFrom(dllPath);
            }
            catch (Exception)
            {
                // A missing file, a bad image or any other failure becomes null, so the load fails
                // in the caller's normal way rather than inside the event handler.
                return null;
            }
        }
    }
}
