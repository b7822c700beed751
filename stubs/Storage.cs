// Stand-in for XNA 4.0's Xbox storage device (Microsoft.Xna.Framework.Storage), which MonoGame does
// not have. There is one device; a container is a folder under the user's local data folder, and
// every asynchronous call is complete at once.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    internal class CompletedResult : IAsyncResult
    {
        public CompletedResult(object state, object value)
        {
            AsyncState = state;
            Value = value;
        }

        public object Value;
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        public static IAsyncResult Complete(AsyncCallback callback, object state, object value)
        {
            CompletedResult result = new CompletedResult(state, value);
            if (callback != null)
                callback(result);
            return result;
        }
    }

    public sealed class StorageDevice
    {
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(callback, state, new StorageDevice());
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public bool IsConnected
        {
            // Fixed at true in this stub, unlike XNA, where IsConnected turns false once the
            // storage device is removed.
            get { return true; }
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(callback, state, new StorageContainer(displayName));
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string displayName)
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), "TheNeverEndingGame", displayName);
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public string[] GetFileNames()
        {
            return Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName);
        }

        /// <summary>
        /// An empty body in this stub; in XNA, disposing a container is what commits its writes to
        /// the device. Here each file is written through File.Create or File.Open instead.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
