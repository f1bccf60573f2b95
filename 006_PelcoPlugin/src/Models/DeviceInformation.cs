/*
 * Keeps one XML document per device name, each built by wrapping an attribute fragment in a root
 * element; AddDevice keeps an existing entry, while UpdateDevice replaces or inserts.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PrineRo;

namespace PelcoPlugin.Models
{
    public class DeviceInformation : IDeviceStorageNet
    {
        public Dictionary<string, XDocument> CameraUidList = new Dictionary<string, XDocument>();

        public void AddDevice(string uniqueDeviceName, string attributes)
        {
            // A duplicate name is skipped silently, so the stored document for it stays unchanged.
            if (!CameraUidList.ContainsKey(uniqueDeviceName))
            {
                CameraUidList.Add(uniqueDeviceName, ToXml(attributes));
            }

        }

        public void DeleteDevice(string uniqueDeviceName)
        {
            CameraUidList.Remove(uniqueDeviceName);
        }

        public void UpdateDevice(string uniqueDeviceName, string xmlAttributes)
        {
           if (CameraUidList.ContainsKey(uniqueDeviceName))
           {
               CameraUidList[uniqueDeviceName] = ToXml(xmlAttributes);
           }
           else
           {
               CameraUidList.Add(uniqueDeviceName,ToXml(xmlAttributes));
           }
        }


        private static XDocument ToXml(string attributes)
        {
            // The wrapper lets a fragment with several sibling elements parse as one element;
            // malformed input throws here, before the dictionary changes.
            var xml = XElement.Parse("<root>" + attributes + "</root>");
            var newXDocument = new XDocument(new XDeclaration("1.0","utf-8","yes"),xml);

            return newXDocument;
        }
    }
}
