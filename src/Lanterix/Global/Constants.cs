/*
 * Shared compile-time constants: stat value bounds; item, attribute, need and status IDs; planet
 * names; and the string keys under which statistics and lists are recorded.
 */
namespace RG.Lanterix.Global
{
    /// <summary>
    /// Constants used globally, throughout this project. Feel free to add here any values that are not language-specific. This class contains: 
    /// Item IDs
    /// Character Attribute IDs
    /// Character Need IDs
    /// Character Status IDs
    /// Planet Names
    /// Tweaking Variables
    /// Decorative Variables
    /// 
    /// (If you create your own Constants class for where you use those values,
    /// Unity won't be able to use them for watching after loading of scene - and you'll be unhappy.
    /// so please put all the constants into this class.)
    /// </summary>
    public static class Constants
    {

        #region Controller Statistics Variables
        /// <summary>
        /// Stat values span 0 to 1, so STAT_RANGE evaluates to 1. Changing either bound updates
        /// STAT_RANGE at compile time.
        /// </summary>
        public const float MIN_STAT_VALUE = 0f;
        public const float MAX_STAT_VALUE = 1f;
        public const float STAT_RANGE = MAX_STAT_VALUE - MIN_STAT_VALUE;

        #endregion

        #region Item IDs
        /// <summary>
        /// These are const, so each value is compiled into every assembly that references it.
        /// Changing a value requires recompiling those assemblies.
        /// </summary>
        public const string SOCK_ITEM_ID = "item_sock";
        public const string SOUP_ITEM_ID = "item_food";
        public const string MEDKIT_ITEM_ID = "item_medkit";
        public const string WATER_ITEM_ID = "item_water";

        #endregion

        #region Character ID
        /// <summary>
        /// Attribute IDs share the attr_ prefix, need IDs the need_ prefix and status IDs the
        /// status_ prefix.
        /// </summary>
        public const string AGILITY_ID = "attr_agl";
        public const string STRENGTH_ID = "attr_str";
        public const string INTELLIGENCE_ID = "attr_int";
        
        public const string HEALTH_ID = "need_health";
        public const string HUNGER_ID = "need_hunger";
        public const string SANITY_ID = "need_sanity";
        public const string MORALE_ID = "need_morale";
        public const string ON_EXPEDITION_ID = "status_onexpedition";
        public const string SOULMATE_STATUS_ID = "status_soulmate";

        #endregion

        #region Planet IDs
        /// <summary>
        /// Planets are numbered 1 to 3, and the per-planet stats keys below use the same numbering.
        /// </summary>
        public const string PLANET1_NAME = "Planet1";
        public const string PLANET2_NAME = "Planet2";
        public const string PLANET3_NAME = "Planet3";
        #endregion

        #region Stats variables

