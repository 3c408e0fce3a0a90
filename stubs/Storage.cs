// Small working replacement for XNA's storage (StorageDevice and StorageContainer). The one device is
// this machine, and a container is a real folder of that name under the user's local application data
// folder, created when it is opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string name)
        {
            // Without Create, .NET on Linux answers an empty path while the folder does not exist yet.
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Path = System.IO.Path.Combine(root, name);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public void Dispose()
        {
        }
    }
}
