/*
 * STAND-IN for the native SDK's transport: the SDK classes here are client-side stand-ins that
 * reach the stand-in camera system (stubs/CameraSystem) at the address their caller gives, one
 * tab-separated request line and one response line per call. Native objects keep their managed
 * state behind a GCHandle stored in their unmanaged memory.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace PrineRo
{
    internal static unsafe class SdkLink
    {
        /// <summary>
        /// Sends one request and gives the response fields, or null when the device doesn't answer
        /// or answers ERR.
        /// </summary>
        public static string[] Request(string ip, string port, params string[] fields)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(ip, int.Parse(port));
                    NetworkStream stream = client.GetStream();
                    byte[] request = Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n");
                    stream.Write(request, 0, request.Length);
                    string line = new StreamReader(stream, Encoding.UTF8).ReadLine();
                    string[] answer = line == null ? null : line.Split('\t');
                    return answer != null && answer[0] == "OK" ? answer : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Str(sbyte* p)
        {
            return p == null ? null : Marshal.PtrToStringAnsi((IntPtr)p);
        }

        public static sbyte* AllocStr(string s)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(s).ToPointer();
        }

        /// <summary>
        /// Copies s with its terminating zero into a caller's buffer of size bytes, cut to fit.
        /// </summary>
        public static void CopyStr(string s, sbyte* buffer, int size)
        {
            byte[] bytes = Encoding.Default.GetBytes(s ?? string.Empty);
            int n = Math.Min(bytes.Length, size - 1);
            for (int i = 0; i < n; i++) { buffer[i] = (sbyte)bytes[i]; }
            buffer[n] = 0;
        }

        public static IntPtr NewState(object state)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(state));
        }

        public static T State<T>(IntPtr handle)
        {
            return (T)GCHandle.FromIntPtr(handle).Target;
        }

        public static void FreeState(IntPtr handle)
        {
            if (handle != IntPtr.Zero) { GCHandle.FromIntPtr(handle).Free(); }
        }
    }
}
