/*
 * Exposes one compile-time string key shared across the game's screens.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class Consts
{
    public Consts() { }

    /// <summary>
    /// Being const, the value is copied into each caller at compile time.
    /// </summary>
    public const string NSPK_SceneFrom = "SceneFrom";
}
