/*
 * Each test gets a fresh, randomly named temp folder, because xUnit builds a new instance per test
 * and Dispose deletes that folder recursively afterwards. The tests write small files there and
 * check the name-indexed LocalFiles collections, FileHelper's read and delete, and MapHelper's
 * lazy mapping of an IDataReader.
 */
using Jalnebex.ATS.Patch;
using JalnebexConfig;
using Ralreren.ATS.Patch;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class PatchTests : IDisposable
    {
        private readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        public void Dispose() => _folder.Delete(true);

        private string Write(string name, string text)
        {
            string path = Path.Combine(_folder.FullName, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LocalFilesRecordsEachNameAndThrowsOnUnknown()
        {
            Write("a.txt", "abc");
            Write("b.txt", "");
            // A thread count of 0 becomes 8; left as 0, Parallel.ForEach would throw.
            var files = new LocalFiles(_folder, 0);
            files.GetFiles();
            Assert.Equal(2, files.LocalFileInfos.Length);
            // A known name maps to an empty string, while an unknown name throws
            // KeyNotFoundException rather than giving null.
            Assert.Equal("", files["a.txt"]);
            Assert.Equal("", files["b.txt"]);
            Assert.Throws<KeyNotFoundException>(() => files["c.txt"]);
        }

        [Fact]
        public void LocalFileVersionsGivesDllVersionAndNullForPlainFile()
        {
            // Copying a compiled assembly gives a file with a known version resource. Plain text
            // has none, so its version is null.
            File.Copy(typeof(DBConnection).Assembly.Location, Path.Combine(_folder.FullName, "JalnebexConfig.dll"));
            Write("a.txt", "abc");
            var versions = new LocalFileVersions(_folder, 4);
            versions.GetFiles();
            Assert.Equal("1.0.0.0", versions["JalnebexConfig.dll"]);
            Assert.Null(versions["a.txt"]);
        }

        [Fact]
        public void LocalFileHashesGivesSha256OfEachFile()
        {
            Write("a.txt", "abc");
            Write("b.txt", "");
            var hashes = new LocalFileHashes(_folder, 25);
            hashes.GetFiles();
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", hashes["a.txt"]);
            Assert.Equal("e3b0c44298fc1c149afbf4c8996fb92427ae41e4649b934ca495991b7852b855", hashes["b.txt"]);
        }

        [Fact]
        public void GetFileDataReadsWholeFile()
        {
            // WriteAllText writes UTF-8 without a byte order mark, so the file holds exactly three
            // bytes.
            Assert.Equal(new byte[] { 0x61, 0x62, 0x63 }, FileHelper.GetFileData(Write("a.txt", "abc")));
        }

        [Fact]
        public void DeleteFilesDeletesExistingAndSkipsMissing()
        {
            string path = Write("a.txt", "abc");
            // Neither the missing path nor the repeated path may throw, since by the second entry
            // the file is already gone.
            FileHelper.DeleteFiles(new[] { path, Path.Combine(_folder.FullName, "missing.txt"), path });
            Assert.False(File.Exists(path));
        }

        /// <summary>
        /// Builds an in-memory reader with one int Id column and one row per value, so the mapping
        /// tests need no database.
        /// </summary>
        private static IDataReader Reader(params int[] values)
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            foreach (int value in values)
            {
                table.Rows.Add(value);
            }
            return table.CreateDataReader();
        }

        [Fact]
        public void MapHelperMapsRowsLazilyAndDisposesReader()
        {
            IDataReader reader = Reader(1, 2, 3);
            int built = 0;
            // The counter shows that the mapper has not run before enumeration. ToList then maps
            // every row, and the reader must end closed.
            IEnumerable<int> rows = MapHelper.GetEnumerator(reader, r => { built++; return r.GetInt32(0) * 10; });
            Assert.Equal(0, built);
            Assert.Equal(new[] { 10, 20, 30 }, rows.ToList());
            Assert.True(reader.IsClosed);

            reader = Reader(1, 2, 3);
            // First stops after one row, yet the reader must still be closed, so leaving
            // enumeration early also disposes it.
            Assert.Equal(10, MapHelper.GetEnumerator(reader, r => r.GetInt32(0) * 10).First());
            Assert.True(reader.IsClosed);
        }
    }
}
