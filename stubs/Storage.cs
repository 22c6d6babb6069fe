// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage: a storage device is the local disk and
// a container is a real folder under the user's local application-data folder.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), titleName);
            System.IO.Directory.CreateDirectory(root);
            return new StorageContainer(root);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        public StorageContainer(string path)
        {
            Path = path;
        }

        public void Dispose()
        {
        }
    }
}
