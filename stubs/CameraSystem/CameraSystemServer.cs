/*
 * STAND-IN for the camera system that the SDK talks to (a system manager, cameras, a network video
 * recorder and an event source). It is not the real system: it listens on 127.0.0.1 only, one TCP
 * port per device as its system file gives, and answers one tab-separated request line with one
 * response line that starts with OK or ERR. An event subscription keeps its connection and gets
 * one EVT line per event. A UDP port answers discovery of the system manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CameraSystem
{
    public class CameraSystemServer
    {
        const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";

        class Device
        {
            public string Udn, Name, FriendlyName, Kind;
            public int Port;
            public List<string> ServiceIds = new List<string>();
        }

        class Camera : Device
        {
            public int Width, Height;
            public bool Ptz;
            public double Pan, Tilt, Zoom, PanSpeed, TiltSpeed, ZoomSpeed;
            public DateTime MovedAt;
            public string LastPreset = "";
            public Dictionary<string, double[]> Presets = new Dictionary<string, double[]>();
        }

        class Recording { public string Camera; public DateTime Start, End; }

        class Recorder : Device
        {
            public List<Recording> Recordings = new List<Recording>();
            public Dictionary<string, DateTime> Manual = new Dictionary<string, DateTime>();
        }

        class Session
        {
            public string Id;
            public Device Source;
            public Camera Camera;
            public string Start, End;
            public double Speed, Position;
            public bool Paused, Overlay;
        }

        class Subscriber { public StreamWriter Writer; public int Mask; }

        readonly object _sync = new object();
        readonly Dictionary<string, string> _users = new Dictionary<string, string>();
        readonly HashSet<int> _logins = new HashSet<int>();
        readonly List<Device> _devices = new List<Device>();
        readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        readonly List<string> _fileEvents = new List<string>();
        readonly List<Subscriber> _subscribers = new List<Subscriber>();
        readonly List<TcpListener> _listeners = new List<TcpListener>();
        readonly Dictionary<int, int> _requests = new Dictionary<int, int>();
        Device _manager;
        int _managerPort, _eventPort, _discoveryPort, _nextLogin, _nextSession;
        UdpClient _discovery;
        volatile bool _running;

        public CameraSystemServer(string systemFile)
        {
            XElement root = XDocument.Load(systemFile).Root;
            XElement manager = root.Element("manager");
            _managerPort = (int)manager.Attribute("port");
            _discoveryPort = (int)manager.Attribute("discoveryPort");
            _eventPort = (int)root.Element("eventSource").Attribute("port");
            _manager = new Device { Udn = (string)manager.Attribute("udn"), Name = (string)manager.Attribute("name"), Kind = "SystemManager", Port = _managerPort };
            _devices.Add(_manager);
            foreach (XElement user in root.Elements("user"))
            {
                _users[(string)user.Attribute("name")] = (string)user.Attribute("password");
            }
            foreach (XElement c in root.Elements("camera"))
            {
                Camera camera = new Camera { Kind = "Camera", Width = (int)c.Attribute("width"), Height = (int)c.Attribute("height"), Ptz = (bool)c.Attribute("ptz") };
                ReadDevice(camera, c);
                camera.ServiceIds.Add((string)c.Attribute("serviceId"));
                foreach (XElement p in c.Elements("preset"))
                {
                    camera.Presets[(string)p.Attribute("name")] = new[] { (double)p.Attribute("pan"), (double)p.Attribute("tilt"), (double)p.Attribute("zoom") };
                }
            }
            foreach (XElement r in root.Elements("recorder"))
            {
                Recorder recorder = new Recorder { Kind = "NetworkVideoRecorder" };
                ReadDevice(recorder, r);
                foreach (XElement rec in r.Elements("recording"))
                {
                    // A recording without an end goes on: it is still recording now.
                    string end = (string)rec.Attribute("end");
                    recorder.Recordings.Add(new Recording { Camera = (string)rec.Attribute("camera"), Start = ParseTime((string)rec.Attribute("start")), End = end == null ? DateTime.MaxValue : ParseTime(end) });
                }
            }
            foreach (XElement e in root.Elements("event"))
            {
                Device device = Find((string)e.Attribute("udn"));
                string serviceId = (string)e.Attribute("serviceId");
                if (!device.ServiceIds.Contains(serviceId)) { device.ServiceIds.Add(serviceId); }
                string alarms = string.Join(";", e.Elements("alarm").Select(a => string.Format("{0},{1},{2},{3}",
                    (int)a.Attribute("id"), (int?)a.Attribute("severity") ?? 0, Bit(a, "changed"), Bit(a, "state"))));
                _fileEvents.Add(EventLine(device, serviceId, (string)e.Attribute("utc"), (int)e.Attribute("type"),
                    (string)e.Attribute("associatedCamera") ?? "", Bit(e, "alarmState"), (int?)e.Attribute("severity") ?? 0, alarms, (string)e.Attribute("response")));
            }
        }

        public int ManagerPort { get { return _managerPort; } }

        public int EventPort { get { return _eventPort; } }

        void ReadDevice(Device device, XElement e)
        {
            device.Udn = (string)e.Attribute("udn");
            device.Name = (string)e.Attribute("name");
            device.FriendlyName = (string)e.Attribute("friendlyName");
            device.Port = (int)e.Attribute("port");
            _devices.Add(device);
        }

        static int Bit(XElement e, string name)
        {
            return (bool?)e.Attribute(name) == true ? 1 : 0;
        }

        static DateTime ParseTime(string text)
        {
            return DateTime.ParseExact(text, TimeFormat, CultureInfo.InvariantCulture);
        }

        static string EventLine(Device device, string serviceId, string utc, int type, string associated, int alarmState, int severity, string alarms, string response)
        {
            return string.Join("\t", "EVT", device.Udn, serviceId, utc, type.ToString(), device.Name, associated, alarmState.ToString(), severity.ToString(), alarms, response);
        }

        Device Find(string udn)
        {
            return _devices.FirstOrDefault(d => d.Udn == udn);
        }

        public void Start()
        {
            _running = true;
            foreach (int port in _devices.Select(d => d.Port).Concat(new[] { _eventPort }).Distinct())
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                _listeners.Add(listener);
                int devicePort = port;
                StartThread(() => Accept(listener, devicePort));
            }
            _discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, _discoveryPort));
            StartThread(AnswerDiscovery);
        }

        public void Stop()
        {
            _running = false;
            foreach (TcpListener listener in _listeners) { listener.Stop(); }
            _discovery.Close();
            lock (_sync)
            {
                foreach (Subscriber s in _subscribers) { s.Writer.BaseStream.Close(); }
                _subscribers.Clear();
            }
        }

        static void StartThread(ThreadStart start)
        {
            new Thread(start) { IsBackground = true }.Start();
        }

        void AnswerDiscovery()
        {
            while (_running)
            {
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = _discovery.Receive(ref from);
                    if (Encoding.ASCII.GetString(request) == "DISCOVER")
                    {
                        byte[] answer = Encoding.ASCII.GetBytes(string.Format("SM\t127.0.0.1\t{0}\t{1}", _managerPort, _manager.Udn));
                        _discovery.Send(answer, answer.Length, from);
                    }
                }
                catch (Exception) { if (!_running) { return; } }
            }
        }

        void Accept(TcpListener listener, int port)
        {
            while (_running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                StartThread(() => Serve(client, port));
            }
        }

        void Serve(TcpClient client, int port)
        {
            bool keep = false;
            try
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split('\t');
                    if (port == _eventPort && f[0] == "SUBSCRIBE")
                    {
                        Subscribe(writer, int.Parse(f[1]));
                        keep = true;
                        return;
                    }
                    string answer;
                    lock (_sync)
                    {
                        try { answer = Handle(port, f); }
                        catch (Exception ex) { answer = "ERR\t" + ex.Message.Replace('\t', ' ').Replace('\n', ' '); }
                    }
                    writer.WriteLine(answer);
                }
            }
            catch (IOException) { }
            finally
            {
                if (!keep) { client.Close(); }
            }
        }

        void Subscribe(StreamWriter writer, int mask)
        {
            lock (_sync)
            {
                Subscriber subscriber = new Subscriber { Writer = writer, Mask = mask };
                _subscribers.Add(subscriber);
                foreach (string e in _fileEvents) { Send(subscriber, e); }
            }
        }

        void Raise(string eventLine)
        {
            foreach (Subscriber s in _subscribers.ToArray()) { Send(s, eventLine); }
        }

        void Send(Subscriber subscriber, string eventLine)
        {
            int type = int.Parse(eventLine.Split('\t')[4]);
            if ((type & subscriber.Mask) == 0) { return; }
            try { subscriber.Writer.WriteLine(eventLine); }
            catch (Exception) { _subscribers.Remove(subscriber); }
        }

        string Handle(int port, string[] f)
        {
            int count;
            _requests.TryGetValue(port, out count);
            if (f[0] == "COUNT") { return Ok(count.ToString()); }
            _requests[port] = count + 1;
            if (port == _managerPort) { return HandleManager(f); }
            Device device = _devices.First(d => d.Port == port);
            switch (f[0])
            {
                case "RAISE":
                    Raise(EventLine(device, device.ServiceIds.FirstOrDefault() ?? "", DateTime.UtcNow.ToString(TimeFormat) + "Z", int.Parse(f[1]), "", int.Parse(f[2]), 0, "", f[3]));
                    return "OK";
                case "QUERY":
                    return Query(device, f[1], f[2], f[3], f[4], false);
                case "START":
                    return Query(device, f[1], f[2], f[3], f[5], true);
                case "SESSION":
                    Session s = GetSession(f[1]);
                    return Ok(s.Source.Udn, s.Camera.Udn, Num(s.Speed), s.Paused ? "1" : "0", Num(s.Position), s.Overlay ? "1" : "0");
                case "PLAY":
                    s = GetSession(f[1]);
                    s.Speed = double.Parse(f[2], CultureInfo.InvariantCulture);
                    s.Paused = false;
                    return "OK\t0";
                case "PAUSE":
                    GetSession(f[1]).Paused = true;
                    return "OK\t0";
                case "RESUME":
                    GetSession(f[1]).Paused = false;
                    return "OK\t0";
                case "SEEK":
                    GetSession(f[1]).Position = double.Parse(f[2], CultureInfo.InvariantCulture);
                    return "OK\t0";
                case "OVERLAY":
                    GetSession(f[1]).Overlay = f[2] == "1";
                    return "OK";
                case "STOP":
                    GetSession(f[1]);
                    _sessions.Remove(f[1]);
                    return "OK";
            }
            Recorder recorder = device as Recorder;
            if (recorder != null) { return HandleRecorder(recorder, f); }
            return HandleCamera((Camera)device, f);
        }

        string HandleManager(string[] f)
        {
            if (f[0] == "LOGIN")
            {
                string password;
                if (!_users.TryGetValue(f[1], out password) || password != f[2]) { return "ERR\tlogin refused"; }
                _logins.Add(++_nextLogin);
                return Ok(_nextLogin.ToString());
            }
            if (!_logins.Contains(int.Parse(f[1]))) { return "ERR\tnot logged in"; }
            switch (f[0])
            {
                case "LOGOUT":
                    _logins.Remove(int.Parse(f[1]));
                    return "OK";
                case "DEVICES":
                    return Ok(_devices.SelectMany(d => new[] { d.Udn, Attributes(d) }).ToArray());
                case "SERVICEID":
                    Device device = Find(f[2]);
                    string serviceId = device == null ? null : device.ServiceIds.FirstOrDefault(id => id.Split('-')[1] == f[3]);
                    return serviceId == null ? "ERR\tno such service" : Ok(serviceId);
                case "SERVICEINFO":
                    device = Find(f[3]);
                    if (device == null) { return "ERR\tno such device"; }
                    return Ok(device.ServiceIds.SelectMany(id => new[] { id, Pair("SYS_ServiceType", id.Split('-')[1]) + Pair("SYS_ServiceDevice", device.Udn) + Pair("SYS_SequenceNumber", f[2]) }).ToArray());
            }
            return "ERR\tunknown request";
        }

        static string Pair(string name, string value)
        {
            return string.Format("<n>{0}</n><v>{1}</v>", name, System.Security.SecurityElement.Escape(value));
        }

        static string Attributes(Device d)
        {
            string attributes = Pair("SYS_UpnpDeviceType", "urn:schemas-example-org:device:" + d.Kind + ":1")
                + Pair("SYS_UpnpDevDescUrl", string.Format("http://127.0.0.1:{0}/description.xml", d.Port))
                + Pair("SYS_UpnpFriendlyName", d.Name);
            if (d.FriendlyName != null) { attributes += Pair("friendlyName", d.FriendlyName); }
            return attributes;
        }

        static string Ok(params string[] fields)
        {
            return "OK" + (fields.Length == 0 ? "" : "\t" + string.Join("\t", fields));
        }

        static string Num(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        Session GetSession(string id)
        {
            Session s;
            if (!_sessions.TryGetValue(id, out s)) { throw new InvalidOperationException("no such session"); }
            return s;
        }

        Camera CameraFor(string channel, string uid)
        {
            return _devices.OfType<Camera>().FirstOrDefault(c => string.IsNullOrEmpty(uid) ? c.ServiceIds[0].Split('-')[2] == channel : c.Udn == uid);
        }

        /// <summary>
        /// A camera streams live ("NOW"); a recorder streams what it recorded of the camera named by
        /// its unique id, or else by its channel, clipped to the asked range.
        /// </summary>
        string Query(Device device, string start, string end, string channel, string uid, bool startSession)
        {
            Camera camera = device as Camera;
            string from = start, to = end;
            if (camera == null)
            {
                camera = CameraFor(channel, uid);
                if (camera == null) { return "ERR\tno such camera"; }
                DateTime s = ParseTime(start), e = ParseTime(end);
                Recording rec = ((Recorder)device).Recordings.Where(r => r.Camera == camera.Udn && r.Start < e && r.End > s).OrderBy(r => r.Start).FirstOrDefault();
                if (rec == null) { return "ERR\tno recording"; }
                from = (rec.Start > s ? rec.Start : s).ToString(TimeFormat);
                to = (rec.End < e ? rec.End : e).ToString(TimeFormat);
            }
            else if (start != "NOW")
            {
                return "ERR\ta camera streams live only";
            }
            if (!startSession)
            {
                return Ok(camera.Width.ToString(), camera.Height.ToString(), from, to);
            }
            Session session = new Session { Id = "session-" + (++_nextSession), Source = device, Camera = camera, Start = from, End = to, Paused = true };
            _sessions[session.Id] = session;
            return Ok(session.Id);
        }

        string HandleRecorder(Recorder recorder, string[] f)
        {
            switch (f[0])
            {
                case "RECSTART":
                    GetSession(f[1]);
                    recorder.Manual[f[1]] = DateTime.Now;
                    return "OK";
                case "RECSTOP":
                    DateTime started;
                    if (!recorder.Manual.TryGetValue(f[1], out started)) { return "ERR\tnot recording"; }
                    recorder.Manual.Remove(f[1]);
                    Recording rec = new Recording { Camera = GetSession(f[1]).Camera.Udn, Start = started, End = DateTime.Now };
                    recorder.Recordings.Add(rec);
                    return Ok(rec.Start.ToString(TimeFormat), rec.End.ToString(TimeFormat));
                case "RECORDINGS":
                    return Ok(recorder.Recordings.Where(r => r.Camera == f[1]).Select(r => r.Start.ToString(TimeFormat) + "/" + r.End.ToString(TimeFormat)).ToArray());
            }
            return "ERR\tunknown request";
        }

        string HandleCamera(Camera camera, string[] f)
        {
            if (f[0] == "PTZ") { return Ok(camera.Ptz ? "1" : "0"); }
            if (!camera.Ptz) { return "ERR\tno PTZ"; }
            Settle(camera);
            double[] preset;
            switch (f[0])
            {
                case "STATE":
                    return Ok(Num(camera.Pan), Num(camera.Tilt), Num(camera.Zoom), Num(camera.PanSpeed), Num(camera.TiltSpeed), Num(camera.ZoomSpeed), camera.LastPreset);
                case "PRESETSET":
                    camera.Presets[f[1]] = new[] { camera.Pan, camera.Tilt, camera.Zoom };
                    return "OK";
                case "PRESETGO":
                    if (!camera.Presets.TryGetValue(f[1], out preset)) { return "ERR\tno such preset"; }
                    camera.Pan = preset[0];
                    camera.Tilt = preset[1];
                    camera.Zoom = preset[2];
                    camera.LastPreset = f[1];
                    return "OK";
                case "MOVE":
                    camera.PanSpeed = double.Parse(f[1], CultureInfo.InvariantCulture);
                    camera.TiltSpeed = double.Parse(f[2], CultureInfo.InvariantCulture);
                    return "OK";
                case "STOPMOVE":
                    camera.PanSpeed = camera.TiltSpeed = 0;
                    return "OK";
                case "ZOOM":
                    camera.ZoomSpeed = double.Parse(f[1], CultureInfo.InvariantCulture);
                    return "OK";
            }
            return "ERR\tunknown request";
        }

        /// <summary>
        /// Moves the camera by its speeds (units per second) for the time since it last moved.
        /// </summary>
        static void Settle(Camera camera)
        {
            DateTime now = DateTime.Now;
            if (camera.MovedAt != DateTime.MinValue)
            {
                double seconds = (now - camera.MovedAt).TotalSeconds;
                camera.Pan += camera.PanSpeed * seconds;
                camera.Tilt += camera.TiltSpeed * seconds;
                camera.Zoom += camera.ZoomSpeed * seconds;
            }
            camera.MovedAt = now;
        }
    }
}
