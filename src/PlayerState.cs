/*
 * Six player states, from idle through waiting to dead.
 */
using UnityEngine;

public enum PlayerState
{
    Idle,
    Interacting,
    Powering,
    Talking,
    Waiting,
    Dead
}
