// Stand-in for the JPush push SDK binding: registration only, no push messages arrive.
using UnityEngine;

namespace JPush
{
    public static class JPushBinding
    {
        public static void SetDebug(bool enable)
        {
        }

        public static void Init(string gameObject)
        {
        }

        /// <summary>
        /// The registration id is derived from the device id, so it stays the same for a device.
        /// </summary>
        public static string GetRegistrationId()
        {
            return "jpush-" + SystemInfo.deviceUniqueIdentifier;
        }
    }
}
