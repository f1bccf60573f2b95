using System;
using System.Timers;
using System.Xml.Linq;


using PelcoPlugin.Enums;
using PelcoPlugin.Models;

namespace PelcoPlugin
{
    /// <summary>
    /// This is the Wrapper interface for PrineRo, which has methods like Replay, Play Live video, Create Videoclip, Find IP Address, Test Login and Discover Descendants
    /// </summary>
    public interface IPrineRoWrapper
    {
        string ReplayVideo(PrineRo.PrineRoViewerNet pViewer, IntPtr videoPictureBoxHandle, CameraModel camera, DateTime beginTime, DateTime endTime, ref int width, ref int height);

        string PlayLiveVideo(PrineRo.PrineRoViewerNet pViewer, IntPtr videoPictureBoxHandle, CameraModel camera, ref int videoWidth, ref int videoHeight);

        void CreateVideoClip(CameraModel camera);

        string FindIpAddress(string serverHostOrIp, ushort serverPort);

        ResultCode TestLogin(string hostOrIp, ushort port, string userName, string password);

        XDocument DiscoverDescendents(ServerModel server);
    }
}
