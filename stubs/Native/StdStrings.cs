// Stand-in for the native std string layouts (std::string and std::wstring as the native parts
// lay them out): the character data sits in the inline buffer while it fits, else behind a
// pointer; size and capacity follow.
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public unsafe struct NarrowStringBuffer
    {
        [FieldOffset(0)] public fixed sbyte Buf[16];
        [FieldOffset(0)] public sbyte* Ptr;
        [FieldOffset(16)] public ulong Size;
        [FieldOffset(24)] public ulong Capacity;

        /// <summary>Characters that fit the inline buffer, the terminating zero left out.</summary>
        public const int InlineCapacity = 15;
    }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public unsafe struct WideStringBuffer
    {
        [FieldOffset(0)] public fixed char Buf[8];
        [FieldOffset(0)] public char* Ptr;
        [FieldOffset(16)] public ulong Size;
        [FieldOffset(24)] public ulong Capacity;

        public const int InlineCapacity = 7;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NarrowStdString
    {
        public NarrowStringBuffer Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WideStdString
    {
        public WideStringBuffer Value;
    }
}
