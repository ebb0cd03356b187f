/*
 * Maps each file name in one folder to a per-file string, using parallel work, and exposes the
 * values through an indexer. The file list is read once in the constructor and only covers the
 * folder's direct children. GetFiles clears the map and fills it: the base stores an empty string
 * per name, and LocalFileVersions stores each file's version text. The indexer must be used after
 * GetFiles.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Jalnebex.ATS.Patch
{
    public class LocalFiles
    {
        protected DirectoryInfo _localFolder;

        protected FileInfo[] _arrLocalFiles;

        private int _threadCount;

        protected int ThreadCount
        {
            get => _threadCount;
            set
            {
                // Out-of-range values are replaced, not clamped: 1 or less becomes 8, and above 20
                // becomes 16. For example, 0 gives 8, 25 gives 16 and 12 stays 12.
                if (value <= 1)
                {
                    _threadCount = 8;
                }
                else if (value > 20)
                {
                    _threadCount = 16;
                }
                else
                {
                    _threadCount = value;
                }
            }
        }

        protected ConcurrentDictionary<string, string> _dicFiles = new ConcurrentDictionary<string, string>();

        public LocalFiles(DirectoryInfo localFolder, int threadCount)
        {
            _localFolder = localFolder;
            // This is a snapshot, so files added or removed afterwards are not seen by later
            // GetFiles calls.
            _arrLocalFiles = _localFolder.GetFiles();
            ThreadCount = threadCount;
        }

        public virtual void GetFiles()
        {
            _dicFiles.Clear();
            Parallel.ForEach(_arrLocalFiles, new ParallelOptions()
            {
                MaxDegreeOfParallelism = ThreadCount
            }, (FileInfo localFile) =>
            {
                // Names are unique within one folder, so TryAdd does not drop entries here.
                _dicFiles.TryAdd(localFile.Name, "");
            });
        }

        public FileInfo[] LocalFileInfos => _arrLocalFiles;

        /// <summary>
        /// This throws KeyNotFoundException for a name that is absent or when GetFiles has not run.
        /// </summary>
        public string this[string fileName] => _dicFiles[fileName];
    }

    public class LocalFileVersions : LocalFiles
    {
        public LocalFileVersions(DirectoryInfo localFolder, int threadCount) : base(localFolder, threadCount)
        {
        }

        public override void GetFiles()
        {
            _dicFiles.Clear();
            // Unlike the base, this sets no MaxDegreeOfParallelism, so ThreadCount does not apply.
            Parallel.ForEach(_arrLocalFiles, (FileInfo localFile) =>
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(localFile.FullName).FileVersion;
                _dicFiles.TryAdd(localFile.Name, fileVersion);
            });
        }
    }
}
