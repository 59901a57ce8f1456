/*
 * Returns the current UTC time as whole seconds since the Unix epoch.
 */
using System;

namespace com.branevia.platform
{
    public class PlatformUtils
    {
        public static int GetUTCNowS()
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}
