/*
 * Receives device additions, updates and deletions, each keyed by the device's UDN string.
 */
namespace PrineRo {
    public interface IDeviceStorageNet {
        void AddDevice(string sUDN, string sAttributes);
        void DeleteDevice(string sUDN);
        void UpdateDevice(string sUDN, string sXmlAttributes);
    }
}
