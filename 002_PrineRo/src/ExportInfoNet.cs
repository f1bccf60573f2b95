/*
 * Plain data types describe a video export request: source device and NVR IDs, a start and end
 * time string, a codec and a list of overlays, plus enums for overlay kinds, positions and export
 * status codes. ExportInfoNet and PlaylistExportInfoNet each offer only a null check over their
 * string fields.
 */
using System.Collections;

namespace PrineRo
{
	public class OverlayInfoNet
	{
		public OverlayTypeNet type;
		public OverlayLocationNet location;
		public int dateFormat;
		public int timeFormat;
		public string value;
		public string fontName;
		public int fontSize;
		public uint fontColor;
		public uint fontBgColor;
		public int pictureOpacity;
	}

	public enum ExportErrorCodeNet
	{
		/// <summary>
		/// The later members take 1 through 6 in declaration order.
		/// </summary>
		EXPORT_STATUS_NO_ERROR = 0,
		EXPORT_STATUS_FRAME_REQUEST_FAILED,
		EXPORT_STATUS_DISCONNECT_FAILED,
		EXPORT_STATUS_NO_ACTIVITY_FAILED,
		EXPORT_STATUS_REFRESH_FAILED,
		EXPORT_STATUS_INTERNAL_ERROR,
		EXPORT_STATUS_PARTIALLY_COMPLETE
	}

	public enum OverlayTypeNet
	{
		OVERLAY_TYPE_TIMESTAMP,
		OVERLAY_TYPE_CAMERANAME,
		OVERLAY_TYPE_TEXTSTRING,
		OVERLAY_TYPE_PICTURE
	}

	public enum OverlayLocationNet
	{
		/// <summary>
		/// A location field that is never set reads as this member, since it is value 0.
		/// </summary>
		OVERLAY_LOCATION_UNKNOW,
		OVERLAY_LOCATION_TOP_LEFT,
		OVERLAY_LOCATION_TOP_MIDDLE,
		OVERLAY_LOCATION_TOP_RIGHT,
		OVERLAY_LOCATION_CENTER,
		OVERLAY_LOCATION_BOTTOM_LEFT,
		OVERLAY_LOCATION_BOTTOM_MIDDLE,
		OVERLAY_LOCATION_BOTTOM_RIGHT,
	}

	public enum VideoCodecTypeNet
	{
		CODEC_ID_NONE,
		/// <summary>
		/// Values are explicit and have gaps, so casting an integer such as 3 gives an unnamed
		/// value.
		/// </summary>
		CODEC_ID_MPEG1 = 1,
		CODEC_ID_MPEG2 = 2,
		CODEC_ID_MJPEG = 8,
		CODEC_ID_MPEG4 = 13,
		CODEC_ID_H264 = 28
	}

	public class ExportInfoNet
	{
		public string sDeviceID;
		public string sAudioDeviceID;
		public string sNvrID;
		public string sAudioNvrID;
		public string sStartTime;
		public string sEndTime;
		public bool bVideoOnly;
		public VideoCodecTypeNet codec;
		/// <summary>
		/// ArrayList is untyped, so readers must cast each element. is_valid checks neither this
		/// list nor codec.
		/// </summary>
		public ArrayList overlayInfo;

		/// <summary>
		/// Returns true when all six strings are non-null. Empty strings pass, and the times are
		/// neither parsed nor ordered.
		/// </summary>
		public bool is_valid()
		{
			return sDeviceID != null && sAudioDeviceID != null && sNvrID != null && sAudioNvrID != null && sStartTime != null && sEndTime != null;
		}
	}

	public class PlaylistExportInfoNet
	{
		public string sDeviceID;
		public string sAudioDeviceID;
		public string sStartTime;
		public string sEndTime;
		public bool bVideoOnly;
		public int nClipGroup;

		/// <summary>
		/// Checks only the four strings for null. bVideoOnly and nClipGroup are not checked.
		/// </summary>
		public bool is_valid()
		{
			return sDeviceID != null && sAudioDeviceID != null && sStartTime != null && sEndTime != null;
		}

		public PlaylistExportInfoNet(string _sDeviceID, string _sAudioDeviceID, string _sStartTime, string _sEndTime, bool _bVideoOnly, int _nClipGroup)
		{
			sDeviceID = _sDeviceID;
			sAudioDeviceID = _sAudioDeviceID;
			sStartTime = _sStartTime;
			sEndTime = _sEndTime;
			bVideoOnly = _bVideoOnly;
			nClipGroup = _nClipGroup;
		}
	}
}
