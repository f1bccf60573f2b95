namespace PelcoPlugin.Properties {
    using System;
    
    
    /// <summary>
    ///   ñòðîêè !&#xD;&#xA;  Ðàçðåøàåò ïîèñê ëîêàëèçîâàííûõ ñòðîê è ò.ï.
    /// </summary>
    // Ýòîò êëàññ áûë ñîçäàí àâòîìàòè÷åñêè êëàññîì StronglyTypedResourceBuilder
    // ñ ïîìîùüþ òàêîãî èíñòðóìåíòà, êàê ResGen èëè Visual Studio.
    // ÷òîáû äîáàâèòü èëè óäàëèòü ó÷àñòíèê, îòðåäàêòèðóéòå ôàéë .ResX è çàïóñòèòå ñíîâà ResGen
    // ñ êëþ÷îì /str èëè ïåðåñîçäàéòå ïðîåêò VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   Âîçâðàùàåò êýøèðîâàííûé ýêçåìïëÿð ResourceManager, èñïîëüçóåìûé ýòèì êëàññîì.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelcoPlugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Ïåðåîïðåäåëÿåò ñâîéñòâî CurrentUICulture òåêóùåãî ïîòîêà äëÿ âñåõ
        ///   ïîäñòàíîâîê èñïîëüçîâàíèÿ ðåñóðñîâ ýòîãî êëàññà ñòðîãî òèïèçèðîâàííîãî ðåñóðñà.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà Byte[].
        /// </summary>
        public static byte[] arrowDown {
            get {
                object obj = ResourceManager.GetObject("arrowDown", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowLeft {
            get {
                object obj = ResourceManager.GetObject("arrowLeft", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowLeftDown {
            get {
                object obj = ResourceManager.GetObject("arrowLeftDown", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowLeftUp {
            get {
                object obj = ResourceManager.GetObject("arrowLeftUp", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowRight {
            get {
                object obj = ResourceManager.GetObject("arrowRight", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowRightDown {
            get {
                object obj = ResourceManager.GetObject("arrowRightDown", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowRightUp {
            get {
                object obj = ResourceManager.GetObject("arrowRightUp", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] arrowUp {
            get {
                object obj = ResourceManager.GetObject("arrowUp", resourceCulture);
                return ((byte[])(obj));
            }
        }
        #region Generated Resource Properties

        /// <summary>
        ///   Îòáèðàåò ëîêàëèçîâàííóþ ñòðîêó, ñõîæóþ ñ Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        #endregion
        
        public static string ContextMenuModifyPresetSubMenu {
            get {
                return ResourceManager.GetString("ContextMenuModifyPresetSubMenu", resourceCulture);
            }
        }
        
        public static string ContextMenuReplay {
            get {
                return ResourceManager.GetString("ContextMenuReplay", resourceCulture);
            }
        }
        
        public static string ContextMenuSelectPresetSubMenu {
            get {
                return ResourceManager.GetString("ContextMenuSelectPresetSubMenu", resourceCulture);
            }
        }
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap double_cam_48 {
            get {
                object obj = ResourceManager.GetObject("double_cam_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Forward_2X {
            get {
                object obj = ResourceManager.GetObject("Forward_2X", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Forward1X {
            get {
                object obj = ResourceManager.GetObject("Forward1X", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Forward2X {
            get {
                object obj = ResourceManager.GetObject("Forward2X", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string LiveVideoStatusNoVideo {
            get {
                return ResourceManager.GetString("LiveVideoStatusNoVideo", resourceCulture);
            }
        }
        
        public static string MINUS_EIGHT {
            get {
                return ResourceManager.GetString("MINUS_EIGHT", resourceCulture);
            }
        }
        
        public static string MINUS_FOUR {
            get {
                return ResourceManager.GetString("MINUS_FOUR", resourceCulture);
            }
        }
        
        public static string MINUS_ONE {
            get {
                return ResourceManager.GetString("MINUS_ONE", resourceCulture);
            }
        }
        
        public static string MINUS_SIXTEEN {
            get {
                return ResourceManager.GetString("MINUS_SIXTEEN", resourceCulture);
            }
        }
        
        public static string MINUS_TWO {
            get {
                return ResourceManager.GetString("MINUS_TWO", resourceCulture);
            }
        }
        
        public static string ModifyPresetTitle {
            get {
                return ResourceManager.GetString("ModifyPresetTitle", resourceCulture);
            }
        }
        
        public static string NoPresetsExistsMessage {
            get {
                return ResourceManager.GetString("NoPresetsExistsMessage", resourceCulture);
            }
        }
        
        public static string NoReplayVideoFoundToPlayMessage {
            get {
                return ResourceManager.GetString("NoReplayVideoFoundToPlayMessage", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OnlineUpgradeIsNotAvailableForExtendingTrialPeriod {
            get {
                return ResourceManager.GetString("OnlineUpgradeIsNotAvailableForExtendingTrialPeriod", resourceCulture);
            }
        }
        
        public static string OnlineUpgradeIsNotAvailableForExtendingTrialPeriodTitle {
            get {
                return ResourceManager.GetString("OnlineUpgradeIsNotAvailableForExtendingTrialPeriodTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Pause {
            get {
                object obj = ResourceManager.GetObject("Pause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Îòáèðàåò ëîêàëèçîâàííóþ ñòðîêó, ñõîæóþ ñ PAUSE_VIDEO.
        /// </summary>
        public static string PAUSE_VIDEO {
            get {
                return ResourceManager.GetString("PAUSE_VIDEO", resourceCulture);
            }
        }
        
        public static string PluginSpecs {
            get {
                return ResourceManager.GetString("PluginSpecs", resourceCulture);
            }
        }
        
        public static string PLUS_EIGHT {
            get {
                return ResourceManager.GetString("PLUS_EIGHT", resourceCulture);
            }
        }
        
        public static string PLUS_FOUR {
            get {
                return ResourceManager.GetString("PLUS_FOUR", resourceCulture);
            }
        }
        
        public static string PLUS_ONE {
            get {
                return ResourceManager.GetString("PLUS_ONE", resourceCulture);
            }
        }
        
        public static string PLUS_SIXTEEN {
            get {
                return ResourceManager.GetString("PLUS_SIXTEEN", resourceCulture);
            }
        }
        
        public static string PLUS_TWO {
            get {
                return ResourceManager.GetString("PLUS_TWO", resourceCulture);
            }
        }
        
        public static string Preset {
            get {
                return ResourceManager.GetString("Preset", resourceCulture);
            }
        }
        
        public static string ReplayOffsets {
            get {
                return ResourceManager.GetString("ReplayOffsets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Reverse1X {
            get {
                object obj = ResourceManager.GetObject("Reverse1X", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Reverse2X {
            get {
                object obj = ResourceManager.GetObject("Reverse2X", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SelectPresetText {
            get {
                return ResourceManager.GetString("SelectPresetText", resourceCulture);
            }
        }
        
        public static string SelectPresetTitle {
            get {
                return ResourceManager.GetString("SelectPresetTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Èùåò ëîêàëèçîâàííóþ ðåñóðñó òèïà System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap single_cam_48 {
            get {
                object obj = ResourceManager.GetObject("single_cam_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap video_track_48 {
            get {
                object obj = ResourceManager.GetObject("video_track_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Xml_PanSpeed {
            get {
                return ResourceManager.GetString("Xml_PanSpeed", resourceCulture);
            }
        }
        
        public static string Xml_TiltSpeed {
            get {
                return ResourceManager.GetString("Xml_TiltSpeed", resourceCulture);
            }
        }
        
        public static string Xml_ZoomSpeed {
            get {
                return ResourceManager.GetString("Xml_ZoomSpeed", resourceCulture);
            }
        }
        
        public static byte[] zoom {
            get {
                object obj = ResourceManager.GetObject("zoom", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
