// Stand-in for the EasyStorage save-device library, which no registry serves. The "device" is a
// folder on disk (RootFolder); each container is a folder in it and each file a file. There is
// no selector to show: a device asked for with PromptForDevice is chosen on the component's next
// Update. Deleting the folder while it is in use counts as removing the device.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The languages of the device selector's messages; this stand-in shows none.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public interface ISaveDevice
    {
        void Save(string containerName, string fileName, Action<Stream> saveAction);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
        bool FileExists(string containerName, string fileName);
    }

    public class SharedSaveDevice : ISaveDevice, IGameComponent, IUpdateable
    {
        /// <summary>
        /// The folder that serves as the save device; tests and tries point it elsewhere.
        /// </summary>
        public static string RootFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
            Environment.SpecialFolderOption.Create), "Pong");

        private bool prompted;

        public bool HasValidStorageDevice { get; private set; }

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public bool Enabled { get { return true; } }
        public int UpdateOrder { get { return 0; } }
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            prompted = true;
        }

        public void Update(GameTime gameTime)
        {
            if (prompted)
            {
                prompted = false;
                Directory.CreateDirectory(RootFolder);
                HasValidStorageDevice = true;
                DeviceSelected?.Invoke(this, EventArgs.Empty);
            }
            else if (HasValidStorageDevice && !Directory.Exists(RootFolder))
            {
                HasValidStorageDevice = false;
                SaveDeviceEventArgs args = new SaveDeviceEventArgs();
                DeviceDisconnected?.Invoke(this, args);
                if (args.Response == SaveDeviceEventResponse.Force)
                {
                    PromptForDevice();
                }
            }
        }

        public void Save(string containerName, string fileName, Action<Stream> saveAction)
        {
            Directory.CreateDirectory(Path.Combine(RootFolder, containerName));
            using (Stream stream = File.Create(Path.Combine(RootFolder, containerName, fileName)))
            {
                saveAction(stream);
            }
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (Stream stream = File.OpenRead(Path.Combine(RootFolder, containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(Path.Combine(RootFolder, containerName, fileName));
        }
    }
}
