/*
 * Raises OnCableStateChanged when Windows reports that a port device arrived or was removed.
 * Initialize must run after the window has a Win32 handle. It hooks WndProc into the window's
 * HwndSource, registers the window for port-type device notifications and keeps the returned
 * handle for UnregisterNotification. WndProc then filters WM_DEVICECHANGE messages, reads the port
 * name from the broadcast structure and passes it to subscribers with a connected or removed flag.
 */
using System;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows;

namespace FMB.Configurator.RS232.SerialPortMonitoring
{
    public class SerialPortMonitor
    {
        // The registration handle
        private IntPtr m_hNotifyDevNode = IntPtr.Zero;

        /// <summary>
        /// Starts with an empty handler so the event can be raised with no subscribers and without
        /// a null check.
        /// </summary>
        public event CableStateEventHandler OnCableStateChanged = delegate { };

        public void Initialize(Window window)
        {
            // FromVisual returns null until the window has a presentation source, so calling
            // Initialize earlier fails at AddHook.
            HwndSource source = PresentationSource.FromVisual(window) as HwndSource;
            source.AddHook(WndProc);

            // It seems we have to register for the WM_DEVICECHANGE event in order for it to also work on 
            // Windows Vista computers. Since we have already hooked into handling the event via the 
            // HwndSource.AddHook() method, we do not have to deal with the auto-generated device change stuff
            // that Microsoft wrote.
            new Guid("4d1e55b2-f16f-11cf-88cb-001111000030"); // Ports
            new Guid("3c5e1462-5695-4e18-876b-f3f3d08aaf18"); // USB

            Guid g = new Guid("4D36E978-E325-11CE-BFC1-08002BE10318"); // serial port

            new Guid("993f7832-6e2d-4a0f-b272-e2c78e74f93e"); // GUID_DEVINTERFACE_VIDEO_AND_AUDIO
            new Guid("a2a39220-39f4-4b88-aecb-3d86a35dc748"); // fm radio

            RegisterNotification(g, window);
        }

        private void RegisterNotification(Guid guid, Window window)
        {
            Dbt.DEV_BROADCAST_PORT broadcastInterface =
                new Dbt.DEV_BROADCAST_PORT();

            // The size includes the inline 255-character name buffer, and the port device type
            // limits notifications to ports.
            broadcastInterface.dbcp_size =
                Marshal.SizeOf(broadcastInterface);
            broadcastInterface.dbcp_devicetype = Dbt.DBT_DEVTYP_PORT;
            broadcastInterface.dbcp_reserved = 0;

            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(broadcastInterface.dbcp_size);
            Marshal.StructureToPtr(broadcastInterface, devBroadcastDeviceInterfaceBuffer, true);

            // Registers the window itself as recipient, so notifications come back through the
            // WndProc hook added in Initialize.
            m_hNotifyDevNode = Dbt.RegisterDeviceNotification(
                                    new WindowInteropHelper(window).Handle,
                                    devBroadcastDeviceInterfaceBuffer,
                                    Dbt.DEVICE_NOTIFY_WINDOW_HANDLE);

            // Copy the marshaled object back into the DeviceBroadcastDeviceInterface object:
            Marshal.PtrToStructure(devBroadcastDeviceInterfaceBuffer, broadcastInterface);

            Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
        }

        private void UnregisterNotification()
        {
            Dbt.UnregisterDeviceNotification(m_hNotifyDevNode);
        }

        protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr
            lParam, ref bool handled)
        {
            if (msg == Dbt.WM_DEVICECHANGE)
            {
                int wp = wParam.ToInt32();
                if ((wp == Dbt.DBT_DEVICEARRIVAL) || (wp == Dbt.DBT_DEVICEREMOVECOMPLETE))
                {
                    Dbt.DEV_BROADCAST_HDR dbh = new Dbt.DEV_BROADCAST_HDR();
                    // Only the common header is read first, because the full layout behind lParam
                    // depends on dbch_devicetype.
                    Marshal.PtrToStructure(lParam, dbh);

                    if (dbh.dbch_devicetype == Dbt.DBT_DEVTYP_PORT)
                    {
                        Dbt.DEV_BROADCAST_PORT port_dbi = new Dbt.DEV_BROADCAST_PORT();
                        Marshal.PtrToStructure(lParam, port_dbi);

                        // The fixed buffer is padded with NULs after the name, e.g. "COM3"
                        // followed by zeros, so the string is cut at the first NUL.
                        string portName = new string(port_dbi.dbcp_name);
                        int i = portName.IndexOf('\0');

                        if (i != -1)
                            portName = portName.Substring(0, i);

                        // Removal reports false and arrival true; other event codes were already
                        // filtered out above.
                        if (wp == Dbt.DBT_DEVICEREMOVECOMPLETE)
                        {
                            OnCableStateChanged(this, new CableStateEventArgs(false, portName));
                        }
                        else if (wp == Dbt.DBT_DEVICEARRIVAL)
                        {
                            OnCableStateChanged(this, new CableStateEventArgs(true, portName));
                        }
                    }
                }
            }

            // Returning zero without setting handled leaves the message to the window's other
            // hooks and default processing.
            return IntPtr.Zero;
        }
    }
}
