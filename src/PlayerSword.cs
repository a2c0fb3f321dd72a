/*
 * Per-hand keyboard control of a sword. The move keys shift it left or right unless it is
 * attacking. The attack key swings it when it is idle and attacks are enabled, and otherwise picks
 * a chest item through ItemSelected. It also plays the slash effect, turned to match the sword,
 * when an attack starts.
 */
using System;
using MoreMountains.Feedbacks;
using Swords;
using UnityEngine;

public class PlayerSword : MonoBehaviour
{
    [SerializeField] private Sword _sword;
    [SerializeField] private MMFeedbacks _slashFeedback;
    /// <summary>
    /// Starts from the inspector value and is toggled by Player.Enable and Player.Disable.
    /// </summary>
    [SerializeField] private bool _canAttack;
    [SerializeField] private ChestPlace _chestPlace;

    [SerializeField] private KeyCode _goLeftKey = KeyCode.A;
    [SerializeField] private KeyCode _goRightKey = KeyCode.D;
    [SerializeField] private KeyCode _attackKey = KeyCode.W;

    public event Action ItemSelected;

    /// <summary>
    /// Until this is called the sword can be null, and Update then skips movement and attack.
    /// </summary>
    public void SetSword(Sword sword)
    {
        _sword = sword;
        _sword.StartAttack += SwordOnStartAttack;
    }

    private void SwordOnStartAttack()
    {
        // No slash effect plays while a chest is ready, because that attack picks an item instead.
        if (_chestPlace.ChestReady())
        {
            return;
        }
        
        if (_slashFeedback != null)
        {
            _slashFeedback.transform.rotation = _sword.transform.rotation;
            _slashFeedback.PlayFeedbacks();
        }
    }

    public void DisableAttack()
    {
        _canAttack = false;
    }
    
    public void EnableAttack()
    {
        _canAttack = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(_goLeftKey) && _sword != null && _sword.SwordState != SwordState.Attack)
        {
            _sword.MoveLeft();
        }

        if (Input.GetKeyDown(_goRightKey) && _sword != null && _sword.SwordState != SwordState.Attack)
        {
            _sword.MoveRight();
        }

        // Attack needs the sword idle and attacks enabled; only if that fails does the key fall
        // through to chest selection.
        if (Input.GetKeyDown(_attackKey) && _sword != null && _sword.SwordState == SwordState.Idle && _canAttack)
        {
            _sword.Attack();
        } else if (Input.GetKeyDown(_attackKey) && _chestPlace.ChestReady())
        {
            ItemSelected?.Invoke();
        }
    }
}
