/*
 * Deck tied to a planet that also acts as an I2 Localization parameter source. Activating the deck
 * registers it with LocalizationManager and re-localizes all texts, so PLANET_NAME placeholders
 * resolve to this planet's name; deactivating it removes the registration. Destinations are read
 * from the points of the planet's map prefab.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Planet Deck", menuName = "60 Lanterix!/Event Editor/Planets/New Planet Deck")]
    public class PlanetDeck : Deck, I2.Loc.ILocalizationParamsManager
    {
        private const string PLANET_NAME_I2LOC_PARAM = "PLANET_NAME";
        [SerializeField, Tooltip("Unique id.")] private string _id;
        
        [SerializeField, Tooltip("Index used for landing animation")] 
        private int _planetIndex;
        [SerializeField]
        private float _landingFmodParameter;
        [SerializeField, Tooltip("Name of the planet.")] private LocalizedString _planetName;
        [SerializeField, Tooltip("Description of the planet.")] private LocalizedString _planetDescription;
        
        [SerializeField, Tooltip("Prefab that will be spawned when we'll land on the planet.")] 
        private MapController _mapPrefab;

        public LocalizedString PlanetName => _planetName;

        public string Id
        {
            get { return _id; }
        }

        public LocalizedString PlanetDescription
        {
            get { return _planetDescription; }
        }

        public MapController MapPrefab
        {
            get { return _mapPrefab; }
        }

        public float LandingFmodParameter
        {
            get { return _landingFmodParameter; }
        }

        public List<ExpeditionDestination> Destinations
        {
            get
            {
                // A new list is built on each access, so callers can change it without touching
                // the prefab; a map prefab must be assigned.
                List<ExpeditionDestination> destinations = new List<ExpeditionDestination>();
                for (int i = 0; i < _mapPrefab.MapPoints.Count; i++)
                {
                    destinations.Add(_mapPrefab.MapPoints[i].Destination);
                }

                return destinations;
            }
        }

        public int PlanetIndex
        {
            get { return _planetIndex; }
        }

        public void RegisterInI2Loc()
        {
            // The Contains check keeps the deck from being added twice and skips a full
            // re-localization when it is already registered.
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        public void UnregisterFromI2Loc()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public string GetParameterValue(string param)
        {
            if (param == PLANET_NAME_I2LOC_PARAM)
            {
                // The LocalizedString is converted implicitly to string here.
                return _planetName;
            }

            // Only PLANET_NAME is answered; every other name returns null.
            return null;
        }

        public override void SetActive(bool activate)
        {
            // The state is checked before base.SetActive changes it, so localization registration
            // follows only real transitions, matching the base method's own checks.
            if (activate && CurrentState != DeckState.ACTIVATED)
            {
               RegisterInI2Loc();
            }
            else if(!activate && CurrentState != DeckState.DEACTIVATED)
            {
                UnregisterFromI2Loc();
            }
            
            base.SetActive(activate);
        }
    }
}
