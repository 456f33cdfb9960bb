/*
 * Shows and hides a set of main-menu debug objects. All of them start hidden, and toggleDebug
 * flips their state, moving each shown object to the end of its sibling order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDebug : MonoBehaviour
{

    public GameObject[] debugObjects;

    public Transform debugButonTransform;

    bool isDebugHidden = true;

    public void Start ()
    {
        for (int i = 0; i < debugObjects.Length; i++)
        {
            debugObjects[i].SetActive(false);
        }
    }

	public void toggleDebug ()
    {    if (isDebugHidden == true)
        {
            for (int i = 0; i < debugObjects.Length; i++)
            {
                debugObjects[i].SetActive(true);
                debugObjects[i].transform.SetAsLastSibling();
            }
        }
        else
        {
            for (int i = 0; i < debugObjects.Length; i++)
            {
                debugObjects[i].SetActive(false);
            }
        }
        isDebugHidden = !isDebugHidden;
        // Runs after the loop, so the toggle button ends up after the debug objects and draws
        // above any of them that share its parent.
        debugButonTransform.SetAsLastSibling();
	}

}
