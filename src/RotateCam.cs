/*
 * Runs the end-of-round sequence once win becomes true, which Pickable sets when the plate rests
 * above a Win layer object. While winning, it spins this transform, gives the rotating virtual
 * camera top priority, and reads the tags of the plate's direct children once to build a sandwich
 * description. It then fades in the result panel. Pressing Return puts the plate, the pan camera
 * and this rotation back to the values captured in Start, then fades the panel out.
 */
using UnityEngine;
using DG.Tweening;
using Cinemachine;
using UnityEngine.UI;
using TMPro;

public class RotateCam : MonoBehaviour
{
    public float speed = 2f;
    public bool Win;
    bool contentsAnalyzed;
    public CinemachineVirtualCamera rotateCam;
    public CinemachineVirtualCamera panCam;
    public CanvasGroup panel;
    public CanvasGroup QuitMenu;
    public TextMeshProUGUI label;

    GameObject plate;
    Vector3 platePos;
    Vector3 panCamPos;
    Quaternion rotCamPos;

    public bool win {
        get {return Win;}
        set {Win = value;}
    }

    // Start is called before the first frame update
    void Start()
    {
        //init starting positions
        plate = GameObject.Find("Plate");
        // These starting values are captured once so the Return branch can restore the scene after
        // a win.
        platePos = plate.transform.position;
        panCamPos = panCam.transform.position;
        rotCamPos = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Win) {
            //rotate cam set as opposite direction to panCam
            transform.Rotate(0f, .15f, 0f);
            // 150 outranks the 100 that PanCam assigns, so the rotating camera takes over the
            // view.
            rotateCam.m_Priority = 150;
            // contentsAnalyzed limits the tag pass and label update to one frame per win.
            if (!contentsAnalyzed) {
                Transform[] items = new Transform[plate.transform.childCount];
             
                // meat, bread and tool start true and flip to false when a matching tag is found,
                // so "!meat" means meat is present; the other three start false and become true on
                // a match.
                bool meat = true, bread = true, tool = true, unsliced = false, cheese = false, veget = false;
                //check the tags of everything on the plate
                for (int i = 0; i < plate.transform.childCount; i++) 
                {
                    items[i] = plate.transform.GetChild(i);

                    if (items[i].tag == "meat") 
                    {
                        meat = false;
                    }

                    if (items[i].tag == "cheese") 
                    {
                        cheese = true;
                    }

                    if (items[i].tag == "vegetable") 
                    {
                        veget = true;
                    }

                    if (items[i].tag == "bread") 
                    {
                        bread = false;
                    }
                    if (items[i].tag == "tool") 
                    {
                        tool = false;
                    }

                    if (items[i].tag == "unsliced") 
                    {
                        unsliced = true;
                    }
                }
                //analyze contents and select suitable adjective
                string contentsText = "";
                if (!tool) 
                {
                    contentsText += "inedible ";
                }
                // Counts only direct children, so 3 children add "minimalist", 13 or more add
                // "oppulent", and 5 to 12 add nothing.
                if (items.Length < 5) 
                {
                    contentsText += "minimalist ";
                } else if (items.Length > 12) 
                {
                    contentsText += "oppulent ";
                }
                if (unsliced)
                {
                    contentsText += "artisanal ";
                }
                if (bread) 
                {
                    contentsText += "deconstructed ";
                }
                // True only when a vegetable is present and no meat child was found.
                if (veget && meat) 
                {
                    contentsText += "veggie ";
                }
                if (!meat) 
                {
                    contentsText += "meaty ";
                }
                // Requires cheese and bread together with no vegetables.
                if (cheese && !bread && !veget) 
                {
                    contentsText += "grilled cheese ";
                }
                
                contentsAnalyzed = true;
                //set text on screen
                label.text = "You made a " + contentsText + "sandwich!";

                // A lone child replaces the sandwich text entirely.
                if (items.Length == 1) 
                {
                    label.text = "This is a plate.";
                }
                panel.DOFade(1f, 1f).SetDelay(2f);
            }
            if (Input.GetKeyDown(KeyCode.Return)) 
            {
                // Clearing contentsAnalyzed as well lets the next win run the analysis again, and
                // dropping rotateCam to 0 hands the view back to the pan camera.
                Win = false;
                plate.transform.position = platePos;
                panCam.transform.DOMove(panCamPos, .5f).SetEase(Ease.Flash);
                panCam.m_Priority = 100;
                rotateCam.m_Priority = 0;
                transform.rotation = rotCamPos;
                contentsAnalyzed = false;

                panel.DOFade(0f, .5f);
            }
        }
    }
}
