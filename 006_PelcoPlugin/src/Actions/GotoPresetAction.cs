/*
 * Holds a camera preset number as an XML action document. The constructor is private, so an
 * instance comes only from CreateFromXML, which accepts a presetid of zero or more.
 * GeneratePresetActionXml also uses it, going straight to XML.
 */
using System.Linq;
using System.Xml.Linq;

using PelcoPlugin.Enums;

namespace PelcoPlugin.Actions
{
    public class GotoPresetAction : VideoActionBase
    {
        const string XML_PresetId = "presetid";

         /// <summary>
         /// Always overwritten by the only constructor, so the -1 initializer is never seen.
         /// </summary>
         public int PresetId = -1;

         private GotoPresetAction(int presetId)
        {
            PresetId = presetId;
        }


        public override XDocument ToXml()
        {
            XDocument retDoc = new XDocument(
                  new XDeclaration("1.0", "utf-8", "yes"),
                  new XElement(VideoActionBase.XML_Action,
                      new XElement(VideoActionBase.XML_ActionType, (short)VideoAction.GotoPreset),
                      new XElement(XML_PresetId, PresetId)
                      )
                 );

            return retDoc;
        }

        /// <summary>
        /// create action from xml string
        /// </summary>
        /// <param name="actionConfig"></param>
        /// <returns></returns>
        public static GotoPresetAction CreateFromXML(string actionConfig)
        {
            GotoPresetAction action = null;
            if (!string.IsNullOrEmpty(actionConfig))
            {
                // Null or empty text gives null; malformed XML makes XDocument.Parse throw.
                action = CreateFromXML(XDocument.Parse(actionConfig));
            }

            return action;
        }


        /// <summary>
        /// create action from xml
        /// </summary>
        /// <param name="actionConfig"></param>
        /// <returns></returns>
        public static GotoPresetAction CreateFromXML(XDocument actionConfig)
        {
            GotoPresetAction action = null;

            if (actionConfig != null)
            {
                // Only presetid is read; the root name and actiontype are not checked, so choosing
                // this parser by type is up to the caller, as VideoActionBase.CreateFromXML does.
                XElement root = actionConfig.Root;
                if (root != null)
                {
                    XElement ele_preseid = root.Element(XML_PresetId);
                    if (ele_preseid != null)
                    {
                        string presetIdStr = ele_preseid.Value;
                        int presetId=-1;
                        // "3" gives preset 3 and "0" gives preset 0; "-1", "x" or an empty element
                        // leave the action null.
                        if (int.TryParse(presetIdStr, out presetId) && presetId > -1)
                        {
                            action = new GotoPresetAction(presetId);
                        }
                    }
                }
            }

            return action;
        }

        /// <summary>
        /// get a preset action's xml
        /// </summary>
        /// <param name="presetId">preset id</param>
        /// <returns></returns>
        public static XDocument GeneratePresetActionXml(int presetId)
        {
            // Writes presetId without a range check, so a negative id produces XML that
            // CreateFromXML turns into null.
            return new GotoPresetAction(presetId).ToXml();
        }
    }
}
