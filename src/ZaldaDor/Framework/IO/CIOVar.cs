/*
 * Gives path helpers for the user's files. Every relative path is joined under Unity's persistent
 * data folder. Reads return null and writes return false when the file system raises an
 * IOException, so callers check results instead of catching exceptions. Writing either replaces a
 * file or appends to it.
 */
using System.IO;
using UnityEngine;

namespace ZaldaDor.Framework.IO
{
    /// <summary>
    /// The user's files live under the app's persistent folder; relative paths start there.
    /// </summary>
    public static class CIOVar
    {
        public static string GetUserRootPath()
        {
            return Application.persistentDataPath;
        }

        internal static string GetFullPath(string path)
        {
            // Path.Combine returns path unchanged when path is already rooted. Only relative paths
            // land under the user folder.
            return Path.Combine(GetUserRootPath(), path);
        }

        public static bool IsFileExist(string path)
        {
            return File.Exists(GetFullPath(path));
        }

        public static void DeleteFile(string path)
        {
            File.Delete(GetFullPath(path));
        }

        public static void RemoveDirectory(string path)
        {
            string full = GetFullPath(path);
            if (Directory.Exists(full))
            {
                // Deletes the whole tree, files included. A directory that does not exist is
                // skipped without error.
                Directory.Delete(full, true);
            }
        }
    }

    public static class CReadVar
    {
        // Null when the file is missing or cannot be read.
        public static byte[] ReadFile(string path)
        {
            return ReadFileFullPath(CIOVar.GetFullPath(path));
        }

        public static byte[] ReadFileFullPath(string fullPath)
        {
            try
            {
                // Loads the whole file into memory at once.
                return File.ReadAllBytes(fullPath);
            }
            catch (IOException)
            {
                return null;
            }
        }
    }

    public static class CWriteVar
    {
        public static bool WriteFile(string path, string text, bool bOverWrite)
        {
            // Encodes the text as UTF-8, and Encoding.GetBytes adds no byte order mark.
            return WriteFile(path, System.Text.Encoding.UTF8.GetBytes(text), bOverWrite);
        }

        public static bool WriteFile(string path, byte[] buffer, bool bOverWrite)
        {
            return WriteFile(path, buffer, 0, buffer.Length, bOverWrite);
        }

        // Without bOverWrite the bytes are added to the end of the file.
        public static bool WriteFile(string path, byte[] buffer, int start, int size, bool bOverWrite)
        {
            try
            {
                // FileMode.Create makes a new file or empties an existing one. FileMode.Append
                // creates the file if needed and writes from its end. The using block closes the
                // file even when Write throws.
                using (FileStream fs = new FileStream(CIOVar.GetFullPath(path), bOverWrite ? FileMode.Create : FileMode.Append))
                {
                    fs.Write(buffer, start, size);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static bool CreateDirectory(string path)
        {
            return CreateDirectoryFull(CIOVar.GetFullPath(path));
        }

        public static bool CreateDirectoryFull(string fullPath)
        {
            try
            {
                // Creates every missing parent folder, and also succeeds when the folder already
                // exists.
                Directory.CreateDirectory(fullPath);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static bool MoveFile(string src, string dest)
        {
            try
            {
                // The true argument lets the move replace an existing file at dest.
                File.Move(CIOVar.GetFullPath(src), CIOVar.GetFullPath(dest), true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
