/*
 * Holds one condition object per game mode, built when the component is constructed, and exposes
 * them through a static property once Awake has run. The selectors read and change these shared
 * objects, so a value chosen in the menu stays on its mode's object until that object is reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConditionsManager : ChainsawBehaviour
{
    #region Members

    /// <summary>
    /// Set in Awake to the instance that woke last. GameConditions reads through it, so it can't be
    /// used before Awake.
    /// </summary>
    private static GameConditionsManager mInstance;
    
    private Dictionary<EGameModes, AbstractGameCondition> mGameModeConditions;

    #endregion

    #region Constructor

    public GameConditionsManager()
    {
        // Time values are in seconds. Number conditions take a start value, a minimum and a
        // maximum; for example, Moba's crystal life starts at 24 within 5 to 50. Permadeath and
        // Random use NoGameCondition, which makes the condition selector hide.
        mGameModeConditions = new Dictionary<EGameModes, AbstractGameCondition>()
        {
            { EGameModes.Soccer, new TimeGameCondition("condition_time", 240) },
            { EGameModes.CaptureTheFlag, new TimeGameCondition("condition_time", 240) },
            { EGameModes.Grail, new TimeGameCondition("condition_time", 180) },
            { EGameModes.TeamDeathmatch, new TimeGameCondition("condition_time", 180) },
            { EGameModes.LastManStanding, new NumberGameCondition("condition_rounds", 3, 1, 10) },
            { EGameModes.Gladiator, new TimeGameCondition("condition_time", 180) },
            { EGameModes.Permadeath, new NoGameCondition() },
            { EGameModes.KillThemAll, new TimeGameCondition("condition_time", 180) },
            { EGameModes.Domination, new TimeGameCondition("condition_time", 180) },
            { EGameModes.Moba, new NumberGameCondition("condition_crystallife", 24, 5, 50) },
            { EGameModes.JailBreak, new NumberGameCondition("condition_rounds", 3, 1, 10) },
            { EGameModes.SoulHunter, new TimeGameCondition("condition_time", 180) },
            { EGameModes.ArmsRace, new NumberGameCondition("condition_kill_arms_race", 3, 1, 5) },
            { EGameModes.SerialKiller, new NumberGameCondition("condition_kill_serial_killer", 1, 1, 5) },
            { EGameModes.Random, new NoGameCondition()}
        };
    }

    #endregion

    #region Properties

    public static GameConditionsManager Instance
    {
        get { return mInstance; }
    }

    public static Dictionary<EGameModes, AbstractGameCondition> GameConditions
    {
        get { return Instance.mGameModeConditions; }
    }

    #endregion

    #region ChainsawBehaviour

    private void Awake()
    {
        mInstance = this;
    }

    #endregion
}
