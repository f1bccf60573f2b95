/*
 * Drives a video SDK viewer and a system manager client to show live or recorded camera video in a
 * window handle, record a timed clip, check credentials and list cameras as XML nodes. Live play,
 * replay and clip creation share one sequence: build a local RTP address with FindIpAddress, query
 * the stream, start it to get a session id, play forward, then size the display and add a
 * timestamp overlay. Replay and clip creation first fill any missing recorder IP and port on the
 * camera's ServerModel through GetNetworkVideoRecorder, which writes them onto that server object
 * so later calls can skip the lookup. Device data comes from logging in to the system manager,
 * fetching per-device XML documents and reading them with QueryAttributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineRo;
using System.Windows.Forms;
using static PelcoPlugin.PelcoVideo;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Xml.Linq;
using System.Threading;
using PelcoPlugin.Models;
using PelcoPlugin.Enums;

namespace PelcoPlugin
{
    public class PrineRoWrapper : IPrineRoWrapper
    {
        /// <summary>
        /// Folder under the common application data directory that CreateVideoClip hands to
        /// SetPluginDir on the viewer it creates; the viewers passed into the play methods do not
        /// get it here.
        /// </summary>
        private string PLUGIN_PATH = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TelmeVan\ClientCache\Plugin\Binaries\Pelco\Plugin\");

        /// <summary>
        /// Plays recorded video for the requested range through the recorder, not the camera, and
        /// returns the session id that identifies the stream. It also writes the range the query
        /// actually found back onto the camera, and the native frame size into width and height.
        /// </summary>
        public String ReplayVideo(PrineRoViewerNet pViewer, IntPtr videoPictureBoxHandle, CameraModel camera, DateTime beginTime, DateTime endTime, ref int width, ref int height)
        {
            string sessionId = string.Empty;
            StreamInfoNet startStreamInfo = new StreamInfoNet();
            // The custom pattern gives a 24-hour ISO-like stamp, so 2:05:09 PM on the 3rd of March
            // 2021 becomes "2021-03-03T14:05:09".
            string startDateTime = beginTime.ToString("yyyy-MM-ddTHH:mm:ss");
            string endDateTime = endTime.ToString("yyyy-MM-ddTHH:mm:ss");
            Log.Info("PrineRoWrapper.ReplayVideo - from {0} to {1} ", startDateTime, endDateTime);

            string remoteRtp = string.Format("rtp://{0}:{1}", FindIpAddress(camera.Server.HostOrIP, UInt16.Parse(camera.Server.Port)), camera.ReplayVideoPort.ToString());
            Log.Info("PrineRoWrapper.ReplayVideo - RTP: " + remoteRtp);

            // StartStream needs NVR IP and port when starting a stream to replay videos
            if (string.IsNullOrEmpty(camera.Server.NetworkVideoRecorderIp)
                     || string.IsNullOrEmpty(camera.Server.NetworkVideoRecorderPort))
            {
                // Get the Network Video Recorder IP and port
                GetNetworkVideoRecorder(camera.Server);
            }
            Log.Info("PrineRoWrapper.ReplayVideo - Network video recorder: {0}:{1}", camera.Server.NetworkVideoRecorderIp, camera.ReplayVideoPort.ToString());

            // The query fills startStreamInfo with the available start and end times and the video
            // size used further down; its return value is not checked here.
            pViewer.VideoQuery(startDateTime, endDateTime, camera.Server.NetworkVideoRecorderIp, camera.Server.NetworkVideoRecorderPort, "1", camera.CameraChannel, string.Empty, false, ref startStreamInfo);
            Log.Info("PrineRoWrapper.ReplayVideo - video picture box handle: {0}", videoPictureBoxHandle);
            pViewer.SetWindowHandle(videoPictureBoxHandle);

            // The returned session id is the handle used by PlayForward, DisplayTimestampOverlay
            // and by the caller to control the stream later.
            sessionId = pViewer.StartStream(startDateTime, endDateTime, camera.Server.NetworkVideoRecorderIp, camera.Server.NetworkVideoRecorderPort, camera.CameraChannel, remoteRtp, camera.CameraUID, "1", null, false, false, null);
            Log.Info("PrineRoWrapper.ReplayVideo - SessionID: {0}", sessionId);

            // A speed of 1.0 plays forward at normal rate; the integer result is only logged.
            int result = pViewer.PlayForward(sessionId, 1.0f);
            Log.Info("PrineRoWrapper.ReplayVideo - play forward: {0}", result.ToString());

            Log.Info("PrineRoWrapper.ReplayVideo - from {0} to {1} ", startStreamInfo.m_strStartTime, startStreamInfo.m_strEndTime);

            // ParseExact with the same pattern used to format the request throws FormatException
            // if the query returned times in any other shape or left them empty.
            IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
            camera.ReplayBeginTime = DateTime.ParseExact(startStreamInfo.m_strStartTime, "yyyy-MM-ddTHH:mm:ss", culture);
            camera.ReplayEndTime = DateTime.ParseExact(startStreamInfo.m_strEndTime, "yyyy-MM-ddTHH:mm:ss", culture);

            // The display rectangle covers the whole native frame, and the same size is returned
            // through the ref parameters so the caller can size its picture box.
            pViewer.SetDisplayRect(0, 0, startStreamInfo.m_nVideoWidth, startStreamInfo.m_nVideoHeight);
            width = startStreamInfo.m_nVideoWidth;
            height = startStreamInfo.m_nVideoHeight;

            // Yellow 12-point Arial on black in the bottom-left corner, with month/day/year dates
            // and 24-hour times; PlayLiveVideo sets the identical overlay.
            ViewerOverlayInfoNet lOverlayInfo = new ViewerOverlayInfoNet();
            lOverlayInfo.m_location = ViewerOverlayLocationNet.VIEWER_OVERLAY_LOCATION_BOTTOM_LEFT;
            lOverlayInfo.m_dateFormat = ViewerDateFormatNet.VIEWER_DATE_FORMAT_MM_DD_YYYY;
            lOverlayInfo.m_timeFormat = ViewerTimeFormatNet.VIEWER_TIME_FORMAT_24_HOUR;
            lOverlayInfo.m_fontNameStr = "Arial";
            lOverlayInfo.m_fontColor = System.Drawing.Color.Yellow;
            lOverlayInfo.m_nFontSize = 12;
            lOverlayInfo.m_fontBgColor = System.Drawing.Color.Black;
            bool bRet = pViewer.DisplayTimestampOverlay(sessionId, true, lOverlayInfo);
            Log.Info("PrineRoWrapper.ReplayVideo - display timestamp overlay: {0}", bRet.ToString());

            return sessionId;
        }

        /// <summary>
        /// Unlike replay, live play queries the camera's own IP, port and channel with "NOW" to
        /// "INFINITE", needs no recorder lookup, sends to the live video port and sets the window
        /// handle before the query.
        /// </summary>
        public String PlayLiveVideo(PrineRoViewerNet pViewer, IntPtr videoPictureBoxHandle, CameraModel camera, ref int videoWidth, ref int videoHeight)
        {
            Log.Info("Start PrineRoWrapper.PlayLiveVideo(...). videoPictureBoxHandle = " + videoPictureBoxHandle.ToString());
            string sessionId = string.Empty;

            string remoteRtp = string.Format("rtp://{0}:{1}", FindIpAddress(camera.Server.HostOrIP, UInt16.Parse(camera.Server.Port)), camera.LiveVideoPort.ToString());
            Log.Info("PrineRoWrapper.PlayLiveVideo - RTP: " + remoteRtp);

            StreamInfoNet outStreamInfo = new StreamInfoNet();
            pViewer.SetWindowHandle(videoPictureBoxHandle);

            // The query result is only reported in the closing log line; the stream is started
            // whether or not it succeeded.
            bool cameraQuery = pViewer.VideoQuery("NOW", "INFINITE", camera.CameraIpAddress, camera.CameraPort, "1", camera.CameraChannel, string.Empty, false, ref outStreamInfo);

            // Empty strings are passed where ReplayVideo passes the camera UID and "1".
            sessionId = pViewer.StartStream("NOW", "INFINITE", camera.CameraIpAddress, camera.CameraPort, camera.CameraChannel, remoteRtp, "", "", null, false, false, null);
            Log.Info("PrineRoWrapper.PlayLiveVideo - SessionID: {0}", sessionId);

            int result = pViewer.PlayForward(sessionId, 1.0f);
            Log.Info("PrineRoWrapper.PlayLiveVideo - play forward: {0}", result.ToString());

            pViewer.SetDisplayRect(0, 0, outStreamInfo.m_nVideoWidth, outStreamInfo.m_nVideoHeight);
            videoWidth = outStreamInfo.m_nVideoWidth;
            videoHeight = outStreamInfo.m_nVideoHeight;

            ViewerOverlayInfoNet lOverlayInfo = new ViewerOverlayInfoNet();
            lOverlayInfo.m_location = ViewerOverlayLocationNet.VIEWER_OVERLAY_LOCATION_BOTTOM_LEFT;
            lOverlayInfo.m_dateFormat = ViewerDateFormatNet.VIEWER_DATE_FORMAT_MM_DD_YYYY;
            lOverlayInfo.m_timeFormat = ViewerTimeFormatNet.VIEWER_TIME_FORMAT_24_HOUR;
            lOverlayInfo.m_fontNameStr = "Arial";
            lOverlayInfo.m_fontColor = System.Drawing.Color.Yellow;
            lOverlayInfo.m_nFontSize = 12;
            lOverlayInfo.m_fontBgColor = System.Drawing.Color.Black;
            pViewer.DisplayTimestampOverlay(sessionId, true, lOverlayInfo);

            Log.Info("Finish PrineRoWrapper.PlayLiveVideo(...). cameraquery = {0};sessionID = {1}", cameraQuery, sessionId);
            return sessionId;
        }

        /// <summary>
        /// Records a clip of PostRecordTime seconds on the recorder by starting a live session,
        /// switching manual recording on, blocking the calling thread for that time and switching
        /// it off. The viewer is created and owned here, and the finally block stops the stream and
        /// disposes it even when a step throws.
        /// </summary>
        public void CreateVideoClip(CameraModel camera)
        {
            Log.Info("Start PrineRoWrapper.CreateVideoClip(...).");

            PrineRoViewerNet pv = new PrineRoViewerNet();
            pv.SetPluginDir(PLUGIN_PATH);

            string sessionId = string.Empty;
            try
            {
                string remoteRtp = string.Format("rtp://{0}:{1}", FindIpAddress(camera.Server.HostOrIP, UInt16.Parse(camera.Server.Port)), camera.LiveVideoPort.ToString());
                Log.Info("PrineRoWrapper.CreateVideoClip - RTP: " + remoteRtp);
                Log.Info("Network Video Recorder: IP:{0}, Port{1}", camera.Server.NetworkVideoRecorderIp, camera.Server.NetworkVideoRecorderPort);
                // StartManualRecording below sends the recorder IP and port, so they are looked up
                // when absent.
                if (string.IsNullOrEmpty(camera.Server.NetworkVideoRecorderIp) || string.IsNullOrEmpty(camera.Server.NetworkVideoRecorderPort))
                {
                    GetNetworkVideoRecorder(camera.Server);
                }

                StreamInfoNet outStreamInfo = new StreamInfoNet();

                pv.VideoQuery("NOW", "INFINITE", camera.CameraIpAddress, camera.CameraPort, "1", camera.CameraChannel, camera.CameraUID, false, ref outStreamInfo);

                sessionId = pv.StartStream("NOW", 
                    "INFINITE",
                    camera.CameraIpAddress,
                    camera.CameraPort,
                    camera.CameraChannel,
                    remoteRtp,
                    camera.CameraUID,
                    "1",
                    null,
                    false,
                    false,
                    null);
                Log.Info("PrineRoWrapper.CreateVideoClip SessionID={0}", sessionId);

                Log.Info("PrineRoWrapper.CreateVideoClip RecorderIP={0}, RecorderPort={1}, RecorderID={2}, CameraID={3}, CameraIndex={4}", 
                    camera.Server.NetworkVideoRecorderIp, 
                    camera.Server.NetworkVideoRecorderPort, 
                    camera.Server.NetworkVideoRecorderId, 
                    camera.CameraUID, 
                    camera.Index);

                // Recording is started against the recorder for this camera's channel, tied to the
                // live session just opened.
                bool StartRecording = pv.StartManualRecording(sessionId, 
                    "1", 
                    camera.Server.NetworkVideoRecorderIp, 
                    camera.Server.NetworkVideoRecorderPort, 
                    camera.CameraChannel);
                Log.Info("PrineRoWrapper.CreateVideoClip StartRecording={0}", StartRecording);

                // PostRecordTime is nullable; reading Value throws InvalidOperationException when
                // it has no value. A value of 10 blocks this thread for 10000 ms.
                Thread.Sleep(camera.PostRecordTime.Value * 1000);

                bool StopRecording = pv.StopManualRecording(sessionId);
                Log.Info("PrineRoWrapper.CreateVideoClip StopRecording={0}", StopRecording);
            }
            finally
            {
                // If the exception came before StartStream, sessionId is still the empty string
                // when StopStream is called.
                pv.StopStream(sessionId);
                pv.Dispose();
            }

            Log.Info("Finish PrineRoWrapper.CreateVideoClip(...).");
        }

        public string FindIpAddress(string serverHostOrIp, ushort serverPort)
        {
            string ipAddress = string.Empty;

            if (serverHostOrIp != null)
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(serverHostOrIp, serverPort);
                    ipAddress = ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
                }
            }
            return ipAddress;
        }

        /// <summary>
        /// Checks credentials by logging in and immediately logging out again. Logout is called
        /// with whatever login returned, and only a session id of 1 or more counts as success, so
        /// -1 or 0 give ResultCode_Failure.
        /// </summary>
        public ResultCode TestLogin(string hostOrIp, UInt16 port, string userName, string password)
        {
            int sessionId = -1;

            using (SystemManagerWrapperNet sm = new SystemManagerWrapperNet())
            {
                sm.SetSMAddress(hostOrIp, port);

                sessionId = sm.UserLogin(userName, password);
                sm.UserLogout(sessionId);
            }

            if (sessionId >= 1)
            {
                return ResultCode.ResultCode_Success;
            }

            return ResultCode.ResultCode_Failure;
        }

        /// <summary>
        /// Builds an "addnodes" document holding one collection node named "Camera(s)" with one
        /// child node per discovered camera. Each child's parentnamespaceid is 1069, the
        /// collection's own namespaceid, and its configuration element carries the CameraModel
        /// serialized as XML.
        /// </summary>
        public XDocument DiscoverDescendents(ServerModel server)
        {
            XElement collection = new XElement("node",
                                    new XElement("name", "Camera(s)"),
                                    new XElement("description", string.Empty),
                                    new XElement("namespaceid", 1069),
                                    new XElement("parentnamespaceid", 1070),
                                    new XElement("iscollection", bool.TrueString));

            Array cameraList;
            ResultCode result = GetCameraList(server, out cameraList);

            // GetCameraList returns a null array on failure, so the success test must come first;
            // on failure or an empty list the collection is still emitted, just without a children
            // element.
            if (result == ResultCode.ResultCode_Success && cameraList.Length > 0)
            {
                XElement children = new XElement("children");

                for (int i = 0; i < cameraList.Length; i++)
                {
                    CameraDetails camDetails = (CameraDetails)cameraList.GetValue(i);

                    // Cameras fill the array from index 0 with no gaps and any later slots stay
                    // unset, so the first entry without an IP address ends the list.
                    if (camDetails.CameraIpAddress == null)
                        break;

                    var model = new CameraModel(camDetails.Index, camDetails.CameraName, server, camDetails.CameraUid, camDetails.CameraIpAddress, camDetails.CameraPort, camDetails.CameraChannel);

                    children.Add(new XElement("node",
                                    new XElement("name", camDetails.CameraName),
                                    new XElement("description", camDetails.CameraName),
                                    new XElement("namespaceid", 1071),
                                    new XElement("parentnamespaceid", 1069),
                                    new XElement("iscollection", bool.FalseString),
                                    new XElement("configuration", model.ToXmlElement())));
                }
                collection.Add(children);
            }

            // Build the XML output.
            XElement outputNode = new XElement("addnodes", collection);
            XDocument outputDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), outputNode);

            return outputDoc;
        }

        #region Utility Methods

        /// <summary>
        /// xml parser for device description documents
        /// messy since there is a mix of attributes and elements with values on a single layer in the document
        /// </summary>
        private static string QueryAttributes(string attributename, XDocument doc)
        {
            string attributevalue = string.Empty;

            // The document under root is a flat run of sibling elements in which an element whose
            // text is an attribute name is followed directly by the element holding that
            // attribute's value.
            IEnumerable<XElement> attributes = doc.Descendants("root").Elements();

            int i = 0;
            foreach (XElement attribute in attributes)
            {
                if (attribute.Value == attributename)
                {
                    // ElementAt walks the sequence again to take the next sibling; if the matched
                    // name is the last element it throws ArgumentOutOfRangeException.
                    XElement attributevalueelement = attributes.ElementAt(i + 1);
                    switch (attributename)
                    {
                        case "SYS_UpnpDeviceType":
                            // A UPnP type such as "urn:schemas-upnp-org:device:Camera:1" splits on
                            // ':' into five fields; the fourth, upper-cased, gives "CAMERA", and
                            // fewer than four fields throw.
                            string[] devicetype = attributevalueelement.Value.Split(':');
                            attributevalue = devicetype[3].ToUpper();
                            break;
                        case "SYS_UpnpDevDescUrl":
                            string[] urlreplacement = attributevalueelement.Value.Split('/');
                            attributevalue = urlreplacement[2];
                            break;
                        case "SYS_UpnpFriendlyName":
                            attributevalue = attributevalueelement.Value;
                            break;
                        case "friendlyName":
                            attributevalue = attributevalueelement.Value;
                            break;
                    }
                    // Only the first element with a matching name is used; names not listed in the
                    // switch, or not found at all, return the empty string.
                    break;
                }
                i++;
            }
            return attributevalue;
        }

        /// <summary>
        /// gets a list of cameras from the sms
        /// </summary>
        private static ResultCode GetCameraList(ServerModel server, out Array cameraList)
        {
            int numSms = 0;
            int index = 0;
            Array CameraList = null;
            SystemManagerWrapperNet pSmm = new SystemManagerWrapperNet();
            pSmm.SetSMAddress(server.HostOrIP, int.Parse(server.Port));
            DeviceInformation deviceInformation = new DeviceInformation();
            int sessionId = pSmm.UserLogin(server.UserName, server.Password);
            // GetDevices is called before the session id is checked; its result is only used once
            // the session id proves positive.
            bool returnValue = pSmm.GetDevices(sessionId, ref numSms, string.Empty, deviceInformation);

            // Success needs both a positive session id and a true GetDevices result; otherwise the
            // method logs out, disposes and reports ResultCode_AccessDenied with a null list.
            if (sessionId > 0)
            {
                if (returnValue)
                {
                    // The array is sized to every device returned, but only camera-type devices
                    // are stored, at consecutive positions counted by index.
                    CameraList = Array.CreateInstance(typeof(CameraDetails), deviceInformation.CameraUidList.Count);
                    CameraDetails camDetails;
                    foreach (KeyValuePair<string, XDocument> xDocumentKVP in deviceInformation.CameraUidList)
                    {
                        XDocument xDocument = xDocumentKVP.Value;

                        string device = QueryAttributes("SYS_UpnpDeviceType", xDocument);

                        switch (device)
                        {
                            case "CAMERA":
                                string camIp = QueryAttributes("SYS_UpnpDevDescUrl", xDocument);
                                // The host:port text from the description URL gives the IP as
                                // field 0 and the port as field 1; a URL without a port makes
                                // ipPort[1] throw IndexOutOfRangeException.
                                string[] ipPort = camIp.Split(':');
                                camDetails = new CameraDetails();
                                camDetails.CameraIpAddress = ipPort[0];

                                string friendlyName = QueryAttributes("friendlyName", xDocument);
                                // The plain friendlyName attribute wins, and SYS_UpnpFriendlyName
                                // is only read when it is missing or empty.
                                if (!String.IsNullOrEmpty(friendlyName))
                                {
                                    camDetails.CameraName = friendlyName;
                                }
                                else
                                {
                                    camDetails.CameraName = QueryAttributes("SYS_UpnpFriendlyName", xDocument);
                                }

                                camDetails.CameraPort = ipPort[1];

                                camDetails.CameraUid = xDocumentKVP.Key;

                                string ServiceName = string.Empty;

                                returnValue = pSmm.GetServiceID(sessionId, camDetails.CameraUid, "VideoOutput", ref ServiceName);
                                if (returnValue && !string.IsNullOrEmpty(ServiceName))
                                {
                                    // The channel is the third '-'-separated field of the service
                                    // id, e.g. "x-y-2" gives "2"; when the lookup fails or returns
                                    // nothing the channel defaults to "1".
                                    string[] serviceIDArray = ServiceName.Split('-');
                                    camDetails.CameraChannel = serviceIDArray[2];
                                }
                                else
                                {
                                    camDetails.CameraChannel = "1";
                                }
                                // Index equals the camera's position in the array and is passed on
                                // into each CameraModel built by DiscoverDescendents.
                                camDetails.Index = index;
                                CameraList.SetValue(camDetails, index);
                                index++;

                                break;
                        }
                    }

                    pSmm.UserLogout(sessionId);
                    pSmm.Dispose();
                    cameraList = CameraList;
                    return ResultCode.ResultCode_Success;
                }
            }

            pSmm.UserLogout(sessionId);
            pSmm.Dispose();
            cameraList = null;

            return ResultCode.ResultCode_AccessDenied;
        }

        /// <summary>
        /// Scans the system manager's devices for recorders and writes the IP, port, id and name of
        /// each one found onto the given server. With several recorders the last one enumerated is
        /// kept; with none the fields keep their old values, so callers go on with whatever was
        /// there. The login result is not checked before GetDevices.
        /// </summary>
        private static void GetNetworkVideoRecorder(ServerModel server)
        {
            int numSms = 0;
            DeviceInformation deviceInformation = new DeviceInformation();
            SystemManagerWrapperNet pSmm = new SystemManagerWrapperNet();
            pSmm.SetSMAddress(server.HostOrIP, UInt16.Parse(server.Port));
            int sessionId = pSmm.UserLogin(server.UserName, server.Password);
            pSmm.GetDevices(sessionId, ref numSms, string.Empty, deviceInformation);

            foreach (KeyValuePair<string, XDocument> xDocumentKVP in deviceInformation.CameraUidList)
            {
                XDocument xDocument = xDocumentKVP.Value;

                string device = QueryAttributes("SYS_UpnpDeviceType", xDocument);

                switch (device)
                {
                    case "NETWORKVIDEORECORDER":
                        string networkVideoRecorderUrl = QueryAttributes("SYS_UpnpDevDescUrl", xDocument);
                        // The description URL's host:port is split on ':' just as for cameras; a
                        // port is required or nvrIpPort[1] throws.
                        string[] nvrIpPort = networkVideoRecorderUrl.Split(':');
                        server.NetworkVideoRecorderIp = nvrIpPort[0];
                        server.NetworkVideoRecorderPort = nvrIpPort[1];
                        server.NetworkVideoRecorderId = xDocumentKVP.Key;
                        server.NetworkVideoRecorderName = QueryAttributes("SYS_UpnpFriendlyName", xDocument);
                        break;
                }
            }
            pSmm.UserLogout(sessionId);
            pSmm.Dispose();
        }
        #endregion
    }
}
