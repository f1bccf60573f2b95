/*
 * One entry of the live context menu's Replay submenu: how far back from now the replay of the
 * camera starts. The entries come from the ReplayOffsets resource, "seconds|label" pairs separated
 * by semicolons.
 */
using System.Collections.Generic;
using PelcoPlugin.Properties;

namespace PelcoPlugin.Models
{
    public class ReplayOffset
    {
        public ReplayOffset(CameraModel camera, int offset, string label)
        {
            Camera = camera;
            Offset = offset;
            Label = label;
        }

        public CameraModel Camera { get; private set; }

        /// <summary>
        /// Seconds before now.
        /// </summary>
        public int Offset { get; private set; }

        public string Label { get; private set; }

        public static List<ReplayOffset> Enumerate(CameraModel camera)
        {
            List<ReplayOffset> offsets = new List<ReplayOffset>();
            foreach (string entry in Resources.ReplayOffsets.Split(';'))
            {
                string[] parts = entry.Split('|');
                offsets.Add(new ReplayOffset(camera, int.Parse(parts[0]), parts[1]));
            }
            return offsets;
        }
    }
}
