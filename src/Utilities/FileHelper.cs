/*
 * Wraps System.IO for the game's storage. Every local path goes through GetFullPath, so reads,
 * writes, listings and deletes all resolve under the same root. Writers create missing parent
 * folders first, listings return empty results for missing folders, and the "most recent" helpers
 * sort entries by LastWriteTimeUtc.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    /// <summary>
    /// Local paths are resolved under persistentDataPath/RootStorageDirectory; a full path passes
    /// through unchanged, so callers may hand back paths this helper returned.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        private readonly IConfiguration _configuration;

        public FileHelper(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public string GetFullPath(string localPath)
        {
            // A null RootStorageDirectory becomes empty, which Path.Combine skips.
            // Path.GetFullPath then normalises ".." segments and separators.
            return Path.GetFullPath(Path.Combine(Application.persistentDataPath, _configuration.RootStorageDirectory ?? string.Empty, localPath));
        }

        public void EnsureDirectoryExists(string localPath)
        {
            // CreateDirectory creates every missing level and does nothing when the folder already
            // exists.
            Directory.CreateDirectory(GetFullPath(localPath));
        }

        public bool FileOrDirectoryExists(string path)
        {
            var fullPath = GetFullPath(path);
            return File.Exists(fullPath) || Directory.Exists(fullPath);
        }

        public IEnumerable<string> ReadAllTextFiles(string localPath)
        {
            // Paths from GetFileNamesInFolder are already full, so File.ReadAllText can take them
            // directly. ToList reads every file at once, and a missing folder gives an empty list.
            return GetFileNamesInFolder(localPath).Select(File.ReadAllText).ToList();
        }

        /// <summary>
        /// Full paths of the sub folders; none when the folder does not exist.
        /// </summary>
        public IEnumerable<string> GetFoldersInFolder(string localPath)
        {
            var fullPath = GetFullPath(localPath);
            return Directory.Exists(fullPath) ? Directory.GetDirectories(fullPath) : new string[0];
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath)
        {
            return GetFileNamesInFolder(localPath, null);
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath, string extension)
        {
            var fullPath = GetFullPath(localPath);
            if (!Directory.Exists(fullPath))
            {
                return new string[0];
            }
            // Both "json" and ".json" become "*.json", and a null extension matches every file.
            // The returned names are full paths.
            return Directory.GetFiles(fullPath, extension == null ? "*" : "*." + extension.TrimStart('.'));
        }

        public string ReadTextFile(string localPath)
        {
            return File.ReadAllText(GetFullPath(localPath));
        }

        public void SaveTextFile(string text, string localPath)
        {
            // EnsureParent creates the folder first, so saving into a new subfolder works.
            File.WriteAllText(EnsureParent(localPath), text);
        }

        public byte[] ReadBinary(string localPath)
        {
            return File.ReadAllBytes(GetFullPath(localPath));
        }

        public void SaveBinary(byte[] data, string localPath)
        {
            File.WriteAllBytes(EnsureParent(localPath), data);
        }

        public FileStream Open(string localPath)
        {
            // Opens read-only; the caller owns the returned stream and must dispose it.
            return File.Open(GetFullPath(localPath), FileMode.Open, FileAccess.Read);
        }

        public void DeleteFile(string localPath)
        {
            // File.Delete does nothing when the file is absent.
            File.Delete(GetFullPath(localPath));
        }

        public void DeleteFilesAndDirectory(string localPath)
        {
            var fullPath = GetFullPath(localPath);
            if (Directory.Exists(fullPath))
            {
                // Deletes recursively, removing every file and subfolder.
                Directory.Delete(fullPath, true);
            }
        }

        /// <summary>
        /// File name (without folder) of the newest file or folder in the folder; null when empty.
        /// </summary>
        public string NameOfMostRecentlyModified(string localPath)
        {
            var fullPath = GetFullPath(localPath);
            if (!Directory.Exists(fullPath))
            {
                return null;
            }
            // Both files and folders are candidates; only the winner's bare name is returned.
            var newest = new DirectoryInfo(fullPath).GetFileSystemInfos().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? null : newest.Name;
        }

        public string ReadAllTextMostRecentlyModified(string localPath)
        {
            var name = NameOfMostRecentlyModified(localPath);
            // Combines the local path with the bare name, so ReadTextFile resolves it under the
            // root again.
            return name == null ? null : ReadTextFile(Path.Combine(localPath, name));
        }

        /// <summary>
        /// Name of the most recently written folder under the root folder named after the type,
        /// e.g. "Lineage-2" for "characterrepository"; null when there is none.
        /// </summary>
        public string GetMostRecentlyModifiedFolderByRoot(string type)
        {
            // GetFoldersInFolder gives full paths and an empty set for a missing root, so in that
            // case this returns null rather than throwing.
            var newest = GetFoldersInFolder(type).Select(x => new DirectoryInfo(x)).OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? null : newest.Name;
        }

        public FileInfo GetMostRecentlyModifiedFileInPath(string path)
        {
            // Has no existence check, so for a missing folder the exception from
            // DirectoryInfo.GetFiles reaches the caller. An empty folder gives null, and only
            // files are considered, not folders.
            return new DirectoryInfo(GetFullPath(path)).GetFiles().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
        }

        public void SetLastWriteTimeOnDirectory(string localPath, DateTime dateTime)
        {
            // Directory.SetLastWriteTime needs an existing folder, so the folder is created first.
            // The time is interpreted as local time.
            EnsureDirectoryExists(localPath);
            Directory.SetLastWriteTime(GetFullPath(localPath), dateTime);
        }

        private string EnsureParent(string localPath)
        {
            var fullPath = GetFullPath(localPath);
            // Returns the full path, so the caller writes into exactly the folder just created.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            return fullPath;
        }
    }
}
