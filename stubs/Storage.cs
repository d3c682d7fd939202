// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame lacks: a small working
// replacement with one device, the local disk, where a container is a folder under the user's
// local data folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        /// <summary>
        /// A folder holds nothing open, so closing the container releases nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
