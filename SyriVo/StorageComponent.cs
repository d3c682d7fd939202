using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace SyriVo
{
    /// <summary>
    /// Holds the storage device the player chose, and opens the save containers on it.
    /// </summary>
    public class StorageComponent : IDisposable
    {
        StorageDevice m_device;

        /// <summary>
        /// Raised when the selector closes; true means no device was chosen.
        /// </summary>
        public event Action<bool> DeviceSelected;

        /// <summary>
        /// The local disk is the only device, so it is chosen at once. False would mean the
        /// selector could not be shown.
        /// </summary>
        public bool ShowStorageDeviceSelector(PlayerIndex? player = null)
        {
            m_device = new StorageDevice();
            if (DeviceSelected != null)
            {
                DeviceSelected(false);
            }
            return true;
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return m_device.OpenContainer(titleName);
        }

        public static string GetStoragePath(StorageContainer container, string fileName)
        {
            return Path.Combine(container.Path, fileName);
        }

        public void Dispose()
        {
            m_device = null;
        }
    }
}
