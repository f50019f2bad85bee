/*
 * Contract for file system access through local paths. It covers existence checks, text and binary
 * reads and writes, listing, deletion, full-path lookup, and finding the most recently modified
 * file or folder.
 */
using System.Collections.Generic;
using System.IO;

namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    public interface IFileHelper
    {
        void EnsureDirectoryExists(string localPath);

        bool FileOrDirectoryExists(string path);

        IEnumerable<string> ReadAllTextFiles(string localPath);

        IEnumerable<string> GetFoldersInFolder(string localPath);

        IEnumerable<string> GetFileNamesInFolder(string localPath);

        /// <summary>
        /// Overload that narrows the file names to the given extension.
        /// </summary>
        IEnumerable<string> GetFileNamesInFolder(string localPath, string extension);

        string ReadTextFile(string localPath);

        void SaveTextFile(string text, string localPath);

        byte[] ReadBinary(string localPath);

        void SaveBinary(byte[] data, string localPath);

        /// <summary>
        /// Returns an open FileStream, which the caller has to dispose.
        /// </summary>
        FileStream Open(string localPath);

        void DeleteFile(string localPath);

        void DeleteFilesAndDirectory(string localPath);

        string NameOfMostRecentlyModified(string localPath);

        string ReadAllTextMostRecentlyModified(string localPath);

        string GetFullPath(string localPath);

        string GetMostRecentlyModifiedFolderByRoot(string type);

        FileInfo GetMostRecentlyModifiedFileInPath(string path);

        /// <summary>
        /// Sets the last write time on a directory, which in turn affects the
        /// most-recently-modified lookups above.
        /// </summary>
        void SetLastWriteTimeOnDirectory(string localPath, System.DateTime dateTime);
    }
}
