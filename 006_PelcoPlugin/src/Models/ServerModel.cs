/*
 * Holds the connection settings for one server, plus an optional recorder host and port, and
 * converts them to and from a "server" XML element. Parse is strict about host, port, user name
 * and password but lenient about the recorder fields. TryParse and Validate wrap Parse so that its
 * errors become false with a message. Equals and GetIdString identify a server by host and port.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using PelcoPlugin.Helpers;

namespace PelcoPlugin.Models
{
    [Serializable]
    public class ServerModel
    {
        public const string XML_ROOT = "server";
        public const string XML_HOST = "host";
        public const string XML_PORT = "port";
        public const string XML_USER = "username";
        public const string XML_PASSWORD = "password";
        public const string XML_URL = "url";
        /// <summary>
        /// Used by the constructor, so a new server starts with Port "60001".
        /// </summary>
        private const ushort DEFAULT_PORT = 60001;

        // NetworkVideoRecorder Info
        private const string XML_NVR_HOST = "nvrhost";
        private const string XML_NVR_PORT = "nvrport";
        
        /// <summary>
        /// IsNew is false here, and HostOrIP, UserName and Password stay null.
        /// </summary>
        public ServerModel():this(false){}

        public ServerModel(bool isNew)
        {
            ushort nvr_port = DEFAULT_PORT;
            Port = (nvr_port).ToString();

            IsNew = isNew;

            // NetworkVideoRecorder info
            NetworkVideoRecorderIp = string.Empty;
            NetworkVideoRecorderPort = string.Empty; 
        }

        public string HostOrIP { get; set; }

        public string Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// This name, NetworkVideoRecorderId, TestResult, IsChanged and IsNew are not part of the
        /// XML and come back empty or false after Parse.
        /// </summary>
        public string NetworkVideoRecorderName { get; set; }

        public string NetworkVideoRecorderPort { get; set; }

        public string NetworkVideoRecorderId { get; set; }

        public string NetworkVideoRecorderIp { get; set; }

        public string TestResult { get; set; }

        public bool IsChanged { get; set; }

        public bool IsNew { get; set; }

        public XDocument ToXmlDocument()
        {
            XDocument retDoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                ToXmlElement()
                );

            return retDoc;
        }

        public XElement ToXmlElement()
        {
            // HostOrIP must be set first, because XAttribute throws ArgumentNullException for a
            // null value. StateMonitored is always written as true and Parse does not read it.
            XElement root = new XElement(XML_ROOT,
                                         new XElement(XML_HOST, new XAttribute(XML_URL, HostOrIP)),
                                         new XElement(XML_PORT, Port),
                                         new XElement(XML_NVR_HOST, new XAttribute(XML_URL, NetworkVideoRecorderIp)),
                                         new XElement(XML_NVR_PORT, NetworkVideoRecorderPort),
                                         new XElement(XML_USER, UserName),
                                         new XElement(XML_PASSWORD, Password),
                                         new XElement("StateMonitored", true)
                                         );
            return root;
        }

        /// <summary>
        /// create the ServerModel from a XElement
        /// </summary> 
        public static ServerModel Parse(XElement serverConfiguration)
        {
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");

            XElement xml_elem_host = serverConfiguration.Element(XML_HOST);
            XElement xml_elem_port = serverConfiguration.Element(XML_PORT);
            XElement xml_elem_NVRhost = serverConfiguration.Element(XML_NVR_HOST);
            XElement xml_elem_NVRport = serverConfiguration.Element(XML_NVR_PORT);
            XElement xml_elem_user = serverConfiguration.Element(XML_USER);
            XElement xml_elem_psw = serverConfiguration.Element(XML_PASSWORD);

            // The host element with its url attribute, port, username and password are required,
            // and a missing one ends in a NullReferenceException. A missing recorder element reads
            // as an empty string.
            XAttribute attr_host = xml_elem_host.Attribute(XML_URL);
            XAttribute attr_NVRhost = (xml_elem_NVRhost != null) ? xml_elem_NVRhost.Attribute(XML_URL) : null;
            
            // Port must parse as a ushort from 0 to 65535: "70000" throws OverflowException and
            // "abc" throws FormatException. The round trip also normalises the text, so " 060001"
            // is stored as "60001", which matters because Equals compares Port as a string.
            ushort port = ushort.Parse(xml_elem_port.Value);
            return new ServerModel() { HostOrIP = attr_host.Value, 
                Port = port.ToString(),
                NetworkVideoRecorderIp = (attr_NVRhost != null) ? attr_NVRhost.Value : string.Empty,
                NetworkVideoRecorderPort = (xml_elem_NVRport != null) ? xml_elem_NVRport.Value : string.Empty,
                UserName = xml_elem_user.Value, 
                Password = xml_elem_psw.Value };
        }

        public static bool TryParse(XElement serverConfiguration, out ServerModel model, out string errorMessage)
        {
            // A null input still throws here, outside the try; only errors raised inside Parse
            // become false.
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");
            errorMessage = string.Empty;
            model = null;

            bool success = true;
            try
            {
                model = Parse(serverConfiguration);
            }
            catch (Exception ex)
            {
                success = false;
                System.Diagnostics.Trace.Write("PelcoPlugin.Models.ServerModel method TryParseFromXml catchs an exeption: " + ex.Message);
                // The caller gets this fixed text; the exception's own message goes only to trace
                // and the log.
                errorMessage = "Unexpected situation was happened during parsing a server config.";
                PelcoVideo.WriteToLog(ex);
            }
            return success;
        }


        public static bool Equals(ServerModel server1, ServerModel server2)
        {
            // Both must be non-null. Host and port are compared as ordinal, case-sensitive
            // strings, so "HostA" and "hosta" differ; user, password and recorder fields are
            // ignored.
            Guard.ArgumentIsNotNull(server1, "server1");
            Guard.ArgumentIsNotNull(server2, "server2");

            return server1.HostOrIP == server2.HostOrIP && 
                server1.Port == server2.Port;
        }

        public string GetIdString()
        {
            // Gives "hostA|60001" for host "hostA" on port 60001; CameraModel.GetIdString adds the
            // camera index after it.
            return string.Format("{0}|{1}", HostOrIP, Port);
        }

        public static bool Validate(XElement serverConfiguration, out string errorMessage)
        {
            Guard.ArgumentIsNotNull(serverConfiguration, "serverConfiguration");
            ServerModel model = null;
            // True exactly when Parse succeeds; the parsed model is thrown away.
            return TryParse(serverConfiguration, out model, out errorMessage);
        }



    }
}
