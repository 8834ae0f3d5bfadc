// Stand-in for AR Foundation (UnityEngine.XR.ARFoundation, UnityEngine.XR.ARSubsystems): the
// detected planes are ARPlane objects that the host puts in the scene; a raycast meets them
// along the main camera's screen ray. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR.ARSubsystems
{
    [Flags]
    public enum TrackableType
    {
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4,
        PlaneEstimated = 8,
        Planes = PlaneWithinPolygon | PlaneWithinBounds | PlaneWithinInfinity | PlaneEstimated
    }
}

namespace UnityEngine.XR.ARFoundation
{
    using UnityEngine.XR.ARSubsystems;

    public class ARSession : MonoBehaviour { }
    public class ARSessionOrigin : MonoBehaviour { }
    public class ARPlaneManager : MonoBehaviour { }

    /// <summary>A detected flat surface: its object's local x-z plane, size wide and deep.</summary>
    public class ARPlane : MonoBehaviour
    {
        public Vector2 size = new Vector2(10, 10);
    }

    public struct ARRaycastHit
    {
        public Pose pose { get; internal set; }
        public float distance { get; internal set; }
    }

    public class ARRaycastManager : MonoBehaviour
    {
        /// <summary>Fills hits, nearest first, with the places where the screen point's ray meets a plane.</summary>
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.Planes)
        {
            hitResults.Clear();
            Camera cam = Camera.main;
            if (cam == null || (trackableTypes & TrackableType.Planes) == 0) return false;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            foreach (ARPlane plane in FindObjectsOfType<ARPlane>())
            {
                Vector3 o = plane.transform.InverseTransformPoint(ray.origin);
                Vector3 d = plane.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                if (Math.Abs(d.y) < 1e-9) continue;
                float t = -o.y / d.y;
                Vector3 p = o + d * t;
                if (t < 0 || Math.Abs(p.x) > plane.size.x / 2 || Math.Abs(p.z) > plane.size.y / 2) continue;
                hitResults.Add(new ARRaycastHit { pose = new Pose(ray.GetPoint(t), plane.transform.rotation), distance = t });
            }
            hitResults.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hitResults.Count > 0;
        }
    }
}
