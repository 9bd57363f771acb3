/*
 * Sets up a creature's goals for the current map's game mode. Initialize builds a method name from
 * "Init" plus the game mode's name and calls it through reflection. Each Init method picks the
 * secondary goal controller, activates one primary goal and marks it as the first goal, then
 * activates the other goals that mode uses. Initialize then sets up the chosen controller,
 * disables every other SecondaryGoalController on the object and returns the chosen one. All
 * lookups use GetComponent on this GameObject, so every component a mode names must be attached,
 * or the Activate call on it throws.
 */
using UnityEngine;
using System;
using System.Reflection;

public class GoalInit : ChainsawBehaviour
{
    SecondaryGoalController mSecondaryGoalController;

    public virtual SecondaryGoalController Initialize(GoalManager aGoalManager)
    {
        System.Type tempType = this.GetType();
        // The enum value's name must match an Init method exactly; for example, a value named
        // Soccer maps to InitSoccer.
        string tempString = "Init" + DataManager.Instance.CurrentMap.gameMode.ToString();

        // Only non-public instance methods are searched. If no method matches, GetMethod returns
        // null and the Invoke call that follows throws.
        MethodInfo method =  tempType.GetMethod(tempString, BindingFlags.NonPublic | BindingFlags.Instance);
        method.Invoke(this, null);
        
        // A mode that leaves the controller null skips controller setup, and null is returned.
        if (mSecondaryGoalController != null)
        {
        mSecondaryGoalController.Init(aGoalManager);        
        SecondaryGoalController[] tempSecondaryGoalControllers = GetComponents<SecondaryGoalController>();
        for (int i = 0; i < tempSecondaryGoalControllers.Length; i++)
        {       

            // Compares by reference, so only the chosen instance is left as it is.
            if (tempSecondaryGoalControllers[i] != mSecondaryGoalController)
            {
                tempSecondaryGoalControllers[i].enabled = false;
            }
        }
        }

        return mSecondaryGoalController;
    }

    public void InitNinja()
    {
        // This mode has no controller. Every component differs from null, so all
        // SecondaryGoalController components end up disabled.
        mSecondaryGoalController = null;
        SecondaryGoalController[] tempSecondaryGoalControllers = GetComponents<SecondaryGoalController>();
        for (int i = 0; i < tempSecondaryGoalControllers.Length; i++)
        {

            if (tempSecondaryGoalControllers[i] != mSecondaryGoalController)
            {
                tempSecondaryGoalControllers[i].enabled = false;
            }
        }
        // PG_Ninja is the only goal activated in this mode.
        PrimaryGoal tempPrimaryGoal = GetComponent<PG_Ninja>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();       
        
    }


