using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the example as a user would run it: its own HOME, glove file and settings folder, and a fresh copy of
/// SenseCom, the stand-ins and the host (so every static starts anew), fed typed commands; returns what it printed.
/// </summary>
public sealed class Session
{
    public readonly string Home = Path.Combine(Path.GetTempPath(), "sensecom-test-" + Guid.NewGuid().ToString("N"));
    public string GloveFile { get { return Path.Combine(Home, "system.txt"); } }
    public string IniDir { get { return Path.Combine(Home, "ini") + "/"; } }
    public string ZenroZaDir { get { return Path.Combine(Home, "Documents", "ZenroZa"); } }

    public const string DK1 = "COM3 USB yes Comm_Tested 1 0 ZENROZA DK1-R-0001 DK1.3 4.8 right - no 60 60 ";
    public const string Nova = "COM5 CT_BTLE yes Comm_Tested 1 0 NOVA NOVA-L-0002 Nova1.0 1.3 left 0.8 no 90 30 ";
    public const string Relaxed = "0,0.2,0.1 0,0.3,0 0,0.3,0 0,0.3,0 0,0.3,0 40,20,10 90,0,5 95,0,-10 90,0,-25 80,0,-40 0,0,0,1";

    public Session()
    {
        Directory.CreateDirectory(Path.Combine(Home, "Documents"));
    }

    /// <summary> Writes the simulated glove system file. </summary>
    public void Gloves(params string[] lines)
    {
        File.WriteAllLines(GloveFile, lines);
    }

    /// <summary> Runs the example: each step is a typed command, or an action done between two commands. </summary>
    public string Run(params object[] steps)
    {
        SetEnv("HOME", Home);
        SetEnv("SGCORE_SYSTEM", GloveFile);
        SetEnv("PATH", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs")) + ":" + Environment.GetEnvironmentVariable("PATH"));

        Fresh context = new Fresh();
        // Set on the type from this context, before Host.Run, so SenseCom keeps its settings in
        // this session's folder and not in one shared between runs.
        context.LoadFromAssemblyName(new AssemblyName("SenseCom")).GetType("SC_IniVars").GetField("iniDir").SetValue(null, IniDir);
        MethodInfo run = context.LoadFromAssemblyName(new AssemblyName("example")).GetType("Host").GetMethod("Run");

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            run.Invoke(null, new object[] { new Steps(steps) });
        }
        finally
        {
            // Restored before unloading, even when Run throws.
            Console.SetOut(console);
            context.Unload();
        }
        return output.ToString();
    }

    [DllImport("libc", EntryPoint = "setenv")]
    private static extern int NativeSetEnv(string name, string value, int overwrite);

    /// <summary> For .NET and for the native SGConnect stand-in alike. </summary>
    private static void SetEnv(string name, string value)
    {
        Environment.SetEnvironmentVariable(name, value);
        // Environment.SetEnvironmentVariable changes only the runtime's own copy on Unix, so libc
        // setenv is needed for native code to see the value; 1 overwrites any earlier value.
        NativeSetEnv(name, value, 1);
    }

    private sealed class Fresh : AssemblyLoadContext
    {
        private static readonly string[] Own = { "example", "SenseCom", "UnityEngine", "SGCore" };
        private readonly Dictionary<string, Assembly> loaded = new Dictionary<string, Assembly>();

        /// <summary>
        /// Collectible, which Unload in Run requires.
        /// </summary>
        public Fresh() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            // Returning null defers to the default context, so framework and xUnit types stay
            // shared and only these four assemblies get fresh statics.
            if (Array.IndexOf(Own, name.Name) < 0)
            {
                return null;
            }
            // Each name is loaded at most once per context, so every later reference resolves to
            // the same Assembly.
            if (!loaded.TryGetValue(name.Name, out Assembly assembly))
            {
                assembly = LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
                loaded[name.Name] = assembly;
            }
            return assembly;
        }
    }

    private sealed class Steps : TextReader
    {
        private readonly Queue<object> steps;

        public Steps(object[] steps)
        {
            this.steps = new Queue<object>(steps);
        }

        public override string ReadLine()
        {
            // Actions run in order until a command is found; once the queue is empty, null reads
            // as end of input.
            while (steps.Count > 0)
            {
                object step = steps.Dequeue();
                if (step is Action action)
                {
                    action();
                }
                else
                {
                    return (string)step;
                }
            }
            return null;
        }
    }
}
