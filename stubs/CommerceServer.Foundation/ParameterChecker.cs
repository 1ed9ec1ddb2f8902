// Stand-in for Commerce Server Foundation's ParameterChecker: argument checks that throw the usual
// ArgumentNullException / ArgumentException.
namespace CommerceServer.Foundation
{
    using System;

    public static class ParameterChecker
    {
        public static void CheckForNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void CheckForNullOrEmpty(string value, string name)
        {
            CheckForNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value must not be empty.", name);
            }
        }

        public static void CheckForNullProperty(object value, object owner, string name)
        {
            if (value == null)
            {
                throw new ArgumentException(string.Format("Property {0} of {1} must not be null.", name, owner), name);
            }
        }

        public static void CheckForNullOrEmptyProperty(string value, object owner, string name)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format("Property {0} of {1} must not be null or empty.", name, owner), name);
            }
        }
    }
}
