using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

/// <summary>
/// Moves to the plane point at the screen centre each frame, which marks where the board will be
/// placed.
/// </summary>
public class PlacementIndicator : MonoBehaviour
{
    private ARRaycastManager rayManager;

    private GameObject indicator;
    // Start is called before the first frame update
    void Start()
    {
        rayManager = FindObjectOfType<ARRaycastManager>();
        // The visual child stays hidden until the first plane hit.
        indicator = transform.GetChild(0).gameObject; //To helphide illegal surface tracked
        indicator.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        var hits = new List<ARRaycastHit>();
        rayManager.Raycast(new Vector2(Screen.width/2, Screen.height/2), hits, TrackableType.Planes);
        // With no hit, the last pose and visibility are kept.
        if (hits.Count > 0)
        {
            transform.position = hits[0].pose.position;
            transform.rotation = hits[0].pose.rotation;
            if (!indicator.activeInHierarchy)
            {
                indicator.SetActive(true);
            }
            
        }
    }
}
