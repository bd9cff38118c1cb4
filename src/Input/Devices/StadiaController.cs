/*
 * Defines a gamepad layout backed by a custom state struct and registers it under one layout name
 * for two HID matches: one by manufacturer and product strings, one by vendor and product id
 * capabilities. Registration lives in the static constructor.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.InputSystem.HID;

namespace Scaffold.Input.Devices
{
    [InputControlLayout(stateType = typeof(StadiaControllerState))]
    public class StadiaController : Gamepad
    {
        static StadiaController()
        {
            InputSystem.RegisterLayout<StadiaController>(
                "Stadia Controller",
                matches: new InputDeviceMatcher()
                    .WithInterface("HID")
                    .WithManufacturer("Google Inc.")
                    .WithProduct("Stadia Controller")
            );

            InputSystem.RegisterLayout<StadiaController>(
                "Stadia Controller",
                matches: new InputDeviceMatcher()
                    .WithInterface("HID")
                    .WithCapability("vendorId", 0x18D1)
                    .WithCapability("productId", 0x9400)
            );
        }

        /// <summary>
        /// Calling this empty static method before the first scene loads makes the runtime run the
        /// static constructor, so both layouts are registered by then.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialise() { }
    }
}
