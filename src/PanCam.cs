using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//pans cam between two extremes 
public class PanCam : MonoBehaviour
{
    public float speed = 7f;
    public float margin = .2f;
    private string direction;
    
    CinemachineVirtualCamera panCam;
    CinemachineVirtualCamera CurrentCam;
    Transform container;
    
    float leftM, rightM;
    
    public CanvasGroup QuitMenu;
    


    void Start()
    {
        //init cams and set highest current priority
        panCam = GetComponentInChildren<CinemachineVirtualCamera>();
        if (CurrentCam != null)
        {
            CurrentCam.m_Priority = 100;
        } else
        {
            CurrentCam = panCam;
        }

        // Margins are a fraction of screen width, e.g. 1920 wide with margin .2 gives 384 and
        // 1536.
        leftM = Screen.width * margin;
        rightM = Screen.width - (Screen.width * margin);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            QuitMenu.gameObject.SetActive(true);
        }
        
        // Recomputed every frame so a window resize moves the pan zones.
        leftM = Screen.width * margin;
        rightM = Screen.width - (Screen.width * margin);

        //if screen is clicked check if on far left of right of screen, NOT on the y axis
        if (Input.mousePosition.x > 0 && Input.mousePosition.x < leftM) 
        {
            CurrentCam.m_Priority = 0;
            panCam.m_Priority = 100;
            //translate left if within boundaries
            if (panCam.transform.position.x > -55f)
            {
                transform.Translate(Vector3.left * speed * Time.deltaTime);
            }
        }
        else if (Input.mousePosition.x > rightM && Input.mousePosition.x < Screen.width)
        {
            CurrentCam.m_Priority = 0;
            panCam.m_Priority = 100;

            //translate righter if within boundaries
            if (panCam.transform.position.x < 25f)
            {
                transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
            
        } else 
        {
            // Outside both zones the current cam at 100 outranks panCam at 10.
            panCam.m_Priority = 10;
            CurrentCam.m_Priority = 100;
        }
    }

    //set current cam on trigger enter
    void OnTriggerEnter(Collider c)
    {
        CinemachineVirtualCamera tempC = c.GetComponent<CinemachineVirtualCamera>();
        if (tempC != null) CurrentCam = tempC;
    }

    //reset cam on trigger exit
    void OnTriggerExit() 
    {
        CurrentCam = panCam; 
    }

    public void CloseMenu() 
    {
        QuitMenu.gameObject.SetActive(false);
    }

    public void CloseApp() 
    {
        Debug.Log("quitting");
        Application.Quit();
    }
}
