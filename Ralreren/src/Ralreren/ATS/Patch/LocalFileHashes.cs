/*
 * LocalFileHashes fills the shared name map with a hash string of each file's full contents,
 * computed in parallel. FileHelper offers static helpers to read a whole file into a byte array
 * and to delete files that exist.
 */
using Jalnebex.ATS.Patch;
using System.IO;
using System.Threading.Tasks;

namespace Ralreren.ATS.Patch
{
    public class LocalFileHashes : LocalFiles
    {
        public LocalFileHashes(DirectoryInfo localFolder, int threadCount) : base(localFolder, threadCount)
        {
        }

        public override void GetFiles()
        {
            _dicFiles.Clear();
            Parallel.ForEach(_arrLocalFiles, new ParallelOptions()
            {
                MaxDegreeOfParallelism = ThreadCount
            }, (FileInfo localFile) =>
            {
                // Each file is read fully into memory, so up to ThreadCount whole files can be
                // held at once.
                var fileHash = SecurityHelper.GetSHA256Hash(File.ReadAllBytes(localFile.FullName));
                _dicFiles.TryAdd(localFile.Name, fileHash);
            });
        }
    }

    public static class FileHelper
    {
        public static byte[] GetFileData(string fileFullPath)
        {
            byte[] uploadFileData = null;
            using (FileStream fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // The length is taken once, when the read starts.
                    uploadFileData = br.ReadBytes((int)fs.Length);
                }
            }
            return uploadFileData;
        }

        public static void DeleteFiles(string[] fullPaths)
        {
            for (int i = 0; i < fullPaths.Length; i++)
            {
                // Files are deleted in array order, and an exception from one deletion stops the
                // rest.
                DeleteFile(fullPaths[i]);
            }
        }

        public static void DeleteFile(string fullPath)
        {
            FileInfo fi = new FileInfo(fullPath);
            // A missing path is skipped without error.
            if (fi.Exists)
            {
                fi.Delete();
            }
        }
    }
}
