using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class <c> SceneEvent </c>
/// Adapter from the UnityEvent into the SceneEvent.
/// Made ready for access in the Editor front-end.
/// </summary>
[Serializable]
public class SceneEvent : UnityEvent
{
}
