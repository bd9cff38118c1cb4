using System.Runtime.InteropServices;

namespace Scaffold.Input.Devices
{
    /// <summary>
    /// The HID input report of the Stadia controller, which the StadiaController layout reads its
    /// controls from.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 10)]
    public struct StadiaControllerState
    {
        [FieldOffset(0)] public byte reportId;
        [FieldOffset(1)] public byte hat;
        [FieldOffset(2)] public ushort buttons;
        [FieldOffset(4)] public byte leftStickX;
        [FieldOffset(5)] public byte leftStickY;
        [FieldOffset(6)] public byte rightStickX;
        [FieldOffset(7)] public byte rightStickY;
        [FieldOffset(8)] public byte leftTrigger;
        [FieldOffset(9)] public byte rightTrigger;
    }
}
