/*
 * Creates an empty, randomly named file in a directory, by default the system temp folder, and
 * deletes it on Dispose or finalization.
 */
using System;
using System.IO;

namespace Dorrero.InsightII.ConfigurationManager
{
    public sealed class TemporaryFile : IDisposable
    {
        public TemporaryFile() : this(Path.GetTempPath()) 
        {
            // Finalization is suppressed here, so a file made this way is removed only by Dispose.
            GC.SuppressFinalize(this);
        }

        public TemporaryFile(string directory)
        {
            Create(Path.Combine(directory, Path.GetRandomFileName()));
        }


        public string FilePath
        {
            get;
            private set;
        }


        void Create(string path)
        {
            FilePath = path;
            ///Creating temporary file
            using (File.Create(FilePath))
            { }
        }


        void Delete()
        {
            if (FilePath == null)
            {
                return;
            }
            File.Delete(FilePath);
            // Clearing the path makes a later Delete, such as the finalizer's after Dispose, do
            // nothing.
            FilePath = null;
        }

        ~TemporaryFile()
        {
            Delete();
        }


        public void Dispose()
        {
            Delete();
        }
    }
}
