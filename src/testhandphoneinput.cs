/*
 * Records a mouse drag and classifies it as a left or right rotation. While the left button is
 * held and a ray from the cursor hits any collider, FixedUpdate adds the cursor position to
 * handtouches on each physics step. LateUpdate checks each frame for the button's release, then
 * runs ComputeHPDirection on the samples and empties the list for the next drag.
 */
using UnityEngine;
using System.Collections.Generic;


public class testhandphoneinput : MonoBehaviour
{
    public enum handDirection{ROTATELEFT,ROTATERIGHT,NEUTRAL};
    List<Vector2> handtouches;
    Vector2 deltaPosition;
    // Use this for initialization
	void Start () 
    {
        handtouches = new List<Vector2>();
	}
	
	void FixedUpdate () 
    {
        GetMouseDowning();
	}

    void LateUpdate()
    {
        popMousecontainer();
    }

    /// <summary>
    /// The touch version stores each moving touch's per-frame movement delta rather than its screen
    /// position.
    /// </summary>
    void GetHandtouching()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                handtouches.Add(Input.GetTouch(i).deltaPosition);
            }
        }
    }

    void GetMouseDowning()
    {
        if (Input.GetMouseButton(0))
        {
            Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(camRay))
                handtouches.Add(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        }
    }

    void popMousecontainer()
    {
        if (Input.GetMouseButtonUp(0))
        {
            ComputeHPDirection();
            handtouches.RemoveRange(0, handtouches.Count);
        }
    }

    /// <summary>
    /// Input.GetTouch(0) needs at least one active touch, so this is only meaningful while a finger
    /// is down.
    /// </summary>
    void popHpcontainer()
    {
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            ComputeHPDirection();
            if (handtouches.Count > 0)
            {
                handtouches.RemoveRange(0, handtouches.Count);
            }
        }
    }

    /// <summary>
    /// Compares the x of the middle sample with the first. E.g. with 5 samples, endindex is 4 and
    /// middleindex is 2. A smaller x gives ROTATELEFT and a larger one ROTATERIGHT; equal x, or
    /// fewer than two samples, gives NEUTRAL.
    /// </summary>
    handDirection ComputeHPDirection()
    {
        if (handtouches.Count > 1)
        {
            int endindex = handtouches.Count - 1 < 0 ? 0 : handtouches.Count - 1;
            int middleindex = (endindex + 1) / 2;
            if (handtouches[middleindex].x < handtouches[0].x)
            {
                return handDirection.ROTATELEFT;
            }
            else if (handtouches[middleindex].x > handtouches[0].x)
            {
                return handDirection.ROTATERIGHT;
            }
        }
        return handDirection.NEUTRAL;
    }

}
