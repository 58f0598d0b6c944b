using System.Collections;
using UnityEngine;

/// <summary>
/// Starts a coroutine on the persistent SystemEvt object and returns it so it can be stopped.
/// </summary>
public delegate Coroutine StartCoroutineDelegate(IEnumerator routine);
