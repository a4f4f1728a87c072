// The short host example: does what the host does for the plug-in jobs, one command at a time,
// each a few lines over the project's own classes, printing what comes back. Each command is a
// static method marked [Command] in one of the Command*.cs files beside this one.
using System;
using System.Linq;
using System.Reflection;

namespace SharcHostExample
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class CommandAttribute : Attribute
    {
        public readonly string Name, Usage;
        public CommandAttribute(string name, string usage) { Name = name; Usage = usage; }
    }

    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var commands = typeof(Program).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, cmd: m.GetCustomAttribute<CommandAttribute>()))
                .Where(c => c.cmd != null).ToList();
            var chosen = commands.FirstOrDefault(c => args.Length > 0 && c.cmd.Name == args[0]);
            if (chosen.method == null)
            {
                Console.WriteLine("usage: SharcHostExample.exe <command> [arguments]");
                foreach (var c in commands.OrderBy(c => c.cmd.Name))
                    Console.WriteLine("  " + c.cmd.Name + " " + c.cmd.Usage);
                return 1;
            }
            return (int)chosen.method.Invoke(null, new object[] { args.Skip(1).ToArray() });
        }
    }
}