        /// <summary>
        /// For the stats keys, the stored string often differs from the constant name. For example,
        /// EATEN_SOUP is EatenSoupRations and TEST_MADE is TestsMade. Look up a key through its
        /// constant rather than guessing the string.
        /// </summary>
        public const string SURVIVED_DAYS = "SurvivedDays";
        public const string DAYS_IN_SPACE = "DaysInSpace";
        public const string DAYS_ON_PLANET1 = "DaysOnPlanet1";
        public const string DAYS_ON_PLANET2 = "DaysOnPlanet2";
        public const string DAYS_ON_PLANET3 = "DaysOnPlanet3";
        public const string DAYS_ON_ALL_PLANET =  "DaysOnAllPlanet";
        public const string DEAD_IN_SPACE = "DeadInSpace";
        public const string CRAFTED_ITEMS = "CraftedItems";
	public const string RECYCLED_ITEMS = "RecycledItems";
        public const string REPAIRED_ITEMS = "RepairedItems";
        public const string UPGRADED_ITEMS = "UpgradedItems";
        public const string UPGRADED_SYSTEMS = "UpgradedSystems";
        public const string EATEN_SOUP = "EatenSoupRations";
        public const string USED_SOCK_PUPPETS = "UsedSockPuppets";
        public const string USED_MEDKIT = "UsedMedkit";
        public const string CRAFTED_SOCK_PUPPETS = "CraftedSockPuppets";
        public const string EXPEDITIONS_MADE = "ExpeditionsMade";
        public const string EXPEDITIONS_SUCCESSFUL = "ExpeditionsSuccessful";
        public const string ITEMS_COLLECTED_ON_EXPEDITIONS = "ItemsCollectedOnExpeditions";
        public const string ITEMS_COLLECTED_IN_SCAVENGE_MODE = "ItemsCollectedInScavengeMode";
        /// <summary>
        /// Several key strings are plural where the constant name is singular. For example,
        /// CHARACTER_PERISHED_IN_SURVIVAL_MODE maps to CharactersPerishedInSurvivalMode and
        /// TEST_CREW_MADE maps to TestsCrewMade.
        /// </summary>
        public const string CHARACTER_PERISHED_IN_SURVIVAL_MODE = "CharactersPerishedInSurvivalMode";
        public const string TEST_MADE = "TestsMade";
        public const string TEST_PASSED = "TestsPassed";
        public const string TEST_CREW_MADE = "TestsCrewMade";
        public const string TEST_CREW_PASSED = "TestsCrewPassed";
        public const string TEST_STRENGTH_MADE = "TestsStrengthMade";
        public const string TEST_STRENGTH_PASSED = "TestsStrengthPassed";
        public const string TEST_AGILITY_MADE = "TestsAgilityMade";
        public const string TEST_AGILITY_PASSED = "TestsAgilityPassed";
        public const string TEST_WITS_MADE = "TestsWitsMade";
        public const string TEST_WITS_PASSED = "TestsWitsPassed";
        public const string SOULMATES_FOUNDED = "SoulmatesFounded";
        public const string SCAVENGED_SOUPS = "ScavengedSoups";
        public const string SCAVENGED_ITEMS = "ScavengedItems";
        public const string SUCCESSFUL_EVACUATIONS = "SuccessfulEvacuations";
        public const string TOTAL_TRY_EVACUATIONS = "TotalTryEvacuations";
        public const string TOTAL_CHARACTERS_DEAD_ON_SCAVENGE = "TotalCharactersDeadOnScavenge";

        /// <summary>
        /// Per-planet destination keys follow the PlanetN_dst pattern, and their discovered
        /// counterparts follow PlanetN_dst_discovered.
        /// </summary>
        public const string PLANET1_DST_LIST = "Planet1_dst";
        public const string PLANET2_DST_LIST = "Planet2_dst";
        public const string PLANET3_DST_LIST = "Planet3_dst";
        public const string PLANET1_DST_DISCOVERED = "Planet1_dst_discovered";
        public const string PLANET2_DST_DISCOVERED = "Planet2_dst_discovered";
        public const string PLANET3_DST_DISCOVERED = "Planet3_dst_discovered";

        /// <summary>
        /// Per-planet endings keys, using the same 1 to 3 numbering as the planet names.
        /// </summary>
        public const string PLANET1_ENDINGS = "Planet1Endings";
        public const string PLANET2_ENDINGS = "Planet2Endings";
        public const string PLANET3_ENDINGS = "Planet3Endings";

        /// <summary>
        /// Keys for the lists of unique upgraded item and system IDs. They are distinct from the
        /// UPGRADED_ITEMS and UPGRADED_SYSTEMS keys.
        /// </summary>
        public const string UNIQUE_UPGRADED_ITEM_LIST = "UniqueUpgradedItemList";
        public const string UNIQUE_UPGRADED_SYSTEM_LIST = "UniqueUpgradedSystemList";
        
        /// <summary>
        /// Key for the list of scavenged item IDs, separate from the SCAVENGED_ITEMS key.
        /// </summary>
        public const string SCAVENGED_ITEMS_IDS = "ScavengedItemsIDs";

        #endregion
        #region Tweaker Variables

        #endregion

        #region Decorative Variables

        #endregion

        #region Action parameters
        #endregion

    }
}
