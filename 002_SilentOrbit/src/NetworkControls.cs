using UnityEngine;

/// <summary>
/// This controls is used to send controls to clients in network games and for playback
/// of controls with posession gameplay.  This controls is just a placeholder and utilizes the Abstract
/// behaviors of a controller.  
/// </summary>
public class NetworkControls : AbstractControls
{
}
