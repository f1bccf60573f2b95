/*
 * Describes, as XML, a request to show recorded video around one moment, and builds that request
 * back from XML. The action holds a retrieval time, always stored in UTC, and pre- and post-event
 * lengths that default to 30. ToXml writes an action element with the action type, the time and
 * the lengths. CreateFromXML reads the same element names back and returns null when the time is
 * missing or cannot be read.
 */
using System;
using System.Xml.Linq;

using PelcoPlugin.Enums;

namespace PelcoPlugin.Actions
{
    /// <summary>
    /// generate xml for display the video of rentain time
    /// </summary>
    public class DisplayVideoClipAction : VideoActionBase
    {
        private const string XML_RETRIEVAL_TIME = "retrievaltime";
        /// <summary>
        /// Used by the shorter constructors, and as the fallback when a pre- or post-event value is
        /// missing or is not an integer.
        /// </summary>
        const int ClipDefaultIntervalTime = 30;

        /// <summary>
        /// Holds UTC, because every write goes through the RetrievalTime setter, including the
        /// write in the constructor.
        /// </summary>
        DateTime _RetrievalTime;

        #region Constructor
        /// <summary>
        /// Takes the current moment, with both lengths set to 30.
        /// </summary>
        public DisplayVideoClipAction():this(DateTime.Now,ClipDefaultIntervalTime,ClipDefaultIntervalTime)
        {
            
        }

        public DisplayVideoClipAction(DateTime retrievalTime):this(retrievalTime,ClipDefaultIntervalTime,ClipDefaultIntervalTime)
        {
            
        }

        public DisplayVideoClipAction(DateTime retrievalTime, int preevent, int postevent)
        {
            RetrievalTime = retrievalTime;
            PreEvent = preevent;
            PostEvent = postevent;
        }
        #endregion

        public DateTime RetrievalTime 
        {
            get
            {
                return _RetrievalTime;
            }
            set
            {
                // ToUniversalTime converts a Local or Unspecified value as local time and leaves a
                // Utc value as it is, so the stored value is always UTC.
                _RetrievalTime = value.ToUniversalTime();
            }
        }

        public int PreEvent { get; set; }

        public int PostEvent { get; set; }


        public override XDocument ToXml()
        {
            // Stays null when both lengths are negative; XElement ignores null content, so neither
            // preevent nor postevent is written then.
            object[] parameter__event_content=null;
            // If either length is zero or more, both are written, even a negative one: PreEvent -1
            // with PostEvent 10 writes preevent -1 and postevent 10.
            if(PreEvent >=0 || PostEvent >=0)
            {
                parameter__event_content = new object[]{
                    new XElement("preevent" , PreEvent ),
                    new XElement("postevent" , PostEvent )
                };
            }

            // LINQ to XML writes the UTC DateTime in round-trip ISO 8601 form with a trailing Z.
            XDocument retDoc = new XDocument(
                  new XDeclaration("1.0", "utf-8", "yes"),
                  new XElement(VideoActionBase.XML_Action,
                      new XElement(VideoActionBase.XML_ActionType, (short)VideoAction.DisplayVideoClip),
                      new XElement(XML_RETRIEVAL_TIME, RetrievalTime),
                      parameter__event_content
                      )
                 );
            
            return retDoc;
        }

        public static DisplayVideoClipAction CreateFromXML(string actionConfig)
        {
            DisplayVideoClipAction retAction = null;
            if (!string.IsNullOrEmpty(actionConfig))
            {
                // Null or empty text gives null without parsing; malformed XML makes
                // XDocument.Parse throw.
                retAction =  CreateFromXML(XDocument.Parse(actionConfig));
            }

            return retAction;
        }

        public static DisplayVideoClipAction CreateFromXML(XDocument actionConfig)        
        {
            DisplayVideoClipAction retAction = null;

            if (actionConfig != null)
            {
                // The root element's name and its actiontype are not checked; only the child
                // elements named below are read.
                XElement root = actionConfig.Root;
                if (root != null)
                {
                    int preEvent = ClipDefaultIntervalTime;
                    int postEvent = ClipDefaultIntervalTime;

                    DateTime retrievalTime;

                    XElement ele_time = root.Element(XML_RETRIEVAL_TIME);
                    XElement ele_preEvent = root.Element("preevent");
                    XElement ele_postEvent = root.Element("postevent");

                    // A failed TryParse sets the out value to 0, so the default is put back here,
                    // while a missing element keeps the initial 30. For example, "abc" gives 30,
                    // no element gives 30 and "-5" gives -5.
                    if (ele_preEvent != null && !int.TryParse(ele_preEvent.Value, out preEvent))
                    {
                        preEvent = ClipDefaultIntervalTime;
                    }

                    if (ele_postEvent != null && !int.TryParse(ele_postEvent.Value, out postEvent))
                    {
                        postEvent = ClipDefaultIntervalTime;
                    }

                    if (ele_time != null)
                    {
                        string retrValue = ele_time.Value;
                        // AssumeUniversal reads a time without an offset as UTC, and the setter
                        // then normalises the parsed result to UTC.
                        if (DateTime.TryParse(retrValue, null,System.Globalization.DateTimeStyles.AssumeUniversal , out retrievalTime))
                        {
                            // An action is created only here, so a missing or unreadable
                            // retrievaltime gives null even when both lengths parsed.
                            retAction = new DisplayVideoClipAction(retrievalTime, preEvent, postEvent);
                        }
                       
                    }
                }
            }

            return retAction;
        }

    }
}
