/*
 * One deck entry pairs a survival event with a weight from 0 to 1. Deck skips entries weighted
 * below 0.001 when drawing and sums the remaining weights to pick one.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    public class SurvivalEventDeckArrayElement 
    {
        [SerializeField, Tooltip("Reference to the Survival Event that will be held inside this deck.")]
        private SurvivalEvent _survivalEvent;
        
        [SerializeField, Tooltip("Probability of the event to be chosen from the events inside this deck."), Range(0.0f, 1.0f)]
        private float _probability;
        
        [SerializeField, Tooltip("Should this event be locked for editing inside this deck?")]
        private bool _locked;
        
        public SurvivalEvent SurvivalEvent => _survivalEvent;
        public float Probability => _probability;
    }
}
