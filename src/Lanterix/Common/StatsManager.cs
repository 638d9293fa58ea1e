/*
 * Records gameplay statistics for the current run as typed entry lists, each entry stamped with
 * the day and an on-planet flag. It also feeds selected events into the persistent GlobalStats
 * counters. Each Add method stamps its entry through AddDayToEntry and appends it to a list. When
 * CanAddToGlobalStat allows (not the tutorial and no ongoing mission), it also updates named
 * counters or list stats. The Get…Stat methods recompute summaries from the entry lists. The lists
 * are saved as JSON through the SaveEvent and cleared when the singleton wakes.
 */
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
	public class StatsManager : MonoBehaviour, ISaveable {

		/// <summary>
		/// A system upgraded to exactly this level joins the UniqueUpgradedSystemList stat.
		/// </summary>
		protected const int MAX_SYSTEM_LEVEL = 3;
		/// <summary>
		/// Combined with the GameObject name to form this manager's save ID.
		/// </summary>
		private const string STATS_MANAGER_ID = "MB_StatsManager_";

		/// <summary>
		/// Set by the first instance to wake, or found by a scene search in the Instance getter.
		/// </summary>
		private static StatsManager _instance;
		[SerializeField] protected AchievementList _achievementList;
		[SerializeField] protected GoalsList _goalList;
		[SerializeField] protected GlobalStats _globalStats;
		[SerializeField] protected SaveEvent _saveEvent;
		[SerializeField] protected GlobalBoolVariable _isTutorial;
		[SerializeField] protected SurvivalData _survivalData;
		[SerializeField] protected GlobalIntVariable _expeditionsMadeVariable;
		[SerializeField] protected GlobalIntVariable _expeditionsSuccessfulVariable;
		
		[SerializeField] private List<CharacterStatusChangeStatsEntry> _characterStatusChangeStatsEntries =
			new List<CharacterStatusChangeStatsEntry>();
		[SerializeField] private List<ExpeditionStatsEntry> _expeditionStatsEntries = new List<ExpeditionStatsEntry>();
		[SerializeField] private List<EventStatsEntry> _eventStatsEntries = new List<EventStatsEntry>();
		[SerializeField] private List<ShipSystemUpgradeStatsEntry> _systemUpgradeStatsEntries = new List<ShipSystemUpgradeStatsEntry>();
		[SerializeField] private List<CraftingStatsEntry> _craftingStatsEntries = new List<CraftingStatsEntry>();
		[SerializeField] private List<TestStatsEntry> _testStatsEntries = new List<TestStatsEntry>();
		[SerializeField] private List<NeedStatsEntry> _needStatsEntries = new List<NeedStatsEntry>();
		[SerializeField] private List<RationingStatsEntry> _rationingStatsEntries = new List<RationingStatsEntry>();
		[SerializeField] private List<ItemCollectedStatsEntry> _itemCollectedStatsEntries = new List<ItemCollectedStatsEntry>();
		[SerializeField] private List<AvailableDestinationsChangeStatsEntry> _availableDestinationsStatsEntries = new List<AvailableDestinationsChangeStatsEntry>();
		[SerializeField] private List<YesNoDecisionStatsEntry> _yesNoDecisionStatsEntries = new List<YesNoDecisionStatsEntry>();

		/// <summary>
		/// Falls back to a scene search when unset; if no StatsManager exists, it logs an error and
		/// returns null.
		/// </summary>
		public static StatsManager Instance {
			get {
				if (_instance == null) {
					FindInstanceInScene();
				}

				return _instance;
			}
		}

		private static void FindInstanceInScene() {
			_instance = FindObjectOfType<StatsManager>();
			if (_instance == null) {
				Debug.LogError($"No {nameof(StatsManager)} in scene!");
			}
		}

		/// <summary>
		/// Reads the tutorial flag and MissionManager on each call, so both must be available. This
		/// gates only global stats; entry lists are always appended.
		/// </summary>
		protected virtual bool CanAddToGlobalStat() {
			return !_isTutorial.Value && !MissionManager.Instance.IsMissionOngoing();
		}

		/// <summary>
		/// Returns value of global stat for given ID
		/// </summary>
		/// <param name="id">ID of stat</param>
		public virtual int GetGlobalData(string id) {
			// Returns 0 with a warning for unknown ids, and the number of entries for list stats.
			return _globalStats.GetData(id);
		}
		
		/// <summary>
		/// Adds value to global stat for given ID
		/// </summary>
		/// <param name="id">ID of stat</param>
		/// <param name="data">Value not current value!</param>
		public virtual void AddGlobalData(string id, int data) {
			// Counters whose names are unknown to the GlobalStats asset are ignored there even
			// when this gate passes.
			if (CanAddToGlobalStat()) {
				_globalStats.AddData(id, data);
			}
		}
		
		/// <summary>
		/// Adds value to list type global stat for given ID. If such value exists in list does nothing
		/// </summary>
		/// <param name="id">ID of stat</param>
		/// <param name="data">Value for list not current value!</param>
		public virtual void AddGlobalDataToList(string id, string data) {
			if (CanAddToGlobalStat()) {
				_globalStats.AddDataToList(id, data);
			}
		}

		public List<ShipSystemUpgradeStatsEntry> SystemUpgradeEntries => _systemUpgradeStatsEntries;
		public List<NeedStatsEntry> NeedStatsEntries => _needStatsEntries;
		public List<RationingStatsEntry> RationingStatsEntries => _rationingStatsEntries;
		public List<ItemCollectedStatsEntry> ItemCollectedStatsEntries => _itemCollectedStatsEntries;
		public List<CharacterStatusChangeStatsEntry> CharacterStatusChangeStatsEntries => _characterStatusChangeStatsEntries;
		public List<ExpeditionStatsEntry> ExpeditionStatsEntries => _expeditionStatsEntries;
		public List<AvailableDestinationsChangeStatsEntry> AvailableDestinationsStatsEntries => _availableDestinationsStatsEntries;
		public List<EventStatsEntry> EventStatsEntries => _eventStatsEntries;
		public List<CraftingStatsEntry> CraftingStatsEntries => _craftingStatsEntries;
		public List<TestStatsEntry> TestStatsEntries => _testStatsEntries;
		public List<YesNoDecisionStatsEntry> YesNoDecisionStatsEntries => _yesNoDecisionStatsEntries;

		/// <summary>
		/// Writes only global stats and keeps no entry. TotalTryEvacuations grows by 1 per call
		/// whatever the outcome. Repeated item ids collapse in the ScavengedItemsIDs set.
		/// </summary>
		public void AddScavengeStats(ScavengeEntry entry) {
			if (!CanAddToGlobalStat()) {
				return;
			}
			_globalStats.AddData("ScavengedSoups", entry.TotalSoups);
			_globalStats.AddData("ScavengedItems", entry.TotalItems);
			_globalStats.AddData("TotalTryEvacuations", 1);
			if (entry.IsSuccessful) {
				_globalStats.AddData("SuccessfulEvacuations", 1);
			}
			_globalStats.AddData("TotalCharactersDeadOnScavenge", entry.LeftForDead);
			if (entry.ItemsIds != null) {
				foreach (string itemsId in entry.ItemsIds) {
					_globalStats.AddDataToList("ScavengedItemsIDs", itemsId);
				}
			}
		}
		
		public void AddDayToEntry(StatsEntry entry) {
			// Needs the EndOfDayManager and ExpeditionManager singletons, and overwrites any Day
			// or OnPlanet value already on the entry.
			entry.Day = EndOfDayManager.Instance.AcutalDay;
			entry.OnPlanet = ExpeditionManager.Instance.IsOnPlanet;
		}

		public void AddRationingStatsEntry(RationingStatsEntry entry) {
			AddDayToEntry(entry);
			RationingStatsEntries.Add(entry);
		}

		public void AddAvailableDestinationsChangeStatsEntry(AvailableDestinationsChangeStatsEntry entry) {
			AddDayToEntry(entry);
			AvailableDestinationsStatsEntries.Add(entry);
			if (entry.Planet != null) {
				// The key comes from the planet asset's name, so a planet named Alpha uses
				// "Alpha_dst_discovered".
				string planetDstAchievementKey = $"{entry.Planet.name}_dst_discovered";
				// Keeps the highest value seen. If 2 is stored and the entry reports 5, 3 is added
				// and the stat becomes 5. A later report of 4 changes nothing. The tutorial and
				// mission gate still applies through AddGlobalData.
				if (GetGlobalData(planetDstAchievementKey) < entry.AvailableDestinations) {
					AddGlobalData(planetDstAchievementKey, entry.AvailableDestinations - GetGlobalData(planetDstAchievementKey));
				}
			}
		}

		public void AddNeedStatsEntry(NeedStatsEntry entry) {
			AddDayToEntry(entry);
			NeedStatsEntries.Add(entry);
		}
		
		public void AddSystemUpgradeStatsEntry(ShipSystemUpgradeStatsEntry entry) {
			AddDayToEntry(entry);
			SystemUpgradeEntries.Add(entry);
			if (CanAddToGlobalStat()) {
				// UpgradedSystems counts every upgrade, but only an upgrade to MAX_SYSTEM_LEVEL
				// adds the system id to the unique set.
				if (entry.SystemLevel == MAX_SYSTEM_LEVEL) {
					_globalStats.AddDataToList("UniqueUpgradedSystemList", entry.ShipSystemId);
				}
				_globalStats.AddData("UpgradedSystems", 1);
			}
		}

		public void AddCharacterStatusChangeStatsEntry(CharacterStatusChangeStatsEntry entry) {
			AddDayToEntry(entry);
			CharacterStatusChangeStatsEntries.Add(entry);
		}
		
		public void AddExpeditionStatsEntry(ExpeditionStatsEntry entry) {
			AddDayToEntry(entry);
			ExpeditionStatsEntries.Add(entry);
			if (CanAddToGlobalStat()) {
				// ExpeditionsMade grows by 1 per entry, and ExpeditionsSuccessful only when the
				// entry is successful.
				_globalStats.AddData("ExpeditionsMade", 1);
				if (entry.IsSuccessful) {
					_globalStats.AddData("ExpeditionsSuccessful", 1);
				}

				// The variables move only when a subclass enables this, and they are written
				// through SetValue as the old value plus one.
				if (CanAddExpeditionEntryToVariables()) {
					_expeditionsMadeVariable.SetValue(_expeditionsMadeVariable.Value + 1);
					if (entry.IsSuccessful) {
						_expeditionsSuccessfulVariable.SetValue(_expeditionsSuccessfulVariable.Value + 1);
					}
				}

				// Adds the number of items taken, so IdsOfItemsTaken must not be null.
				// AddItemCollectedStatsEntry with FromExpedition set adds 1 to this same counter.
				_globalStats.AddData("ItemsCollectedOnExpeditions", entry.IdsOfItemsTaken.Count);
			}
		}

		/// <summary>
		/// Returns false here, so the base class never updates the expedition variables; subclasses
		/// can override it.
		/// </summary>
		protected virtual bool CanAddExpeditionEntryToVariables() {
			return false;
		}

		public void AddEventStatsEntry(EventStatsEntry entry) {
			AddDayToEntry(entry);
			EventStatsEntries.Add(entry);
		}

		public void AddCraftingStatsEntry(CraftingStatsEntry entry) {
			AddDayToEntry(entry);
			CraftingStatsEntries.Add(entry);
			if (CanAddToGlobalStat()) {
				// Crafting the sock item adds to CraftedSockPuppets and also to CraftedItems
				// through the check below.
				if (entry.CraftedItemId == "item_sock" && entry.Action == EPlannedCraftingAction.CRAFT) {
					_globalStats.AddData("CraftedSockPuppets", 1);
				}
				if (entry.Action == EPlannedCraftingAction.CRAFT) {
					_globalStats.AddData("CraftedItems", 1);
				}
				if (entry.Action == EPlannedCraftingAction.RECYCLE) {
					_globalStats.AddData("RecycledItems", 1);
				}
				if (entry.Action == EPlannedCraftingAction.REPAIR) {
					_globalStats.AddData("RepairedItems", 1);
				}
				if (entry.Action == EPlannedCraftingAction.UPGRADE) {
					// Every upgrade counts, while the item id enters the unique set only once.
					_globalStats.AddData("UpgradedItems", 1);
					_globalStats.AddDataToList("UniqueUpgradedItemList", entry.CraftedItemId);
				}
			}
		}

		public void AddItemCollectedStatsEntry(ItemCollectedStatsEntry entry) {
			AddDayToEntry(entry);
			// Each collected item adds 1 to exactly one of the two counters, depending on
			// FromExpedition.
			if (CanAddToGlobalStat()) {
				if (entry.FromExpedition) {
					_globalStats.AddData("ItemsCollectedOnExpeditions", 1);
				} else {
					_globalStats.AddData("ItemsCollectedInScavengeMode", 1);
				}
			}
			ItemCollectedStatsEntries.Add(entry);
		}
		
		public void AddYesNoDecisionStatsEntry(YesNoDecisionStatsEntry entry) {
			AddDayToEntry(entry);
			YesNoDecisionStatsEntries.Add(entry);
		}
		
		public void AddTestStatsEntry(TestStatsEntry entry) {
			AddDayToEntry(entry);
			TestStatsEntries.Add(entry);
			
			if (CanAddToGlobalStat()) {
				// The counters are independent. A passed crew test on "attr_str" adds 1 to
				// TestsMade, TestsPassed, TestsCrewMade, TestsCrewPassed, TestsStrengthMade and
				// TestsStrengthPassed. Other attribute ids change only the general and crew
				// counters.
				_globalStats.AddData("TestsMade", 1);
				if (entry.IsPassed) {
					_globalStats.AddData("TestsPassed", 1);
				}

				if (entry.IsCrewTest) {
					_globalStats.AddData("TestsCrewMade", 1);
					if (entry.IsPassed) {
						_globalStats.AddData("TestsCrewPassed", 1);
					}
				}
				if (entry.TestedAttributeId == "attr_agl") {
					_globalStats.AddData("TestsAgilityMade", 1);
					if (entry.IsPassed) {
						_globalStats.AddData("TestsAgilityPassed", 1);
					}
				}
				if (entry.TestedAttributeId == "attr_int") {
					_globalStats.AddData("TestsWitsMade", 1);
					if (entry.IsPassed) {
						_globalStats.AddData("TestsWitsPassed", 1);
					}
				}
				if (entry.TestedAttributeId == "attr_str") {
					_globalStats.AddData("TestsStrengthMade", 1);
					if (entry.IsPassed) {
						_globalStats.AddData("TestsStrengthPassed", 1);
					}
				}
			}
		}

		// Use in info items only
		public float GetSoupConsumedStat() {
			// Counts rationing entries for "item_food" and scales the count by the item's
			// ConsumeRatio, so 4 entries at ratio 0.5 give 2.0. Each ItemId must be non-null, and
			// the item must be a ConsumableRemedium or the cast throws.
			int soupConsumedCount = 0;
			for (int i = 0; i < RationingStatsEntries.Count; i++) {
				if (RationingStatsEntries[i].ItemId.Equals("item_food")) {
					soupConsumedCount++;
				}
			}
			float soupConsumeRatio = ((ConsumableRemedium) ItemManager.Instance.GetItem("item_food")).StaticData.ConsumeRatio;
			return soupConsumedCount * soupConsumeRatio;
		}
		
		// Use in info items only
		public float GetWaterConsumedStat() {
			// Works the same way as the soup stat, using the ratio of "item_water".
			int waterConsumedCount = 0;
			for (int i = 0; i < RationingStatsEntries.Count; i++) {
				if (RationingStatsEntries[i].ItemId.Equals("item_water")) {
					waterConsumedCount++;
				}
			}
			float waterConsumeRatio = ((ConsumableRemedium) ItemManager.Instance.GetItem("item_water")).StaticData.ConsumeRatio;
			return waterConsumedCount * waterConsumeRatio;			
		}
		
		// Use in info items only
		public int GetMedkitsUsedStat() {
			// Counts medkit rationing entries one per entry, with no ratio applied.
			int medKitsUsed = 0;
			for (int i = 0; i < RationingStatsEntries.Count; i++) {
				if (RationingStatsEntries[i].ItemId.Equals("item_medkit")) {
					medKitsUsed++;
				}
			}
			return medKitsUsed;
		}
		
		// Use in info items only
		public int GetSockPuppetsUsedStat() {
			int sockPuppetsUsed = 0;
			for (int i = 0; i < RationingStatsEntries.Count; i++) {
				if (RationingStatsEntries[i].ItemId.Equals("item_sock")) {
					sockPuppetsUsed++;
				}
			}
			return sockPuppetsUsed;
		}
		
		// Use in info items only
		public int GetSuccessfulExpeditionCountStat() {
			// Counts entries flagged successful, whichever destination they had.
			int expeditionsSuccessful = 0;
			for (int i = 0; i < ExpeditionStatsEntries.Count; i++) {
				if (ExpeditionStatsEntries[i].IsSuccessful) {
					expeditionsSuccessful++;
				}
			}
			return expeditionsSuccessful;
		}
		
		// Use in info items only
		public int GetExpeditionCountStat() {
			// Counts every recorded expedition, successful or not.
			return ExpeditionStatsEntries.Count;
		}

		// Use in info items only
		public int GetSuccessfulExpeditionsWithUniqueDestinationsCountStat() {
			// Counts distinct destinations among successful expeditions only. Successful A, A, B
			// plus a failed C give 2.
			List<string> differentDestination = new List<string>();
			for (int i = 0; i < _expeditionStatsEntries.Count; i++) {
				if (_expeditionStatsEntries[i].IsSuccessful && !differentDestination.Contains(_expeditionStatsEntries[i].DestinationId)) {
					differentDestination.Add(_expeditionStatsEntries[i].DestinationId);
				}
			}
			return differentDestination.Count;
		}

		// Use in info items only
		public int GetItemsCollectedOnExpeditionsCountStat() {
			// Sums the items taken across all expeditions, including failed ones.
			int itemsCollected = 0;
			for (int i = 0; i < ExpeditionStatsEntries.Count; i++) {
				itemsCollected += ExpeditionStatsEntries[i].IdsOfItemsTaken.Count;
			}
			return itemsCollected;
		}
		
		// Use in info items only
		public int GetItemsCraftedCountStat() {
			// Counts only CRAFT actions; upgrades and recycling have their own counts below.
			int itemsCrafted = 0;
			for (int i = 0; i < CraftingStatsEntries.Count; i++) {
				if (CraftingStatsEntries[i].Action == EPlannedCraftingAction.CRAFT) {
					itemsCrafted++;
				}
			}
			return itemsCrafted;
		}
		
		// Use in info items only
		public int GetItemsUpgradedCountStat() {
			int itemsUpgrades = 0;
			for (int i = 0; i < CraftingStatsEntries.Count; i++) {
				if (CraftingStatsEntries[i].Action == EPlannedCraftingAction.UPGRADE) {
					itemsUpgrades++;
				}
			}
			return itemsUpgrades;
		}

		// Use in info items only
		public int GetItemsRecycledCountStat() {
			int itemsRecycled = 0;
			for (int i = 0; i < CraftingStatsEntries.Count; i++) {
				if (CraftingStatsEntries[i].Action == EPlannedCraftingAction.RECYCLE) {
					itemsRecycled++;
				}
			}
			return itemsRecycled;
		}

		// Use in info items only
		public int GetDaysSurvivedStat() {
			// Reads the day from SurvivalData rather than from the entries; returns 0 with a
			// warning when none is assigned.
			if (_survivalData != null) {
				return _survivalData.CurrentDay;
			}
			Debug.LogWarning("No Survival Data set up in StatsManager");
			return 0;
		}
		
		// Use in info items only
		public int GetYesDecisionCountStat() {
			int yesDecisions = 0;
			for (int i = 0; i < YesNoDecisionStatsEntries.Count; i++) {
				if (YesNoDecisionStatsEntries[i].YesDecision) {
					yesDecisions++;
				}
			}
			return yesDecisions;
		}
		
		// Use in info items only
		public int GetNoDecisionCountStat() {
			// Counts entries whose YesDecision is false, so the yes count plus this count equals
			// the total entries.
			int noDecisions = 0;
			for (int i = 0; i < YesNoDecisionStatsEntries.Count; i++) {
				if (!YesNoDecisionStatsEntries[i].YesDecision) {
					noDecisions++;
				}
			}
			return noDecisions;
		}

		private void Awake() {
			if (_instance == null) {
				_instance = this;
			}
			// Only the registered singleton clears its lists. Another StatsManager keeps its
			// serialized entries but still registers for saving in OnEnable.
			if (_instance == this) {
				ResetData();
			}
		}

		public void OnEnable() {
			RegisterDevToolsCommands();
			// Registration happens on every enable, while Unregister runs only in OnDestroy, so a
			// disabled manager stays listening.
			Register();
		}

		public void OnDisable() {
			UnregisterDevToolsCommands();
		}

		private void OnDestroy() {
			Unregister();
		}

		private void RegisterDevToolsCommands() {
		}

		private void UnregisterDevToolsCommands() {
		}

		public string Serialize() {
			StatsManagerWrapper wrapper = new StatsManagerWrapper {
				CharacterStatusChangeStatsEntries = _characterStatusChangeStatsEntries,
				ExpeditionStatsEntries = _expeditionStatsEntries,
				EventStatsEntries = _eventStatsEntries,
				SystemUpgradeStatsEntries = _systemUpgradeStatsEntries,
				CraftingStatsEntries = _craftingStatsEntries,
				TestStatsEntries = _testStatsEntries,
				NeedStatsEntries = _needStatsEntries,
				RationingStatsEntries = _rationingStatsEntries,
				ItemCollectedStatsEntries = _itemCollectedStatsEntries,
				AvailableDestinationsChangeStatsEntries = _availableDestinationsStatsEntries,
				YesNoDecisionStatsEntries = _yesNoDecisionStatsEntries
			};
			// The entry lists are passed by reference, so the JSON reflects their contents at the
			// moment of the call.
			return JsonUtility.ToJson(wrapper);
		}

		public void Deserialize(string jsonData) {
			StatsManagerWrapper wrapper = JsonUtility.FromJson<StatsManagerWrapper>(jsonData);
			// Each list is replaced by the loaded one rather than filled, so list references
			// callers took from the properties earlier no longer follow the current data.
			_characterStatusChangeStatsEntries = wrapper.CharacterStatusChangeStatsEntries;
			_expeditionStatsEntries = wrapper.ExpeditionStatsEntries;
			_eventStatsEntries = wrapper.EventStatsEntries;
			_systemUpgradeStatsEntries = wrapper.SystemUpgradeStatsEntries;
			_craftingStatsEntries = wrapper.CraftingStatsEntries;
			_testStatsEntries = wrapper.TestStatsEntries;
			_needStatsEntries = wrapper.NeedStatsEntries;
			_rationingStatsEntries = wrapper.RationingStatsEntries;
			_itemCollectedStatsEntries = wrapper.ItemCollectedStatsEntries;
			_availableDestinationsStatsEntries = wrapper.AvailableDestinationsChangeStatsEntries;
			_yesNoDecisionStatsEntries = wrapper.YesNoDecisionStatsEntries;
		}

		public void Register() {
			// Unlike GlobalStats there is no null check, so _saveEvent must be assigned.
			_saveEvent.RegisterListener(this);
		}

		public void Unregister() {
			_saveEvent.UnregisterListener(this);
		}

		/// <summary>
		/// Two managers on objects with the same name get the same save ID.
		/// </summary>
		public string ID => STATS_MANAGER_ID + name;

		public void ResetData() {
			// Clears only this run's entry lists; the persistent GlobalStats values are left
			// untouched.
			_characterStatusChangeStatsEntries.Clear();
			_expeditionStatsEntries.Clear();
			_eventStatsEntries.Clear();
			_systemUpgradeStatsEntries.Clear();
			_craftingStatsEntries.Clear();
			_testStatsEntries.Clear();
			_needStatsEntries.Clear();
			_rationingStatsEntries.Clear();
			_itemCollectedStatsEntries.Clear();
			_availableDestinationsStatsEntries.Clear();
			_yesNoDecisionStatsEntries.Clear();
		}
	}
}
