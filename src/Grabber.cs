using UnityEngine;
using DG.Tweening;

public class Grabber : MonoBehaviour
{
    public float height = 1f;
    float objectHeight;
    Transform grabbedObject;
    Pickable gop;
    Vector3 offset;

    Rigidbody rb;

    Plane xzPlane;

    void Update()
    {
        // The drag plane sits at height plus half the grabbed object's height, so it is rebuilt
        // every frame, and on grab once objectHeight is set.
        xzPlane = new Plane(Vector3.up, Vector3.up * (height + objectHeight));
        //if mouse button is pressed
        if (Input.GetMouseButtonDown(0)) {
            //grab the first object with component Pickable in the hit point of the screen to mouse position ray
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 1f;
            Ray mouseDir = Camera.main.ScreenPointToRay(mousePos);
            RaycastHit hit;
            // Food is tried before Plate, so a food piece lying on the plate is picked ahead of
            // the plate under it.
            if (Physics.Raycast(mouseDir, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("Food")))
            {
                grabbedObject = hit.transform;
            } else if (Physics.Raycast(mouseDir, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("Plate")))
            {
                grabbedObject = hit.transform;
            }
            //find the GOs height to help with calculating y axis
            if(grabbedObject != null && grabbedObject.GetComponent<Collider>()!=null){
                // Half the collider's height, e.g. a 0.4 tall collider gives 0.2 and lifts the
                // drag plane from 1 to 1.2.
                objectHeight = grabbedObject.GetComponent<Collider>().bounds.size.y/2;
            } else if(grabbedObject != null && grabbedObject.GetComponentsInChildren<Collider>() != null) {
                objectHeight = grabbedObject.GetComponentInChildren<Collider>().bounds.size.y/2;
            }
            if (grabbedObject!=null) {
                //change pickable so can't be stacked
                gop = grabbedObject.GetComponent<Pickable>();
                // This assumes whatever the Food or Plate ray hits carries a Pickable component.
                gop.grabbed = true;
                xzPlane = new Plane(Vector3.up, Vector3.up * (height + objectHeight));
                //calculate offset of object on y plane
                float distanceToPlane;
                if (xzPlane.Raycast(mouseDir, out distanceToPlane))
                {
                    //try to maintain initial position
                    offset = grabbedObject.transform.position - mouseDir.GetPoint(distanceToPlane);
                    //maintain y axis
                    offset.y = 0;
                }
                

            }
        }
        //while mouse button is held, drag in x and z
        if (Input.GetMouseButton(0) && grabbedObject != null ) {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 1f;
            Ray mouseDir = Camera.main.ScreenPointToRay(mousePos);
            float distanceToPlane;
            if (xzPlane.Raycast(mouseDir, out distanceToPlane))
            {
                //adjust drag speed then drag food to where mouse cursor is on y plane
                float dragSpeed = 0.1f;
                // A new short tween is started every frame while held, so the object trails the
                // cursor rather than snapping to it.
                grabbedObject.DOMove(mouseDir.GetPoint(distanceToPlane)+ offset, dragSpeed).SetEase(Ease.Flash);
                
            }
        }
        //if mouse button is released, stop dragging
        if (Input.GetMouseButtonUp(0) && grabbedObject != null) {
            //allow grabbed object to be stacked
            gop.grabbed = false;
            //remove reference
            grabbedObject = null;
            gop = null;
            // Resetting this drops the drag plane back to plain height before the next grab.
            objectHeight = 0f;
        }
    }
}
