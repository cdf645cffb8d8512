/*
 * One shared instance, Active, formats the product name, app version and runtime platform as "Name
 * Version (Platform)".
 */
using UnityEngine;

namespace ELLEDEX.Platforms
{
    public class PlatformInfoProvider
    {
        public static PlatformInfoProvider Active { get; } = new PlatformInfoProvider();

        public string strGetPlatformInfo() => $"{Application.productName} {Application.version} ({Application.platform})";
    }
}
