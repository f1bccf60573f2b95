/*
 * Holds a record time and moves it to and from a child XML element whose name is fixed at
 * construction. Values read from XML are clamped into range or replaced by the default, while
 * values assigned through Value or checked with Validate raise exceptions instead.
 */
using System;
using System.Xml.Linq;
using PelcoPlugin.Exceptions;

namespace PelcoPlugin.Models
{
    public class RecordTime
    {
        public static int DEFAULT_RECORD_TIME         = 30;
        public static int MIN_RECORD_TIME             = 0;
        public static int MAX_RECORD_TIME             = 100;

        private int _value;

        /// <summary>
        /// Starts at the default of 30 without reading any XML.
        /// </summary>
        public RecordTime(string elementName)
        {
            if (string.IsNullOrEmpty(elementName)) { throw new ArgumentException("elementName"); }
            ElementName = elementName;
            Value = DEFAULT_RECORD_TIME;
        }

        public RecordTime(XElement parentElement, string elementName)
        {
            if (parentElement == null) { throw new ArgumentNullException("parentElement"); }
            if (string.IsNullOrEmpty(elementName)) { throw new ArgumentException("elementName"); }
            ElementName = elementName;
            Value = Parse(parentElement);
        }

        public string ElementName { get; private set; }

        /// <summary>
        /// The setter stores only values that pass Validate, which throws rather than returning
        /// false, so assigning 101 raises RecordTimeOutOfRangeException and keeps the old value.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set { if (Validate(value)) { _value = value; } }
        }

        /// <summary>
        /// Null or empty text passes, non-numeric text such as "abc" throws ArgumentException, and
        /// numeric text goes on to the range check.
        /// </summary>
        public static bool Validate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            int iValue;
            if (!int.TryParse(value, out iValue)) { throw new ArgumentException("Record time must be numeric."); }

            return Validate(iValue);
        }

        public static bool Validate(int value)
        {
            if (value < MIN_RECORD_TIME || value > MAX_RECORD_TIME)
            {
                throw new RecordTimeOutOfRangeException(string.Format("The record time value {0} is out of range from {1} to {2}.", value, MIN_RECORD_TIME, MAX_RECORD_TIME));
            }
            return true;
        }

        /// <summary>
        /// Writes a single element named ElementName, the same element Parse looks for under a
        /// parent.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement(ElementName, Value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        #region Private functions

        /// <summary>
        /// A missing element or non-numeric text yields 30; a number is clamped by FixValue, so 150
        /// becomes 100 instead of throwing.
        /// </summary>
        private int Parse(XElement parentElement)
        {
            var recordTime = DEFAULT_RECORD_TIME;

            var element = parentElement.Element(ElementName);
            if (element != null)
            {
                var parsed = DEFAULT_RECORD_TIME;
                if (int.TryParse(element.Value, out parsed)) { recordTime = FixValue(parsed); }
            }

            return recordTime;
        }

        /// <summary>
        /// Clamps to the inclusive range: -5 becomes 0, 100 stays 100.
        /// </summary>
        private static int FixValue(int originalValue)
        {
            var newValue = DEFAULT_RECORD_TIME;
            if (originalValue < MIN_RECORD_TIME) { newValue = MIN_RECORD_TIME; }
            else if (originalValue > MAX_RECORD_TIME) { newValue = MAX_RECORD_TIME; }
            else { newValue = originalValue; }

            return newValue;
        }

        #endregion // Private functions
    }
}
