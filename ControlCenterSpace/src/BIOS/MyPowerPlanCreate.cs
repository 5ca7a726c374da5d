/*
 * Creates and deletes Windows power schemes through powrprof.dll: a new scheme is a copy of a source scheme
 * under a GUID, name and description of the program's choosing (the /i install), and /u deletes them. A
 * failing call is logged with its Windows error code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ControlCenterSpace.BIOS
{
    public class MyPowerPlanCreate
    {
        [DllImport("powrprof.dll")]
        private static extern uint PowerDuplicateScheme(IntPtr RootPowerKey, ref Guid SourceSchemeGuid, ref IntPtr DestinationSchemeGuid);

        [DllImport("powrprof.dll")]
        private static extern uint PowerWriteFriendlyName(IntPtr RootPowerKey, ref Guid SchemeGuid, IntPtr SubGroupOfPowerSettingsGuid, IntPtr PowerSettingGuid, byte[] Buffer, uint BufferSize);

        [DllImport("powrprof.dll")]
        private static extern uint PowerWriteDescription(IntPtr RootPowerKey, ref Guid SchemeGuid, IntPtr SubGroupOfPowerSettingsGuid, IntPtr PowerSettingGuid, byte[] Buffer, uint BufferSize);

        [DllImport("powrprof.dll")]
        private static extern uint PowerDeleteScheme(IntPtr RootPowerKey, ref Guid SchemeGuid);

        public void AddNewPowerScheme(Guid source, Guid scheme, string name, string description)
        {
            // Given a pointer to a GUID rather than a null one, PowerDuplicateScheme makes the copy under it.
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
            uint error;
            try
            {
                Marshal.StructureToPtr(scheme, buffer, false);
                IntPtr destination = buffer;
                error = PowerDuplicateScheme(IntPtr.Zero, ref source, ref destination);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            if (error != 0)
            {
                MyDebug.show(String.Format("PowerDuplicateScheme {0} -> {1}: error {2}", source, scheme, error));
                return;
            }

            // The texts are null-terminated UTF-16; the subgroup and setting are null to name the scheme itself.
            byte[] text = Encoding.Unicode.GetBytes(name + "\0");
            error = PowerWriteFriendlyName(IntPtr.Zero, ref scheme, IntPtr.Zero, IntPtr.Zero, text, (uint)text.Length);
            if (error != 0)
            {
                MyDebug.show(String.Format("PowerWriteFriendlyName {0}: error {1}", scheme, error));
            }
            text = Encoding.Unicode.GetBytes(description + "\0");
            error = PowerWriteDescription(IntPtr.Zero, ref scheme, IntPtr.Zero, IntPtr.Zero, text, (uint)text.Length);
            if (error != 0)
            {
                MyDebug.show(String.Format("PowerWriteDescription {0}: error {1}", scheme, error));
            }
            MyDebug.show(String.Format("AddNewPowerScheme {0} \"{1}\"", scheme, name));
        }

        /// <summary>Windows refuses to delete the active scheme.</summary>
        public void DeletePowerScheme(Guid scheme)
        {
            uint error = PowerDeleteScheme(IntPtr.Zero, ref scheme);
            MyDebug.show(String.Format("DeletePowerScheme {0}: error {1}", scheme, error));
        }
    }
}
