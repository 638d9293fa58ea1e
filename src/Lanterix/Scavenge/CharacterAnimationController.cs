/*
 * Drives a sprite character's Animator from input passed in through SetInput. Each frame, unless a
 * jump has started or a catch is still playing, UpdateState derives speed and state and flips the
 * sprite when side-facing. UpdateAnimator then chooses Front, Side or Back, fires the Catch
 * trigger and sets Speed. UpdateState reads the side chosen by the previous frame's
 * UpdateAnimator, because it runs first.
 */
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
public class CharacterAnimationController : MonoBehaviour {
    private Animator _animator;
    private SpriteRenderer _spriteRenderer;

    private CharacterState _currentState;

    private CharacterStateSide _currentCharacterStateSide;

    private float _horizontal;
    private float _vertical;    

    /// <summary>
    /// Set from outside to request a catch; UpdateAnimator clears it once the Catch trigger has
    /// fired.
    /// </summary>
    public bool Catch = false;

    private bool _doingCatch = false;

    public bool DoingCatch
    {
        get { return _doingCatch; }
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();

        _currentState = CharacterState.IDLE;
        _currentCharacterStateSide = CharacterStateSide.Front;
    }

    void Update()
    {		
        // A jump takes priority over a catch. While either is in progress, neither state nor
        // animator parameters are updated.
        if (_doingJump)
            return;

        if(_doingCatch)
        {
            DoCatch();
            return;
        }

        UpdateState();
        UpdateAnimator();
    }

    private float _speed;

    /// <summary>
    /// Set by Jump and not reset anywhere in this class; while it is true, Update does nothing.
    /// </summary>
    private bool _doingJump=false;
    private float _facing;

    private void UpdateState()
    {
        float epsilon = 0.01f;

        float axisX = Mathf.Abs(_horizontal);
        float axisZ = Mathf.Abs(_vertical);

        if (axisX > 0 || axisZ > 0)
        {
            // Speed is the larger absolute axis. For example, horizontal -0.3 with vertical 0.8
            // gives 0.8.
            _speed = axisX > axisZ ? axisX : axisZ;
        }
        else
        {
            _speed = 0;
        }

        if (_speed > 0)
        {
            _currentState = CharacterState.RUN;
        }
        else
        {
            _currentState = CharacterState.IDLE;
        }

        // A requested catch overrides both RUN and IDLE.
        if(Catch)
        {
            _currentState = CharacterState.CATCH;
        }

        switch (_currentCharacterStateSide)
        {
            case CharacterStateSide.Front:                
                break;
            case CharacterStateSide.Side:

                // _facing starts at 0, so the first horizontal input above epsilon picks a side.
                // Positive input sets flipX true, and negative input sets it false.
                if (_facing == 0f)
                {
                    if (_horizontal > 0f && axisX > epsilon)
                    {
                        _facing = 1f;
                        _spriteRenderer.flipX = true;
                    }
                    else if (_horizontal < 0f && axisX > epsilon)
                    {
                        _facing = -1f;
                        _spriteRenderer.flipX = false;
                    }
                }
                else if (_facing > 0f)
                {
                    // This return is harmless, because the switch is the method's last step.
                    if (_horizontal >= 0f)
                    {
                        return;
                    }
                    else if (axisX > epsilon)
                    {
                        _facing = -1f;
                        _spriteRenderer.flipX = false;
                    }
                }
                else
                {
                    if (_horizontal > 0f && axisX > epsilon)
                    {
                        _facing = 1f;
                        _spriteRenderer.flipX = true;
                        return;
                    }
                }
                break;
            case CharacterStateSide.Back:
                break;
        }
    }

    internal void Jump()
    {
        _doingJump = true;
        _animator.SetTrigger("Jump");
    }

    private void UpdateAnimator()
    {
        float axisX = Mathf.Abs(_horizontal);
        float axisZ = Mathf.Abs(_vertical);
        // With no input the previous side and bools are kept, so the character keeps facing the
        // way it last moved.
        if (Mathf.Approximately(axisX, 0f) == false || Mathf.Approximately(axisZ, 0f) == false)
        {
            // Ties go to vertical: equal axes choose Back when vertical is positive and Front
            // otherwise.
            if(axisX > axisZ)
            {
                _animator.SetBool("Front", false);
                _animator.SetBool("Side", true);
                _animator.SetBool("Back", false);

                _currentCharacterStateSide = CharacterStateSide.Side;
            }
            else if(_vertical > 0)
            {
                _animator.SetBool("Front", false);
                _animator.SetBool("Side", false);
                _animator.SetBool("Back", true);
                _currentCharacterStateSide = CharacterStateSide.Back;
            }
            else if(_vertical <= 0)
            {
                _animator.SetBool("Front", true);
                _animator.SetBool("Side", false);
                _animator.SetBool("Back", false);
                _currentCharacterStateSide = CharacterStateSide.Front;
            }
        }
        
        if (_currentState == CharacterState.CATCH)
        {
            Catch = false;
            _doingCatch = true;
            _animator.SetTrigger("Catch");
        }

        _animator.SetFloat("Speed", _speed);
    }

    internal void SetInput(float vertical, float horizontal)
    {
        _vertical = vertical;
        _horizontal = horizontal;
    }

    /// <summary>
    /// Keeps _doingCatch set while layer 0's current state is one of the three catch clips. On the
    /// first frame it is not, normal updates resume.
    /// </summary>
    void DoCatch()
    {
        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("emmet_catch_front"))
        {
            return;
        }
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("emmet_catch_side"))
        {
            return;
        }
        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("emmet_catch_back"))
        {
            return;
        }

        _doingCatch = false;
    }
}
}
