// Stand-in for Material UI's MaterialButton: the button state the menu sets.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialButton : MonoBehaviour
    {
        /// <summary>
        /// Also sets the Button on the same object, when there is one.
        /// </summary>
        public bool interactable
        {
            get { return GetComponent<Button>() == null || GetComponent<Button>().interactable; }
            set
            {
                if (GetComponent<Button>() != null)
                    GetComponent<Button>().interactable = value;
            }
        }
    }
}
