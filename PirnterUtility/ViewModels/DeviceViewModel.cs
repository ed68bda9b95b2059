using System.Collections.Generic;
using System.Collections.ObjectModel;
using PirnterUtility.Models;

namespace PirnterUtility.ViewModels
{
    class DeviceViewModel : ViewModelBase
    {
        /// <summary>
        /// Every device added, of all types. Device shows the ones of the chosen type.
        /// </summary>
        private List<Device> allDevice = new List<Device>();

        /// <summary>
        /// The items of DeviceSelect. It is changed in place, so the list shown follows it.
        /// </summary>
        public ObservableCollection<Device> Device { get; } = new ObservableCollection<Device>();

        /// <summary>
        /// A device already there (same type and text, e.g. the same USB port read again from the
        /// registry) is replaced by the new one, so listing a type again gives no doubles.
        /// </summary>
        public void addDevice(Device device)
        {
            removeSame(device);
            allDevice.Add(device);
            Device.Add(device);
        }

        public void removePort(List<Device> devices)
        {
            foreach (var device in devices)
            {
                removeSame(device);
            }
        }

        /// <summary>
        /// Keeps only the devices of this type ("usb", "rs232", "wifi" or "ethernet") in Device.
        /// </summary>
        public void getDeviceObserve(string type)
        {
            Device.Clear();
            foreach (var device in allDevice)
            {
                if (device.DeviceType == type)
                {
                    Device.Add(device);
                }
            }
        }

        private void removeSame(Device device)
        {
            allDevice.RemoveAll(d => d.DeviceType == device.DeviceType && d.DisplayName == device.DisplayName);
            for (int i = Device.Count - 1; i >= 0; i--)
            {
                if (Device[i].DeviceType == device.DeviceType && Device[i].DisplayName == device.DisplayName)
                {
                    Device.RemoveAt(i);
                }
            }
        }
    }
}
