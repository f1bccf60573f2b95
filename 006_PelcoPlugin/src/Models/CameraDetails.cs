/*
 * A mutable struct for one camera's name, index and address fields; assigning it copies every
 * field.
 */
namespace PelcoPlugin.Models {
    public struct CameraDetails {
        public string CameraName;
        public int Index;
        public string CameraUid;
        public string CameraIpAddress;
        public string CameraPort;
        public string CameraChannel;
    }
}
