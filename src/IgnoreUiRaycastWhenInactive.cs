/*
 * Lets UI raycasts hit this object only while it is active in the hierarchy.
 */
using UnityEngine;

#pragma warning disable 1591

public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return this.gameObject.activeInHierarchy;
    }
}

#pragma warning restore 1591
