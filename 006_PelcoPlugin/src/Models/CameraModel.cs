/*
 * Holds one camera's settings together with its ServerModel and converts them to and from a
 * "camera" XML element. ToXmlElement nests the server element and writes the name, index, address,
 * port, channel, UID and the two record times. Parse reads the same names back, so Clone works as
 * an XML round trip. Equality and the id string use only the index and the server's host and port.
 * The mode, trial, video port, replay, PTZ, change and session properties are never written to XML
 * and exist only in memory.
 */
using System;
using System.Xml.Linq;
using System.Diagnostics;

using PelcoPlugin.Helpers;
using PelcoPlugin.Enums;

namespace PelcoPlugin.Models
{
    public class CameraModel 
    {
        public const string XML_ROOT = "camera";
        public const string XML_SERVER = "server";
        public const string XML_NAME = "name";
        public const string XML_IPADDRESS = "ipaddress";
        public const string XML_UNIQUEID = "uniqueid";
        public const string XML_PORT = "port";
        public const string XML_CAMERAUID = "camerauid";
        public const string XML_CAMERCHANNEL = "camerachannel";
        public const string XML_PRE_RECORD_TIME = "prerecordtime";
        public const string XML_POST_RECORD_TIME = "postrecordtime";
        /// <summary>
        /// ToXmlElement always writes this as true; Parse never reads it.
        /// </summary>
        public const string XML_STATEMONITORED = "StateMonitored";

        /// <summary>
        /// Index 0 and empty address, port, UID and channel, with a new ServerModel whose port is
        /// "60001" and whose host is null.
        /// </summary>
        public CameraModel() : this(0,
                                    "Not Yet",
                                    new ServerModel(),
                                    "",
                                    "",
                                    "",
                                    ""
                                    ){ }

        public CameraModel(int index,
                            string name,
                            ServerModel server,
                            string camerauid,
                            string ipaddress,
                            string port,
                            string channelNumber)
        {
            
            Index = index;
            Name = name;
            Server = server;
            CameraUID = camerauid;
            CameraIpAddress = ipaddress;
            CameraPort = port;
            CameraChannel = channelNumber;
            // Each RecordTime gets the element name it is stored under.
            PreRecordTime = new RecordTime(CameraModel.XML_PRE_RECORD_TIME);
            PostRecordTime = new RecordTime(CameraModel.XML_POST_RECORD_TIME);
        }

        public DisplayMode Mode { get; set; }

        public bool IsInTrialMode { get; set; }

        public uint LiveVideoPort { get; set; }

        public uint ReplayVideoPort { get; set; }

        public int Index { get; set; }

        public string Name { get; set; }

        public string CameraIpAddress { get; set; }

        public string CameraChannel { get; set; }

        public string CameraPort { get; set; }

        public string CameraUID { get; set; }

        public bool IsPTZEnabled { get; set; }

        public bool IsChanged { get; set; }

        public ServerModel Server 
        { get; set; }

        public DateTime ReplayBeginTime { get; set; }

        public DateTime ReplayEndTime { get; set; }

        public RecordTime PreRecordTime { get; set; }

        public RecordTime PostRecordTime { get; set; }

        /// <summary>
        /// store NVR's session id to do continue request rtsp information. 
        /// </summary>
        public string SessionID { get; set; }

        public string GetIdString(){
            // Adds the index to the server's "host|port": host "hostA", port "60001" and index 3
            // give "hostA|60001|3".
            return string.Format("{0}|{1}", Server.GetIdString(), Index);
        }

        public XElement ToXmlElement()
        {
            // uniqueid holds Index, not CameraUID, which has its own camerauid element.
            XElement cameraElem = new XElement(CameraModel.XML_ROOT,
                                                Server.ToXmlElement(),
                                                new XElement(XML_NAME, Name),
                                                new XElement(XML_UNIQUEID, Index),                                                
                                                new XElement(XML_IPADDRESS, CameraIpAddress),
                                                new XElement(XML_PORT, CameraPort),
                                                new XElement(XML_CAMERCHANNEL, CameraChannel),
                                                new XElement(XML_CAMERAUID, CameraUID),
                                                new XElement(XML_PRE_RECORD_TIME, PreRecordTime),
                                                new XElement(XML_POST_RECORD_TIME, PostRecordTime),
                                                new XElement(XML_STATEMONITORED, true));
            return cameraElem;
        }

        public XDocument ToXmlDocument()
        {
            XDocument retDoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    ToXmlElement()
            );
            return retDoc;
        }


