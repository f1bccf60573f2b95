/*
 * Throws ArgumentNullException, carrying the given argument name, when a value is null.
 */
using System;

namespace PelcoPlugin.Helpers
{
    public static class Guard{
        public static void ArgumentIsNotNull(object value, string argument)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argument);
            }
        }
    }
}
