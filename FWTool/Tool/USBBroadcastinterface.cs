/*
 * Mirrors a native structure for interop, keeping the fields in declared order: size, type,
 * reserved slot and class GUID.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;


namespace FWTool.Tool
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct USBBroadcastinterface
    {
        internal int Size;
        internal int USBType;
        internal int Reserved;
        internal Guid ClassGuid;
        /// <summary>
        /// This single 16-bit field holds just one UTF-16 code unit of the name.
        /// </summary>
        internal short Name;
    }
}
