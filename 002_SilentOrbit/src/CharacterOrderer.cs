/*
 * Sorts character data by per-game-mode rules that the static constructor builds once. Each mode
 * maps to an ordered list of StatsOrder entries. The first entry becomes an OrderBy or
 * OrderByDescending, and each later entry becomes a ThenBy tie-breaker. StatsComparer compares two
 * characters by looking up each one's stats in StatsManager by id and comparing one stat. The
 * lookups happen only when ToList runs the sort.
 */
using System.Linq;

public class CharacterOrderer 
{
    /// <summary>
    /// Compares characters by one stat only; sort direction comes from the LINQ call that uses it,
    /// not from here.
    /// </summary>
    public class StatsComparer : System.Collections.Generic.IComparer<OfflineCharacterData>
    {
        EStats mStatToCompare;
  
        public StatsComparer(EStats aStatToCompare)
        {
            mStatToCompare = aStatToCompare;
        }
        
        /// <summary>
        /// The result is negative, zero or positive as x's stat is below, equal to or above y's.
        /// Ids above 8 are logged but are still looked up and compared.
        /// </summary>
        public int Compare(OfflineCharacterData x, OfflineCharacterData y)
        {
            if(x.id > 8)
            {
                UnityEngine.Debug.Log("Wrong ID = " + x + " " + x.id);
            }
            if(y.id > 8)
            {
                UnityEngine.Debug.Log("Wrong ID = " + y + " " + y.id);
            }
          
            StatsManager.PlayerStats statsOfX = StatsManager.Instance.GetPlayerStats(x.id);
            StatsManager.PlayerStats statsOfY = StatsManager.Instance.GetPlayerStats(y.id);
            return statsOfX.GetStat(mStatToCompare).CompareTo(statsOfY.GetStat(mStatToCompare));
        }
    }
    
    public enum EOrderSide {Descending, Ascending}
    
    /// <summary>
    /// One sorting key: which stat to compare and in which direction.
    /// </summary>
    public class StatsOrder
    {
        public EStats stat;
        public EOrderSide order;
        
        public StatsOrder(EStats aStat, EOrderSide aOrderingSide)
        {
            stat = aStat;
            order = aOrderingSide;
        }
    }
    /// <summary>
    /// In each key list, index 0 is the primary key and later entries break ties in list order.
    /// </summary>
    static System.Collections.Generic.List<StatsOrder> GRAIL;

    static System.Collections.Generic.List<StatsOrder> LAST_MAN_STANDING;

    static System.Collections.Generic.List<StatsOrder> GLADIATOR;

    static System.Collections.Generic.List<StatsOrder> KILL_THEM_ALL;

    static System.Collections.Generic.List<StatsOrder> SOUL_HUNTER;
  
    static System.Collections.Generic.List<StatsOrder> ARMS_RACE;
    
    static System.Collections.Generic.List<StatsOrder> SERIAL_KILLER;

    static System.Collections.Generic.List<StatsOrder> PERMA;
    
    /// <summary>
    /// Filled only in the static constructor. A mode missing from it makes
    /// GetSortedCharactersForGameMode throw KeyNotFoundException.
    /// </summary>
    static System.Collections.Generic.Dictionary<EGameModes, System.Collections.Generic.List<StatsOrder> > mGameModesOrdering;

