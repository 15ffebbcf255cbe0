using UnityEngine;

public class Pickable : MonoBehaviour
{
    bool Grabbed;
    
    Rigidbody rb;

    RotateCam rotateCam;
    public bool IsFood = true;
    

    public bool grabbed {
        get {return Grabbed;}
        set { Grabbed = value;}
    }

    public bool isFood {
        get {return IsFood;}
    }

    void Start()
    {
        rb = transform.GetComponent<Rigidbody>();
        rotateCam = FindObjectOfType<RotateCam>();
    }
    // Update is called once per frame
    void Update()
    {
        //set parent object to whatever object is below it
        RaycastHit hit;
        // Only the Plate layer counts as below, so food is parented to the plate and carried along
        // when the plate is dragged.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("Plate"))) {
            transform.SetParent(hit.transform,true);
        } else 
        {   
            //if there is nothing below it remove parent
            transform.SetParent(null);
        }
        //if grabbed change Iskinematic so no weigh
        if (Grabbed)
        {
            // Kinematic while held so physics does not pull the piece down against the tween.
            rb.isKinematic = true;
        } else 
        {
            rb.isKinematic = false;
        }
        //if object is plate and not grabbed, and has a win area below it change rotateCam win to true
        if (name == "Plate" && !Grabbed && !rotateCam.win)
        {
            if (Physics.Raycast(transform.position, Vector3.down, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("Win"))) 
            {   
                rotateCam.win = true;
            } 
        }
    }
}
