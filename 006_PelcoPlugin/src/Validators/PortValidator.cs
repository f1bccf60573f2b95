/*
 * Validates a WPF binding value as a port number from 1 to 65535 and returns a failed result with
 * a message for missing, non-numeric or out-of-range text; e.g. "0" and "65536" fail while "8080"
 * passes.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace PelcoPlugin.Validators
{
    class PortValidator : ValidationRule
    {
        int min = 1, max = 65535;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int portValue = -1;
            try
            {
                string portString = (String)value;

                if (String.IsNullOrEmpty(portString))
                {
                    return new ValidationResult(false, "A value for the Port is required");
                }
                // A non-string value fails the cast above, and text such as "80a" or "99999999999"
                // makes Int32.Parse throw; the catch reports all of these as non-numeric.
                portValue = Int32.Parse(portString);
            }
            catch (Exception)
            {
                return new ValidationResult(false, "Port value must be numeric");
            }

            if (portValue < min || portValue > max)
            {
                return new ValidationResult(false, "Port value must be between " + min + " and " + max);
            }

            return new ValidationResult(true, null);
        }
    }
}
