/*
 * Spawns the board prefab at the AR placement indicator on the first screen touch, or on the F
 * key, and passes it the slider's active skin. It then turns itself off, hides the indicator, and
 * stops plane detection and raycasting until ReEnable restores them.
 */
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using TMPro;
using UnityEngine.UI;

public class ObjectSpawn : MonoBehaviour
{
	public GameObject objectSpawned;
    private PlacementIndicator indicator;
    private ARSessionOrigin arSessionO;
    [SerializeField]
    SkinSlider ss;
    [SerializeField]
    GameObject infoPanel;
    [SerializeField]
    GameObject placementButtons;
    // Start is called before the first frame update
    void Start()
    {
        indicator = FindObjectOfType<PlacementIndicator>();
        arSessionO = FindObjectOfType<ARSessionOrigin>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the start of the first touch counts, so a held finger does not trigger the spawn
        // again.
        if (Input.touchCount > 0)
		{
			if(Input.touches[0].phase == TouchPhase.Began)
			{
                var obj = Instantiate(objectSpawned, indicator.transform.position, indicator.transform.rotation);
                // Disabling this component stops Update, so at most one board is spawned before
                // ReEnable is called.
                this.enabled = false;
                obj.GetComponent<BoardManger>().activeSkinName = ss.activeSkin;
                indicator.gameObject.SetActive(false);
                arSessionO.gameObject.GetComponent<ARPlaneManager>().enabled = false;
                arSessionO.gameObject.GetComponent<ARRaycastManager>().enabled = false;
                // The info panel switches from its first child to its second, and the placement
                // buttons appear.
                infoPanel.transform.GetChild(0).gameObject.SetActive(false);
                infoPanel.transform.GetChild(1).gameObject.SetActive(true);
                placementButtons.SetActive(true);
            }
		}

        //Just for testing in unity, don't need to tap
        if (Input.GetKeyDown(KeyCode.F))
        {

            var obj = Instantiate(objectSpawned, indicator.transform.position, indicator.transform.rotation);
            this.enabled = false;
            obj.GetComponent<BoardManger>().activeSkinName = ss.activeSkin;
            indicator.gameObject.SetActive(false);
            arSessionO.gameObject.GetComponent<ARPlaneManager>().enabled = false;
            arSessionO.gameObject.GetComponent<ARRaycastManager>().enabled = false;
            infoPanel.transform.GetChild(0).gameObject.SetActive(false);
            infoPanel.transform.GetChild(1).gameObject.SetActive(true);
            placementButtons.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the indicator, plane detection, raycasting and this component so the player can
    /// place again. It does not remove the board already spawned.
    /// </summary>
    public void ReEnable()
    {
        this.enabled = true;
        indicator.gameObject.SetActive(true);
        arSessionO.gameObject.GetComponent<ARPlaneManager>().enabled = true;
        arSessionO.gameObject.GetComponent<ARRaycastManager>().enabled = true;
        infoPanel.SetActive(true);
        placementButtons.SetActive(false);
    }

}
