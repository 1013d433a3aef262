/*
 * On each left-button press while InGameUiManager allows token clicks, converts the pointer to a
 * world point and casts a zero-length 2D ray there; a hit collider tagged "Token" gets its
 * TokenScript's click handler called.
 */
using UnityEngine;

namespace Ludo
{
    public class ClickDetector : MonoBehaviour
    {
        Camera cam;

        private void Awake()
        {
            cam = Camera.main;
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (InGameUiManager.instance != null && InGameUiManager.instance.CanClickOnToken())
                {
                    Vector2 worldPoint = cam.ScreenToWorldPoint(Input.mousePosition);
                    // A zero direction makes the raycast report only a collider overlapping that
                    // point.
                    RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);
                    if (hit.collider != null)
                    {
                        if (hit.collider.tag == "Token")
                        {
                            hit.collider.gameObject.GetComponent<TokenScript>().OnClickOnToken();
                        }
                    }
                }

            }
        }
    }
}
