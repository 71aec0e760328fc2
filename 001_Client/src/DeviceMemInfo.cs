/*
 * Sorts the device once into a memory bucket and records the screen width; IsLowDevice then
 * combines both. SetMemorySize must run first, or the statics keep their defaults and IsLowDevice
 * reports a low device.
 */
using UnityEngine;

/// <summary>
/// 设备内存信息
/// </summary>
public class DeviceMemInfo
{
    public static MemSizeType deviceMemType;
    public static int ScreenWidth;

    private static bool _isInit = false;
    /// <summary>
    /// 获取设备内存
    /// </summary>
    public static void SetMemorySize()
    {
        if (_isInit)
        {
            return;
        }
        _isInit = true;

        int sysMemSize = UnityEngine.SystemInfo.systemMemorySize;
        ScreenWidth = Screen.width;
        // The thresholds are in MB and inclusive; for example, 600 becomes Size768 and 1025
        // becomes Hight.
        if (sysMemSize <= 256)
        {
            deviceMemType = MemSizeType.Size256;
        }
        else if (sysMemSize <= 512)
        {
            deviceMemType = MemSizeType.Size512;
        }
        else if (sysMemSize <= 768)
        {
            deviceMemType = MemSizeType.Size768;
        }
        else if (sysMemSize <= 1024)
        {
            deviceMemType = MemSizeType.Size1024;
        }
        else
        {
            deviceMemType = MemSizeType.Hight;
        }
    }

    /// <summary>
    /// 是否低配置设备
    /// </summary>
    public static bool IsLowDevice()
    {
        // A device counts as low when the width is at most 960 or the bucket is below Hight; for
        // example, 1280 wide with 2048 MB is not low.
        if (ScreenWidth <= 960 || deviceMemType != MemSizeType.Hight)
        {
            return true;
        }
        return false;
    }
}
