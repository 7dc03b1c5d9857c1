/*
 * Declares the user32 device-notification functions and the sequential broadcast layouts that
 * describe a device change message. The layouts are classes so Marshal.PtrToStructure and
 * Marshal.StructureToPtr can fill them in place.
 */
using System;
using System.Runtime.InteropServices;

namespace FMB.Configurator.RS232.SerialPortMonitoring
{
    // WIN32 constants that are used by the SerialPortMonitor class
    public class Dbt
    {
        public const ushort WM_DEVICECHANGE = 0x0219; // device change event     
        public const ushort DBT_DEVICEARRIVAL = 0x8000; // device arrival event    
        public const ushort DBT_DEVICEREMOVECOMPLETE = 0x8004; // device removal event    
        public const ushort DBT_DEVTYP_DEVICEINTERFACE = 0x0005; // device interface type   
        public const ushort DBT_DEVTYP_PORT = 0x0003; // serial, parallel

        /// <summary>
        /// Tells RegisterDeviceNotification that the recipient handle is a window, so notifications
        /// arrive as WM_DEVICECHANGE messages to it.
        /// </summary>
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr RegisterDeviceNotification(
            IntPtr hRecipient,
            IntPtr NotificationFilter,
            UInt32 Flags);
        /// <summary>
        /// Takes the handle returned by RegisterDeviceNotification.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern UInt32 UnregisterDeviceNotification(
            IntPtr Handle);

        // BroadcastDeviceInterface structure.
        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public char dbcc_name;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DEV_BROADCAST_DEVICEINTERFACE_1
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] dbcc_name;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DEV_BROADCAST_PORT
        {
            public int dbcp_size;
            public int dbcp_devicetype;
            public int dbcp_reserved;
            /// <summary>
            /// The name is marshaled as a fixed inline buffer of 255 Unicode characters, so
            /// Marshal.SizeOf counts it and readers must cut the string at the first NUL.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] dbcp_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }
    }
}
