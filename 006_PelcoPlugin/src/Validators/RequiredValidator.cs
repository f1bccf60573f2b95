/*
 * Validates that a WPF binding value holds some non-whitespace text; the failure message defaults
 * to "Data Required" and can be replaced through the write-only ErrorMessage property.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PelcoPlugin.Validators
{
    class RequiredValidator : ValidationRule
    {
        private string _errorMessage = "Data Required";
        public string ErrorMessage
        {
            set
            {
                _errorMessage = value;
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null becomes empty and strings are trimmed, so "   " fails just like "".
            string data = value == null ? String.Empty : ((String)value).Trim();

            if (String.IsNullOrEmpty(data))
            {
                return new ValidationResult(false, _errorMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
