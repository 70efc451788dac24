/*
 * Two boss states: guarding or dead.
 */
using UnityEngine;

public enum BossState
{
    Guard,
    Dead
}
