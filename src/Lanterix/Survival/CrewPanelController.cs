/*
 * Orders the crew panel so that living crew members come first and dead members and unused slots
 * come after them, with separators in between. UpdateCrewPanel shows one controller for each
 * character in the list and hides the rest. It puts the hidden controllers into the transform
 * buffer, starting from the last slot and moving backward. SortByDead then fills living members
 * from the front and dead members backward from where the hidden ones stopped. Finally it applies
 * the buffer as sibling order, with separators interleaved.
 */
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CrewPanelController : StarlogPanelController
    {
        [SerializeField]
        private StarlogCrewMemberController[] _crewMemberControllers;

        [SerializeField]
        private Transform[] _separators;
        private const int MAX_CHARACTER_COUNT = 4;
        /// <summary>
        /// Transforms in display order. Living members fill it from the front; dead and hidden ones
        /// fill it from the back.
        /// </summary>
        private Transform[] _crewMemberTransforms = new Transform[MAX_CHARACTER_COUNT];
        
        
        /// <summary>
        /// Last free buffer slot for dead members. It starts at 3 and counts down once for each
        /// hidden controller.
        /// </summary>
        private int _startDeadIndex;
        
        [SerializeField]
        private CharacterList _characterList;
        
        private void Awake()
        {
            UpdateCrewPanel();
        }

        public void UpdateCrewPanel()
        {
            _startDeadIndex = MAX_CHARACTER_COUNT-1;
            // Example with four controllers and three characters: controller 3 is hidden and
            // stored in slot 3, which leaves _startDeadIndex at 2.
            for (int i = 0; i < _crewMemberControllers.Length; i++)
            {
                if (i < _characterList.GetCharacterCount())
                {
                    _crewMemberControllers[i].gameObject.SetActive(true);
                    _crewMemberControllers[i].OnShow();
                }
                else
                {
                    _crewMemberControllers[i].gameObject.SetActive(false);
                    _crewMemberTransforms[_startDeadIndex] = _crewMemberControllers[i].transform;
                    _startDeadIndex -= 1;
                }
            }
            SortByDead();
        }

        private void SortByDead()
        {
            int alive = 0;
            int dead = _startDeadIndex;
            for (int i = 0; i < _crewMemberControllers.Length; i++)
            {
                // Hidden controllers also fail this test, but the inner check skips them because
                // UpdateCrewPanel already placed them.
                if (i < _characterList.GetCharacterCount() && _crewMemberControllers[i].IsCharacterAlive())
                {
                    _crewMemberTransforms[alive] = _crewMemberControllers[i].transform;
                    alive += 1;
                }
                else
                {
                    if(i < _characterList.GetCharacterCount()){
                        // Continuing the example, if controller 1 is dead, controllers 0 and 2
                        // take slots 0 and 1, and controller 1 takes slot 2.
                        _crewMemberTransforms[dead] = _crewMemberControllers[i].transform;
                        dead -= 1;
                    }
                    
                }
            }
            
            int crewIter = 0;
            int sepIter = 0;
            // Four transforms give seven positions. Even positions take crew transforms and odd
            // positions take separators 0 to 2.
            for (int i = 0; i < _crewMemberTransforms.Length *2-1; i++)
            {
                if (i % 2 == 0)
                {
                    _crewMemberTransforms[crewIter].SetSiblingIndex(i);
                    crewIter += 1;
                }
                else
                {
                    _separators[sepIter].SetSiblingIndex(i);
                    // Separator k is shown only when character k+1 exists in CharactersInGame, so
                    // no separator trails the last character.
                    _separators[sepIter].gameObject.SetActive((sepIter+1 < _characterList.CharactersInGame.Count));
                    sepIter += 1;
                }
            }
        }
    }
}
