using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace Dorrero.InsightII.Utilities.MemoryMappedIO
{
    /// <summary>
    /// An array of value types kept in a memory mapped temporary file instead of in memory. The
    /// file grows a page (a fixed number of elements) at a time and is deleted on Dispose.
    /// Elements never written read as default(T).
    /// </summary>
    /// <typeparam name="T">A value type holding no references.</typeparam>
    public class GenericMemoryMappedArray<T> : IDisposable where T : struct
    {
        #region Private Members

        private readonly int _pageSize;
        private readonly int _elementSize = Marshal.SizeOf(typeof(T));
        private readonly FileStream _fileStream;
        private MemoryMappedFile _mappedFile;
        private MemoryMappedViewAccessor _accessor;
        private long _capacity;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the array with one page, its file in <paramref name="directory"/>.
        /// </summary>
        /// <param name="pageSize">Number of elements the file grows by.</param>
        /// <param name="directory">Folder of the backing file.</param>
        public GenericMemoryMappedArray(int pageSize, string directory)
        {
            _pageSize = pageSize;
            _fileStream = new FileStream(Path.Combine(directory, Guid.NewGuid().ToString("N") + ".mmf"),
                FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            Resize(pageSize);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether writing past the end grows the array instead of throwing.
        /// </summary>
        public bool AutoGrow { get; set; }

        /// <summary>
        /// Gets or sets the element at <paramref name="index"/>.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (index < 0 || (index >= _capacity && !AutoGrow))
                {
                    throw new IndexOutOfRangeException();
                }
                T item = default(T);
                if (index < _capacity)
                {
                    _accessor.Read((long)index * _elementSize, out item);
                }
                return item;
            }
            set
            {
                if (index < 0 || (index >= _capacity && !AutoGrow))
                {
                    throw new IndexOutOfRangeException();
                }
                if (index >= _capacity)
                {
                    Resize(((long)index / _pageSize + 1) * _pageSize);
                }
                _accessor.Write((long)index * _elementSize, ref value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unmaps and deletes the backing file.
        /// </summary>
        public void Dispose()
        {
            CloseMapping();
            _fileStream.Dispose();
        }

        private void Resize(long capacity)
        {
            CloseMapping();
            _fileStream.SetLength(capacity * _elementSize);
            _mappedFile = MemoryMappedFile.CreateFromFile(_fileStream, null, 0, MemoryMappedFileAccess.ReadWrite,
                null, HandleInheritability.None, true);
            _accessor = _mappedFile.CreateViewAccessor();
            _capacity = capacity;
        }

        private void CloseMapping()
        {
            if (_accessor != null)
            {
                _accessor.Dispose();
                _mappedFile.Dispose();
                _accessor = null;
            }
        }

        #endregion
    }
}
