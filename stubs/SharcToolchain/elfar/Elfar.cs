/*
 * Stand-in for elfar, the SHARC toolchain's archiver: "elfar -c library.dlb object..." writes a
 * new .dlb archive of the given objects (SharcArchive), each member named after its file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharcToolchain
{
    static class Elfar
    {
        static int Main(string[] args)
        {
            if (args.Length < 3 || args[0] != "-c")
            {
                Console.Error.WriteLine("usage: elfar -c library.dlb object...");
                return 1;
            }
            try
            {
                SharcArchive.Save(args[1], args.Skip(2)
                    .Select(f => new KeyValuePair<string, byte[]>(Path.GetFileName(f), File.ReadAllBytes(f))).ToArray());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("elfar: error: " + e.Message);
                return 1;
            }
            return 0;
        }
    }
}
