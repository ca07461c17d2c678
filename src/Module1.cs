using System;
using System.IO;
using System.Runtime.InteropServices;
using Alviria.Revit.Utils;

internal partial class Module1
{
    internal static bool mAutoActivationEnabled;

    /// <summary>
    /// Loads an icon from the add-in's folder, e.g. "Ico/arrow-up.png"; the file stays open for
    /// the bitmap to read.
    /// </summary>
    internal static System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string path)
    {
        string folder = Path.GetDirectoryName(typeof(Module1).Assembly.Location);
        return ManagePanelUtils.CreateBitmapImageInstance(File.OpenRead(Path.Combine(folder, path)));
    }

    internal static System.Windows.Controls.Image GetImage(string path)
    {
        return ManagePanelUtils.CreateImage(GetBitmapImage(path));
    }

    internal static unsafe void ReleaseMemoryBlock(void* block)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }

    /// <summary>
    /// The character data of a native narrow string: inline while it fits, else behind the
    /// pointer.
    /// </summary>
    internal static unsafe sbyte* GetNarrowStringData(std.NarrowStringBuffer* str)
    {
        return str->Capacity > std.NarrowStringBuffer.InlineCapacity ? str->Ptr : str->Buf;
    }

    internal static unsafe char* GetWideStringData(std.WideStringBuffer* str)
    {
        return str->Capacity > std.WideStringBuffer.InlineCapacity ? str->Ptr : str->Buf;
    }

    internal static uint GetDeviceCodeKey(uint device_code)
    {
        // XOR with a fixed constant is its own inverse, so applying this twice returns the
        // original code.
        return device_code ^ 1730350149u;
    }

    internal static void SKPSoftEnableAutoActivation()
    {
        mAutoActivationEnabled = true;
    }
}
