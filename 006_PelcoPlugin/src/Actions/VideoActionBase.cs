/*
 * Base type and factory for actions stored as XML documents. Each document has an "action" root
 * whose "actiontype" child holds the numeric VideoAction value. CreateFromXML reads that number
 * and passes the whole document to the matching subclass parser, which reads the remaining
 * children. A subclass returns its document from ToXml in the same layout.
 */
using System;
using System.Linq;
using PelcoPlugin.Models;
using System.Xml.Linq;
using System.Windows;

using PelcoPlugin.Enums;

namespace PelcoPlugin.Actions
{
    /// <summary>
    /// Base class for video actions that are stored as xml.
    /// </summary>
    public abstract class VideoActionBase
    {
        /// <summary>
        /// Each subclass writes its VideoAction here as a short number, which ParseActionType
        /// matches again on reading.
        /// </summary>
        public const string XML_ActionType = "actiontype";
        public const string XML_Action = "action";

        /// <summary>
        /// Subclasses return a full document, declaration and action root included, that
        /// CreateFromXML can read back.
        /// </summary>
        public abstract XDocument ToXml();

        public static bool Validate(string actionConfig, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        public static bool Validate(XDocument actionConfig, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// create action from xml
        /// </summary>
        /// <param name="actionConfig"></param>
        /// <returns></returns>
        public static VideoActionBase CreateFromXML(XDocument actionConfig)
        {
            VideoActionBase action = null;

            VideoAction type = ParseActionType(actionConfig);
            // Unknown, or a type with no case here, leaves the result null, and a subclass parser
            // can also return null, so callers must handle null.
            switch (type)
            {
                case VideoAction.DisplayVideoClip:
                    action = DisplayVideoClipAction.CreateFromXML(actionConfig);
                    break;
                case VideoAction.GotoPreset:
                    action = GotoPresetAction.CreateFromXML(actionConfig);
                    break;
            }

            return action;
        }

        public static VideoActionBase CreateFromXML(string actionConfig)
        {
            VideoActionBase action = null;
            if (!string.IsNullOrEmpty(actionConfig))
            {
                // Null or empty text returns null without parsing; malformed XML makes
                // XDocument.Parse throw rather than return null.
                action = CreateFromXML(XDocument.Parse(actionConfig));
            }

            return action;
        }



        // parse out the action type from the xml
        private static VideoAction ParseActionType(XDocument actionConfig)
        {
            // Stays Unknown when the document, its root or the actiontype element is missing, or
            // when its text is not an integer.
            VideoAction type = VideoAction.Unknown;

            if (actionConfig != null)
            {
                XElement root = actionConfig.Root;
                if (root != null)
                {
                    XElement ele_type = root.Element(XML_ActionType);
                    if (ele_type != null)
                    {
                        int value = -1;
                        if (int.TryParse(ele_type.Value, out value))
                        {
                            // Compares the number with each defined member's short value, so a
                            // number that matches no member stays Unknown.
                            foreach (VideoAction t in Enum.GetValues(typeof(VideoAction)))
                            {
                                if (value == (short)t)
                                {
                                    type = t;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return type;
        }
    }
}
