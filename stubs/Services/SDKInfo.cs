// Stands in for the SDK key store: a key is the setting of that name, else empty. No key ships.
using System;

namespace ImxIIGLh4696je7325RT1295XSnIMYE
{
    public static class SDKInfo
    {
        public static string GetKey(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? string.Empty;
        }
    }
}