    /// <summary>
    /// Starts on PG_TakeGrail and also enables PG_CaptureGrail, along with the weapon, power-up,
    /// kill and defend goals.
    /// </summary>
    void InitGrail()
    {               
        // Select secondarycontroller for the gamemode    
        mSecondaryGoalController = GetComponent<SGC_Graal>();

        // Select primary goal and add it to first goal        
        PrimaryGoal tempPrimaryGoal = GetComponent<PG_TakeGrail>();    
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();        

        // Determine which primary goals should be activated
        GetComponent<PG_CaptureGrail>().Activate();        
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// Starts on PG_TakeFlag. Flag capture, capturer protection and flag return are also active,
    /// and SG_MedicGun is enabled in this mode.
    /// </summary>
    void InitCaptureTheFlag()
    {      
        // Set secondarycontroller             
        mSecondaryGoalController = GetComponent<SGC_Flag>();
        
        // Select primary goal and add it to first goal
        PrimaryGoal tempPrimaryGoal = GetComponent<PG_TakeFlag>();        
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
        
        // Determine which primary goals should be activated
        GetComponent<PG_CaptureFlag>().Activate();
        GetComponent<PG_ProtectCapturer>().Activate();
        GetComponent<PG_BringBackOurFlag>().Activate();
              
        GetComponent<SG_FindWeapon>().Activate();       
        GetComponent<SG_FindPowerUp>().Activate();       
        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
        GetComponent<SG_MedicGun>().Activate();
    }

    /// <summary>
    /// PG_LastManStanding is the only primary goal, with the kill, weapon, power-up and defend
    /// secondary goals.
    /// </summary>
    void InitLastManStanding()
    {
        mSecondaryGoalController = GetComponent<SGC_LMS>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_LastManStanding>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_KillEnemy>().Activate();      
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();      
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// PG_SoccerGuard is the first goal and PG_SoccerScore is also active; SG_MedicGun is enabled
    /// here too.
    /// </summary>
    void InitSoccer()
    {
        mSecondaryGoalController = GetComponent<SGC_Soccer>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_SoccerGuard>();        
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<PG_SoccerScore>().Activate();
       
        GetComponent<SG_KillEnemy>().Activate();      
        GetComponent<SG_FindWeapon>().Activate();     
        GetComponent<SG_FindPowerUp>().Activate();     
        GetComponent<SG_DefendFromAttacker>().Activate();
        GetComponent<SG_MedicGun>().Activate();
    }

    /// <summary>
    /// PG_KillEnemy is the first goal, and SG_KillEnemy is not activated, unlike in most modes.
    /// </summary>
    void InitTeamDeathmatch()
    {
        mSecondaryGoalController = GetComponent<SGC_TDM>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_KillEnemy>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
        
        GetComponent<SG_FindWeapon>().Activate();       
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
        GetComponent<SG_MedicGun>().Activate();
    }

    /// <summary>
    /// PG_Gladiator is the only primary goal, with the same four secondary goals as last man
    /// standing.
    /// </summary>
    void InitGladiator()
    {
        mSecondaryGoalController = GetComponent<SGC_Gladiator>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_Gladiator>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();

        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// Reuses the team deathmatch controller and primary goal, but activates no secondary goals.
    /// </summary>
    void InitPermadeath()
    {
        mSecondaryGoalController = GetComponent<SGC_TDM>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_KillEnemy>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
    }

    /// <summary>
    /// PG_TakeJuggernaut is active beside PG_KillThemAll, and SG_KillEnemy is not activated.
    /// </summary>
    void InitKillThemAll()
    {
        mSecondaryGoalController = GetComponent<SGC_KTA>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_KillThemAll>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();

        GetComponent<PG_TakeJuggernaut>().Activate();

        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// PG_Domination is the only primary goal, with the kill, weapon, power-up and defend goals.
    /// </summary>
    void InitDomination()
    {
        mSecondaryGoalController = GetComponent<SGC_Domination>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_Domination>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// Starts on PG_MobaAttack, with the defend and driller-protection primary goals also active.
    /// </summary>
    void InitMoba()
    {
        mSecondaryGoalController = GetComponent<SGC_Moba>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_MobaAttack>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
        
        GetComponent<PG_MobaDefend>().Activate();
        GetComponent<PG_MobaProtectDriller>().Activate();

        GetComponent<SG_KillEnemy>().Activate();
        GetComponent<SG_FindWeapon>().Activate();
        GetComponent<SG_FindPowerUp>().Activate();     
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// PG_JailBreak is the only primary goal; this is one of the modes that enables SG_MedicGun.
    /// </summary>
    void InitJailBreak()
    {
        mSecondaryGoalController = GetComponent<SGC_JailBreak>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_JailBreak>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_FindWeapon>().Activate();       
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
        GetComponent<SG_MedicGun>().Activate();
    }

    /// <summary>
    /// PG_SoulHunter is the only primary goal, with the kill, weapon, power-up and defend goals.
    /// </summary>
    void InitSoulHunter()
    {
        mSecondaryGoalController = GetComponent<SGC_SoulHunter>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_SoulHunter>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_KillEnemy>().Activate();        
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// Shares PG_KillEnemy with team deathmatch, but uses its own controller and leaves out
    /// SG_MedicGun.
    /// </summary>
    void InitArmsRace()
    {
        mSecondaryGoalController = GetComponent<SGC_ArmsRace>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_KillEnemy>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_FindWeapon>().Activate();        
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }

    /// <summary>
    /// PG_SerialKiller is the only primary goal, and SG_KillEnemy is not activated.
    /// </summary>
    void InitSerialKiller()
    {
        mSecondaryGoalController = GetComponent<SGC_SerialKiller>();

        PrimaryGoal tempPrimaryGoal = GetComponent<PG_SerialKiller>();
        tempPrimaryGoal.Activate();
        tempPrimaryGoal.SetAsFirstGoal();
       
        GetComponent<SG_FindWeapon>().Activate();       
        GetComponent<SG_FindPowerUp>().Activate();        
        GetComponent<SG_DefendFromAttacker>().Activate();
    }
    
}