        /// <summary>
        /// Missing name, address, port, UID or channel elements become empty strings, and a missing
        /// uniqueid becomes 0. A non-numeric uniqueid makes int.Parse throw, and the server element
        /// is required: ServerModel.Parse throws ArgumentNullException when it is absent.
        /// </summary>
        public static CameraModel Parse(XElement camerXml)
        {
            Guard.ArgumentIsNotNull(camerXml, "camerXml");

            // The initializer runs after the default constructor, so these values replace its
            // placeholders, including its ServerModel and RecordTime objects.
            return new CameraModel()
            {
                Index = camerXml.Element(XML_UNIQUEID) != null ? int.Parse(camerXml.Element(XML_UNIQUEID).Value) : 0,
                Name = camerXml.Element(XML_NAME)!= null?camerXml.Element(XML_NAME).Value : string.Empty ,
                CameraIpAddress = camerXml.Element(XML_IPADDRESS) != null ? camerXml.Element(XML_IPADDRESS).Value : string.Empty ,
                CameraPort = camerXml.Element(XML_PORT) != null ? camerXml.Element(XML_PORT).Value : string.Empty,
                CameraUID = camerXml.Element(XML_CAMERAUID) != null ? camerXml.Element(XML_CAMERAUID).Value : string.Empty ,
                CameraChannel = camerXml.Element(XML_CAMERCHANNEL) != null ? camerXml.Element(XML_CAMERCHANNEL).Value : string.Empty,
                PreRecordTime = new RecordTime(camerXml,XML_PRE_RECORD_TIME),
                PostRecordTime = new RecordTime(camerXml,XML_POST_RECORD_TIME),
                Server = ServerModel.Parse(camerXml.Element(XML_SERVER))
            };
        }

        public static CameraModel Parse(XDocument serverConfiguration)
        {
            // A null document gives null; a document without a root passes null on, and the Guard
            // then throws.
            CameraModel camera = null;
            if (serverConfiguration != null)
            {
                camera = CameraModel.Parse(serverConfiguration.Root);
            }

            return camera;
        }

        public static bool TryParse(XDocument xmlDeviceSpec, out CameraModel cameraModel)
        {
            cameraModel = null;
            bool success = true;

            // Catches every exception from parsing, traces and logs it, and returns false. True
            // needs both no exception and a non-null model, so a null document gives false without
            // logging.
            try
            {
                cameraModel = Parse(xmlDeviceSpec);
            }
            catch (Exception ex)
            {
                Trace.Write("An Exception was catch in CaemraModel.TryParse: " + ex.Message);
                PelcoVideo.WriteToLog(ex);
                success = false;
            }

            return success && cameraModel != null;
        }

        public static bool Validate(XElement serverConfiguration, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // Parse(XElement) never returns null, so this is true whenever parsing does not
                // throw; a null element fails in the Guard and gives false with that message.
                return Parse(serverConfiguration) != null;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                PelcoVideo.WriteToLog(ex);
                return false;
            }
        }


        /// <summary>
        /// False unless both documents are non-null; parse errors are not caught here and reach the
        /// caller.
        /// </summary>
        public static bool Equals(XDocument xmlDeviceConfig1, XDocument xmlDeviceConfig2)
        {
            bool isEqual = false;

            if (xmlDeviceConfig1 != null &&
                xmlDeviceConfig2 != null)
            {
                CameraModel camera1 = CameraModel.Parse(xmlDeviceConfig1);
                CameraModel camera2 = CameraModel.Parse(xmlDeviceConfig2);
                isEqual = CameraModel.Equals(camera1, camera2);
            }

            return isEqual;
        }

        /// <summary>
        /// Cameras match when they share Index and their servers share host and port; the name,
        /// address and the rest are ignored. Index 2 on hostA port 60001 matches index 2 on hostA
        /// port 60001 whatever the names.
        /// </summary>
        public static bool Equals(CameraModel camera1, CameraModel camera2)
        {
            //compare UID
            if (camera1.Index != camera2.Index)
            {
                return false;
            }

            //compare server
            return ServerModel.Equals(camera1.Server, camera2.Server);
            
        }


        /// <summary>
        /// Copies only what ToXmlElement writes, plus IsInTrialMode, and the copy gets a new
        /// ServerModel. Mode, the video ports, replay times, IsPTZEnabled, IsChanged and SessionID
        /// come back at their defaults.
        /// </summary>
        public CameraModel Clone()
        {
            var xml = this.ToXmlElement();
            var camera = CameraModel.Parse(xml);
            camera.IsInTrialMode = this.IsInTrialMode;

            return camera;
        }
    }
}
