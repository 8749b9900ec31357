/*
 * Lets the player drag a block tagged Drag_Block with the mouse. On press it picks the block with
 * a ray and remembers a plane facing the camera. While the button is held it moves the block along
 * that plane, and on release it stops the block's motion and lets it go.
 */
using UnityEngine;

public class touch_pers : MonoBehaviour
{
    public GameObject gObj;
    Plane objPlane;
    Vector3 grabOffset;

    
    /// <summary>
    /// The ray starts at the cursor on the near clip plane and points toward the same cursor point
    /// on the far clip plane.
    /// </summary>
    Ray GenerateMouseRay()
    {
        Vector3 mousePosFar = new Vector3(Input.mousePosition.x,Input.mousePosition.y,Camera.main.farClipPlane);
        Vector3 mousePosNear = new Vector3(Input.mousePosition.x,Input.mousePosition.y,Camera.main.nearClipPlane);

        Vector3 mousePosF = Camera.main.ScreenToWorldPoint(mousePosFar);
        Vector3 mousePosN = Camera.main.ScreenToWorldPoint(mousePosNear);

        return new Ray(mousePosN, mousePosF - mousePosN);
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray r = GenerateMouseRay();

            RaycastHit hit;
            // The raycast has no distance limit, and a hit on any other tag leaves gObj unchanged.
            if (Physics.Raycast(r.origin, r.direction, out hit) && hit.collider.tag == "Drag_Block")
            {
                gObj = hit.transform.gameObject;
                // The plane faces the camera and passes through the block, so dragging keeps the
                // block at the same depth.
                objPlane = new Plane(Camera.main.transform.forward * -1, gObj.transform.position);

                Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

                float rayDistance;
                objPlane.Raycast(mRay, out rayDistance);
                // Keeping the grab offset stops the block from jumping to centre itself under the
                // cursor.
                grabOffset = gObj.transform.position - mRay.GetPoint(rayDistance);
                GameObject.Find("block_out").GetComponent<AudioSource>().Play();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (gObj)
            {
                Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

                float rayDistance;
                // A ray parallel to the plane gives no hit, and the block then stays where it is
                // for that frame.
                if (objPlane.Raycast(mRay, out rayDistance))
                {
                    gObj.transform.position = mRay.GetPoint(rayDistance) + grabOffset;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (gObj)
            {
                // Clearing both velocities stops the block from flying off with the speed gathered
                // while it was moved by hand.
                gObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                gObj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                gObj = null;
            }
        }
    }
}
