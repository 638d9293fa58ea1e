/*
 * Keeps the grouped mission lists, the loading-screen sprite and the currently selected mission as
 * an asset, and saves only that selection through the save event. When enabled, it sets the
 * selection to the survival mission and registers itself with the save event, which later calls
 * Serialize, Deserialize and ResetData. Both medal helpers walk every mission in every list. One
 * sums the medals already achieved, and the other counts how many medals the goals could award,
 * keyed by medal name, so callers can compare the two.
 */
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New Mission Manager Data")]
    public class MissionManagerData : RGScriptableObject, ISaveable
    {
        /// <summary>
        /// Save event this asset registers with. It also resolves saved mission IDs back to Mission
        /// objects in Deserialize and supplies the save version that ResetData reads.
        /// </summary>
        [SerializeField]
        private SaveEvent _saveEvent;
        private const string PREFIX = "mmd";
        [SerializeField]
        private List<MissionList> _missionsLists;
        [SerializeField]
        private Sprite _loadingScreen;
        
        [Tooltip( "Field is required for backward compatibility" )]
        [SerializeField]
        private Mission _survivalMission;
        [SerializeField]
        private Mission _currentMission;

        private string _id;
        
        public Sprite LoadingScreen
        {
            get { return _loadingScreen; }
            set { _loadingScreen = value; }
        }

        public Mission CurrentMission
        {
            get { return _currentMission; }
            set { _currentMission = value; }
        }
        
        /// <summary>
        /// Adds up achieved medals per key across all missions. For example, missions reporting
        /// {gold 1} and {gold 2, silver 1} give gold 3 and silver 1. With no lists or no missions,
        /// the result is an empty dictionary.
        /// </summary>
        public Dictionary<string, int> GetMedalsStats()
        {
            var tempMedals = new Dictionary<string, int>();

            for ( var j = 0; j < _missionsLists.Count; j++ )
            {
                for ( var i = 0; i < _missionsLists[j].Missions.Count; i++ )
                {
                    var tempMission = _missionsLists[j].Missions[i];

                    foreach ( var medalCount in tempMission.GetNumberOfAchievedMedals() )
                    {
                        if ( tempMedals.ContainsKey( medalCount.Key ) )
                        {
                            tempMedals[medalCount.Key] += medalCount.Value;
                        }
                        else
                        {
                            tempMedals.Add( medalCount.Key, medalCount.Value );
                        }
                    }
                }
            }

            return tempMedals;
        }
        
        /// <summary>
        /// Counts one per goal under the name of its medal asset, so a mission with three goals,
        /// two of them awarding a medal named Gold, adds 2 to Gold. Every goal needs a Medal
        /// assigned, because its name is read directly.
        /// </summary>
        public Dictionary<string, int> GetTotalMedalsCount()
        {
            var tempMedals = new Dictionary<string, int>();

            for ( var j = 0; j < _missionsLists.Count; j++ )
            {
                for ( var i = 0; i < _missionsLists[j].Missions.Count; i++ )
                {
                    var tempMission = _missionsLists[j].Missions[i];
                    
                    for ( var k = 0; k < tempMission.Goals.Count; k++ )
                    {
                        if ( tempMedals.ContainsKey( tempMission.Goals[k].Medal.name ) )
                        {
                            tempMedals[tempMission.Goals[k].Medal.name]++;
                        }
                        else
                        {
                            tempMedals.Add( tempMission.Goals[k].Medal.name, 1 );
                        }
                    }
                }
            }

            return tempMedals;
        }

        /// <summary>
        /// Flattens the lists into a new list, in list order and then mission order. A mission
        /// placed in two lists appears twice.
        /// </summary>
        public List<Mission> GetAllMissions()
        {
            var allMissions = new List<Mission>();
            for ( var j = 0; j < _missionsLists.Count; j++ )
            {
                for ( var i = 0; i < _missionsLists[j].Missions.Count; i++ )
                {
                    allMissions.Add( _missionsLists[j].Missions[i] );
                }
            }

            return allMissions;
        }

        /// <summary>
        /// Runs when the asset is enabled, so without a saved selection the current mission is the
        /// survival mission.
        /// </summary>
        private void OnEnable()
        {
            _currentMission = _survivalMission;
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Wraps the ID in an object because JsonUtility cannot serialize a bare string. A null
        /// current mission is stored as an empty value.
        /// </summary>
        public string Serialize()
        {
            StringWrapper temp = new StringWrapper();
            temp.Value = ( _currentMission != null ) ? _currentMission.ID : string.Empty;
            return JsonUtility.ToJson( temp );
        }

        public void Deserialize( string jsonData )
        {
            StringWrapper temp = JsonUtility.FromJson<StringWrapper>( jsonData );

            // An empty or missing value leaves the current mission unchanged, which keeps the
            // survival default set in OnEnable.
            if ( !string.IsNullOrEmpty( temp.Value ) )
            {
                // The referenced object must be a Mission, since any other type makes this cast
                // throw an InvalidCastException.
                _currentMission = (Mission)_saveEvent.GetReferenceObjectByID( temp.Value );
            }
        }

        public void Register()
        {
            _saveEvent.RegisterListener( this );
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener( this );
        }

        /// <summary>
        /// Save identity comes from the inherited Guid, and GuidPrefix supplies its prefix.
        /// </summary>
        public string ID { get { return Guid; } }
        public Mission SurvivalMission
        {
            get { return _survivalMission; }
        }

        public void ResetData()
        {
            // Save versions up to 2 fall back to the survival mission, while later versions clear
            // the selection. So version 2 gives the survival mission and version 3 gives null.
            _currentMission = _saveEvent.SaveVersion <= 2 ? _survivalMission : null;
        }

        public override string GuidPrefix { get { return PREFIX; } }
    }
}