    static CharacterOrderer()
    {
        GRAIL = new System.Collections.Generic.List<StatsOrder>();
        GRAIL.Add(new StatsOrder(EStats.Points, EOrderSide.Descending));
        GRAIL.Add(new StatsOrder(EStats.GrailCapture, EOrderSide.Descending));
        
        LAST_MAN_STANDING = new System.Collections.Generic.List<StatsOrder>();
        LAST_MAN_STANDING.Add(new StatsOrder(EStats.Points, EOrderSide.Descending));
        LAST_MAN_STANDING.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));

        GLADIATOR = new System.Collections.Generic.List<StatsOrder>();
        GLADIATOR.Add(new StatsOrder(EStats.Points, EOrderSide.Descending));
        GLADIATOR.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));
        
        KILL_THEM_ALL = new System.Collections.Generic.List<StatsOrder>();
        KILL_THEM_ALL.Add(new StatsOrder(EStats.Points, EOrderSide.Descending));
        KILL_THEM_ALL.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));
    
        SOUL_HUNTER = new System.Collections.Generic.List<StatsOrder>();
        SOUL_HUNTER.Add(new StatsOrder(EStats.Points, EOrderSide.Descending));
        SOUL_HUNTER.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));
        
        ARMS_RACE = new System.Collections.Generic.List<StatsOrder>();
        // Points ascending, so in ArmsRace fewer points come first. For example, 3 points sort
        // before 5, and a tie on points puts more kills first.
        ARMS_RACE.Add(new StatsOrder(EStats.Points, EOrderSide.Ascending));
        ARMS_RACE.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));
        
        SERIAL_KILLER = new System.Collections.Generic.List<StatsOrder>();
        SERIAL_KILLER.Add(new StatsOrder(EStats.Points, EOrderSide.Ascending));
        SERIAL_KILLER.Add(new StatsOrder(EStats.Kill, EOrderSide.Descending));
        
        PERMA = new System.Collections.Generic.List<StatsOrder>();
        // A single key, so the ThenBy loop does not run for Permadeath. Equal points keep their
        // input order, because LINQ ordering is stable.
        PERMA.Add(new StatsOrder(EStats.Points, EOrderSide.Ascending));
        
        
        mGameModesOrdering = new System.Collections.Generic.Dictionary<EGameModes, System.Collections.Generic.List<StatsOrder>>();
        
        mGameModesOrdering.Add(EGameModes.Grail, GRAIL);
        mGameModesOrdering.Add(EGameModes.LastManStanding, LAST_MAN_STANDING);
        mGameModesOrdering.Add(EGameModes.Gladiator, GLADIATOR);
        mGameModesOrdering.Add(EGameModes.KillThemAll, KILL_THEM_ALL);
        mGameModesOrdering.Add(EGameModes.SoulHunter, SOUL_HUNTER);
        mGameModesOrdering.Add(EGameModes.ArmsRace, ARMS_RACE);
        mGameModesOrdering.Add(EGameModes.SerialKiller, SERIAL_KILLER);
        mGameModesOrdering.Add(EGameModes.Permadeath, PERMA);
    }

    /// <summary>
    /// Builds and returns a new list and does not reorder aCharacters; an empty input gives an
    /// empty list. Every registered mode has at least one key, so instructions[0] exists.
    /// </summary>
    public static System.Collections.Generic.List<OfflineCharacterData> GetSortedCharactersForGameMode(System.Collections.Generic.List<OfflineCharacterData> aCharacters, EGameModes aGameMode)
    {
        System.Collections.Generic.List<StatsOrder> instructions = mGameModesOrdering[aGameMode];
 
        System.Linq.IOrderedEnumerable<OfflineCharacterData> orderedChars;
        
        StatsOrder firstInstruction = instructions[0];
        
        if(firstInstruction.order == EOrderSide.Ascending)
        {
            // The identity key selector makes the whole character the key, so StatsComparer does
            // all the comparing.
            orderedChars = aCharacters.OrderBy(a => a, new StatsComparer(firstInstruction.stat));
        }
        else
        {
            orderedChars = aCharacters.OrderByDescending(a => a, new StatsComparer(firstInstruction.stat));
        }
        // Starts at 1 because entry 0 already set the primary order. Example for Grail: two
        // characters with 10 points each tie, so the one with 2 grail captures sorts ahead of the
        // one with 1.
        for(int i = 1; i < instructions.Count; i++)
        {
            StatsOrder order = instructions[i];
            if(order.order == EOrderSide.Ascending)
            {
                // Each comparer is created when ThenBy is called, so it keeps this iteration's
                // stat.
                orderedChars = orderedChars.ThenBy(a => a, new StatsComparer(order.stat));
            }
            else
            {
                orderedChars = orderedChars.ThenByDescending(a => a, new StatsComparer(order.stat));
            }
        }

        // The sort, and with it every StatsManager lookup, runs here.
        System.Collections.Generic.List<OfflineCharacterData> list = orderedChars.ToList();
        return list;
       
    }
}
