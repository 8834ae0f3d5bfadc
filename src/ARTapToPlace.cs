/*
 * Each frame, casts a ray from the screen centre against detected AR planes and moves the
 * placement indicator onto the first hit, hiding it when nothing is hit. Start looks up the
 * raycast manager once, and Update refreshes the shared pose and validity flag before the
 * indicator reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;

public class ARTapToPlace : MonoBehaviour
{
    public GameObject placementIndicator;
    private bool placementPoseIsValid = false;
    ARSessionOrigin arOrigin;
    ARRaycastManager arRaycast;
    Pose placementPose;

    void Start()
    {
        arOrigin = FindObjectOfType<ARSessionOrigin>();
        arRaycast = FindObjectOfType<ARRaycastManager>();
    }
    void Update()
    {
        // The pose must be refreshed first so the indicator shows this frame's hit rather than
        // last frame's.
        UpdatePlacementPose();
        UpdatePlacementIndicator();
    }

    void UpdatePlacementIndicator()
    {
        if (placementPoseIsValid)
        {
            placementIndicator.SetActive(true);
            placementIndicator.transform.SetPositionAndRotation(placementPose.position, placementPose.rotation);
        }
        else{
            placementIndicator.SetActive(false); 
        }
    }
    void UpdatePlacementPose()
    {
        // Casts from the main camera's viewport centre (0.5, 0.5), so the indicator follows where
        // the camera points.
        var screenCenter = Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.5f));
        var hits = new List<ARRaycastHit>();
        arRaycast.Raycast(screenCenter, hits, UnityEngine.XR.ARSubsystems.TrackableType.Planes);
        placementPoseIsValid = hits.Count > 0;
        if (placementPoseIsValid)
        {
            // Without a hit, only the flag is cleared, and placementPose keeps its last value.
            placementPose = hits[0].pose;
        }
    }

}
