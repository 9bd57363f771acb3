/*
 * Wraps one InControl device; instances compare equal when they hold the same device, which is how
 * ControlsManager.GetControlsForData finds the matching controls.
 */
using UnityEngine;
using InControl;

public class GamepadData
{
    public InputDevice gamepadDevice;
    
    public GamepadData(InputDevice aGamepadDevice)
    {
        gamepadDevice = aGamepadDevice;
    }

    public override bool Equals(object obj)
    {
       bool isSameType = (obj is GamepadData);

       return isSameType && (obj as GamepadData).gamepadDevice == gamepadDevice;
    }
        
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
