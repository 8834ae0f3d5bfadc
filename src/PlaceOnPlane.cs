using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

[RequireComponent(typeof(ARSessionOrigin))]
public class PlaceOnPlane : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Instantiates this prefab on a plane at the touch location.")]
    GameObject m_PlacedPrefab;

    /// <summary>
    /// The prefab to instantiate on touch.
    /// </summary>
    public GameObject placedPrefab
    {
        get { return m_PlacedPrefab; }
        set { m_PlacedPrefab = value; }
    }

    /// <summary>
    /// The object instantiated as a result of a successful raycast intersection with a plane.
    /// </summary>
    public GameObject spawnedObject { get; private set; }


    private ARSessionOrigin sessionOrigin;
	private ARRaycastManager rayManager;
    // Start is called before the first frame update
    void Awake()
    {
        sessionOrigin = GetComponent<ARSessionOrigin>();
		rayManager = GetComponent<ARRaycastManager>();
    }
    /// <summary>
    /// Static and reused so no list is allocated each frame.
    /// </summary>
    static List<ARRaycastHit> hits = new List<ARRaycastHit>();
    void Update()
    {
        if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

				// PlaneWithinPolygon counts only hits inside a detected plane's boundary.
				if(rayManager.Raycast(touch.position, hits, TrackableType.PlaneWithinPolygon))
				{
					var hitPose = hits[0].pose;
					// One object is spawned, and later touches move it instead of creating
					// another.
					if(spawnedObject == null)
					{
						spawnedObject = Instantiate(m_PlacedPrefab, hitPose.position, Quaternion.identity);
					}
					else
					{
						spawnedObject.transform.position = hitPose.position;
					}
				}

        }
        
    }
}
