/*
 * Reads the Windows edition name and, when it names Windows XP, switches WPF to software-only
 * rendering for the whole process.
 */
using System.Linq;
using System.Management;
using System.Windows.Interop;
using System.Windows.Media;

namespace Extention
{
    public sealed class Utilities
    {
        public string GetOsFullName()
        {
            // win写法：查询系统版本
            var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            var osVersion = (from x in searcher.Get().Cast<ManagementObject>()
                             select x.GetPropertyValue("Caption")).FirstOrDefault();
            string strOsVersion = osVersion?.ToString() ?? "";

            // The name returned comes from ComputerInfo.OSFullName.
            return new Microsoft.VisualBasic.Devices.ComputerInfo().OSFullName;
        }
        public bool TrySetSoftwareOnlyRenderModeForXp(out string osFullName)
        {
            osFullName = GetOsFullName();
            // IndexOf here is case-sensitive, so the name must contain the exact text Windows XP;
            // osFullName is filled whether or not it matches.
            if (osFullName.IndexOf("Windows XP") > -1 || osFullName.IndexOf("Windows XP") > -1)
            {
                //Windows XP
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
