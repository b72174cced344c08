/*
 * Maps an integer index to one active touch on Android and iPhone, and to a mouse button in the
 * macOS and Windows editors. It answers whether that input just began, is held or moving, or just
 * ended, and where it is. A shared static list records finger IDs in the order they are first
 * seen: the tap queries add new fingers, the release query removes them, and Clear empties the
 * list. On other platforms the three bool queries return false and the position query returns the
 * mouse position.
 */
using System.Collections.Generic;
using UnityEngine;

public class AzureInput
{
	private const int MOUSE_BUTTON_COUNT = 3;
	private const int INVALID_INDEX = -1;

	/// <summary>
	/// The caller's touch index is a position in this list, so a finger's index can change when a
	/// finger listed before it is removed.
	/// </summary>
	private static List<int> fingers = new List<int>();

    public static Vector3 TapPosition(int index)
    {
        switch(Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                // Every current touch is registered before matching, so fingers seen in this pass
                // become reachable by index; the loop returns at the first touch matching the
                // index.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (!fingers.Contains(touch.fingerId))
                    {
                        fingers.Add(touch.fingerId);
                    }

                    if (index > -1 && index < fingers.Count && fingers[index] == touch.fingerId)
					{
                        return new Vector3(touch.position.x, touch.position.y);
					}
                }
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                // Any index from 0 to 2 gives the same mouse position.
                if (index > -1 && index < MOUSE_BUTTON_COUNT)
                {
                    return Input.mousePosition;
                }
                break;
        }

        // Reached when no touch matches, for example index 2 with only two fingers down, so the
        // mouse position comes back instead of a touch point.
        return Input.mousePosition;
    }

    public static bool IsTapping(int index)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (!fingers.Contains(touch.fingerId))
                    {
                        fingers.Add(touch.fingerId);
                    }

                    if (index > -1 && index < fingers.Count && fingers[index] == touch.fingerId)
                    {
                        return touch.phase == TouchPhase.Began;
                    }
                }
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                if (index > -1 && index < MOUSE_BUTTON_COUNT)
                {
                    return Input.GetMouseButtonDown(index);
                }
                break;
        }

        return false;
    }

    public static bool IsDragging(int index)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                // Unlike the tap queries, this does not register new fingers, so a finger can be
                // found here only after TapPosition or IsTapping has seen it.
                if (index > -1 && index < fingers.Count)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch touch = Input.GetTouch(i);
                        if (touch.fingerId == fingers[index])
                        {
                            // A held touch that is not moving this frame gives false.
                            return touch.phase == TouchPhase.Moved;
                        }
                    }
                }
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                if (index > -1 && index < MOUSE_BUTTON_COUNT)
                {
                    return Input.GetMouseButton(index);
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Finds a tracked finger that is missing from the current touches, checked only when fewer
    /// touches exist than tracked fingers. With fingers [3, 7] and only finger 7 down, it returns
    /// 3; it returns -1 when nothing is missing.
    /// </summary>
    private static int GetReleasedFinger()
    {
        if (Input.touchCount < fingers.Count)
        {
            for (int i = 0; i < fingers.Count; i++)
            {
                bool isTouching = false;
                for (int j = 0; j < Input.touchCount; j++)
                {
                    if (fingers[i] == Input.GetTouch(j).fingerId)
                    {
                        isTouching = true;
                        break;
                    }
                }

                if (!isTouching)
                {
                    return fingers[i];
                }
            }
        }

        return INVALID_INDEX;
    }

    public static bool IsReleasing(int index)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                int fingerReleased = GetReleasedFinger();

                if (fingerReleased > -1)
                {
                    if(index > -1 && index < fingers.Count && fingerReleased ==  fingers[index])
                    {
                        fingers.Remove(fingerReleased);
                        return true;
                    }
                    else
                    {
                        // The finger is dropped even when another index was asked, so only the
                        // first release query after the lift reports it, and fingers listed after
                        // it move down one index.
                        fingers.Remove(fingerReleased);
                    }
                }
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                if (index > -1 && index < MOUSE_BUTTON_COUNT)
                {
                    return Input.GetMouseButtonUp(index);
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Forgets every finger-to-index mapping, so the next tap query numbers fingers from 0 again.
    /// </summary>
    public static void Clear()
    {
        fingers.Clear();
    }
}
