using System;
using System.IO;

namespace JaltaFen.Tests
{
    /// <summary>
    /// Points Mono's registry (MONO_REGISTRY_PATH) at a temporary copy of stubs/WindowsRegistry once per
    /// test run, before any test reads the registry: Mono reads the variable at its first registry call.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly string RepositoryRoot;
        public static readonly string RegistryPath;

        static TestEnvironment()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            RepositoryRoot = dir;
            RegistryPath = Path.Combine(Path.GetTempPath(), "jaltafen-registry-" + Guid.NewGuid().ToString("N"));
            CopyDirectory(Path.Combine(dir, "stubs", "WindowsRegistry"), RegistryPath);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryPath);
        }

        /// <summary>Runs the static constructor.</summary>
        public static void Ensure()
        {
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string sub in Directory.GetDirectories(from))
            {
                CopyDirectory(sub, Path.Combine(to, Path.GetFileName(sub)));
            }
        }
    }
}
