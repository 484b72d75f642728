// Stand-in for the EasyStorage library, which no registry serves: a small working save device with
// only the members that the game calls. The device is a folder named after the container under the
// user's local application data folder; it is chosen at the component's first Update after
// PromptForDevice.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum SaveDeviceEventResponse
    {
        Handled
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public class SharedSaveDevice : GameComponent
    {
        private string containerName;
        private string folder;
        private bool promptPending;

        public event EventHandler DeviceSelected;
        // There is no prompt to close or cancel and no device to disconnect here: never raised.
#pragma warning disable CS0067
        public event EventHandler DeviceReselectPromptClosed;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore CS0067

        public SharedSaveDevice(string containerName) : base(null)
        {
            this.containerName = containerName;
        }

        public bool HasValidStorageDevice
        {
            get { return folder != null; }
        }

        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending)
            {
                promptPending = false;
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), containerName);
                Directory.CreateDirectory(folder);
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
        }

        public void Save(string fileName, Action<Stream> saveAction)
        {
            using (FileStream stream = File.Create(PathOf(fileName)))
                saveAction(stream);
        }

        public void Load(string fileName, Action<Stream> loadAction)
        {
            using (FileStream stream = File.OpenRead(PathOf(fileName)))
                loadAction(stream);
        }

        public bool FileExists(string fileName)
        {
            return HasValidStorageDevice && File.Exists(PathOf(fileName));
        }

        private string PathOf(string fileName)
        {
            if (!HasValidStorageDevice)
                throw new InvalidOperationException("No storage device has been chosen.");
            return Path.Combine(folder, fileName);
        }
    }
}
