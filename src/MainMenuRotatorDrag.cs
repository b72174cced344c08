/*
 * Turns taps and drags on this object's own collider into rotation changes on the linked
 * MainMenuRotator. It reads InputHelper's per-frame tap, drag and release states.
 */
using UnityEngine;

public class MainMenuRotatorDrag : MonoBehaviour
{

    public MainMenuRotator rotator;
    public Camera cam;

    Vector3 startPos;

    bool isActive;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 tapPos = InputHelper.TapPosition;
        if (InputHelper.IsTapping)
        {
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(tapPos);

            // A drag starts only when the ray from the tap hits this object within 1000 units.
            // isActive then gates the drag and release branches.
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                if (hit.collider.gameObject == gameObject)
                {
                    startPos = tapPos;
                    isActive = true;
                }
            }
        }
        else if (InputHelper.IsDragging)
        {
            if (isActive)
            {
                Vector3 curPos = tapPos;
                rotator.AdjustT(curPos - startPos);
                // Moving startPos to the current point makes each AdjustT call receive only the
                // movement since the last frame.
                startPos = curPos;
            }
        }
        else if (InputHelper.IsReleasing)
        {
            if (isActive)
            {
                Vector3 curPos = tapPos;
                rotator.AdjustT(curPos - startPos);
                startPos = curPos;
                rotator.Bounce();
                isActive = false;
            }
        }
    }
}
