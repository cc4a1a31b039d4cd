// Runs the Player in-process, in a fresh load context each time, so that every run starts as a new app.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every member is static, and Run swaps the process-wide Console.Out and Console.Error and
/// overwrites Log, so two runs at once would mix their output; the assembly attribute above makes
/// xUnit run the tests one at a time.
/// </summary>
static class PlayerRun
{
    /// <summary>
    /// Computed once, when the class is first used, by FindRoot.
    /// </summary>
    public static string Root = FindRoot();
    public static string Log = ""; // the last run's Debug.Log lines (the Player's stderr)

    public static string Run(string commands, params string[] args) { return Run(new StringReader(commands), args); }

    /// <summary>
    /// Loads Player afresh, sends its stdout to output and its stderr to log, then calls its static
    /// Run with the arguments and the command reader, in that order. The finally block restores
    /// both streams, keeps the log in Log and unloads the context even when Run throws, which
    /// Invoke reports as a TargetInvocationException. The result is everything the Player wrote to
    /// stdout.
    /// </summary>
    public static string Run(TextReader commands, params string[] args)
    {
        var context = new Isolated();
        var player = context.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Player");
        var output = new StringWriter();
        var console = Console.Out;
        var log = new StringWriter();
        var error = Console.Error;
        Console.SetOut(output);
        Console.SetError(log);
        try { player.GetMethod("Run").Invoke(null, new object[] { args, commands }); }
        finally { Console.SetOut(console); Console.SetError(error); Log = log.ToString(); context.Unload(); }
        return output.ToString();
    }

    public static string NewDataDir()
    {
        // The GUID in "N" format is 32 hex digits, so each call gets its own directory.
        string dir = Path.Combine(Path.GetTempPath(), "xbm-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static string FindRoot()
    {
        // Walks up from the test output directory one parent at a time until one holds the
        // solution file; past the file-system root GetDirectoryName gives null and Path.Combine
        // throws.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "XiaoBenMao.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    class Isolated : AssemblyLoadContext
    {
        /// <summary>
        /// Passing true makes the context collectible, which the Unload call in Run needs.
        /// </summary>
        public Isolated() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            // Any assembly with a dll beside the tests, Player included, loads into this context
            // with its own statics. xunit assemblies, and names with no such file, return null and
            // so come from the default context shared with the test runner.
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) && !name.Name.StartsWith("xunit") ? LoadFromAssemblyPath(path) : null;
        }
    }
}
