/*
 * Takes one folder path and prints the database connection settings. It then lists every file in
 * that folder with its version, hash and size in bytes, tab-separated.
 */
using Jalnebex.ATS.Patch;
using JalnebexConfig;
using Ralreren.ATS.Patch;
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument count other than one prints the usage text and returns 1.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Example.exe FOLDER");
                return 1;
            }
            var db = new DBConnection();
            Console.WriteLine("HasDBServerInfoOnRegistry: " + db.HasDBServerInfoOnRegistry);
            Console.WriteLine("ConnectionString: " + db.ConnectionString);

            var folder = new DirectoryInfo(args[0]);
            var versions = new LocalFileVersions(folder, 4);
            var hashes = new LocalFileHashes(folder, 4);
            versions.GetFiles();
            hashes.GetFiles();
            foreach (FileInfo file in hashes.LocalFileInfos)
            {
                // A null version, as for a plain non-assembly file, prints as an empty column. The
                // size comes from reading the whole file.
                Console.WriteLine("{0}\t{1}\t{2}\t{3} bytes", file.Name, versions[file.Name], hashes[file.Name], FileHelper.GetFileData(file.FullName).Length);
            }
            return 0;
        }
    }
}
