/*
 * Places, and optionally resizes, a UI object relative to a camera's visible screen, once, at
 * Start. Awake first sets a stage-based horizontal offset for the object named BackGate in the
 * _game scene. Start measures the object through its box or sphere collider and scales it by the
 * camera aspect if asked. It then anchors the object to one of nine screen points, plus an offset
 * counted in multiples of its own size, and may remove the collider afterwards.
 */
using UnityEngine;

public class UIBatcher : MonoBehaviour
{
    public enum POSITION
    {
        LEFT_TOP = 0,
        LEFT_CENTER,
        LEFT_BOTTOM,
        MIDDLE_TOP,
        MIDDLE_CENTER,
        MIDDLE_BOTTOM,
        RIGHT_TOP,
        RIGHT_CENTER,
        RIGHT_BOTTOM,
    }

    public Camera UI_Camera;

    public POSITION UI_Position;

    /// <summary>
    /// Offsets from the anchor, in units of the object's measured width and height. Positive x
    /// moves right, and positive y moves down.
    /// </summary>
    public float fdist_x;
    public float fdist_y;

    public bool isPosition = true;

    public bool isScale;

    public bool isBackScale;

    public bool isColliderDestroy;

    float myScreen_x;
    float myScreen_y;
    float myScreen_width;
    float myScreen_height;

    float mySize_x;
    float mySize_y;

    float scaleSize;

    BoxCollider myBox;

    void Awake()
    {
        // BackGate's offset grows with the decrypted current stage: stages below 6 get 0, stages 6
        // to 9 get 4, and 10 or more get 8.5 widths.
        if (Application.loadedLevelName == "_game")
        {
            if (name == "BackGate")
            {
                if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 6)
                {
                    fdist_x = 0;
                }
                else if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 10)
                {
                    fdist_x = 4.0f;
                }
                else
                {
                    fdist_x = 8.5f;
                }
               
            }
         }
    }

    void Start()
    {
        // With no collider, a BoxCollider is added just to measure the object. A sphere leaves
        // myBox null, and any other collider type is cast to BoxCollider, which throws for a mesh
        // or capsule.
        if (gameObject.GetComponent<Collider>() == null)
        {
            myBox = gameObject.AddComponent<BoxCollider>();
        }
        else if (GetComponent<Collider>().GetType().ToString() == "UnityEngine.SphereCollider")
        {
            myBox = null;
        }
        else
        {
            myBox = (BoxCollider)gameObject.GetComponent<Collider>();
        }
        if (UI_Camera == null)
        {
            UI_Camera = Camera.main;
        }
        // The world-space left and bottom edges come from screen point (0,0); width and height
        // come from the right and top screen edges.
        myScreen_x = UI_Camera.ScreenToWorldPoint(Vector3.zero).x;
        myScreen_y = UI_Camera.ScreenToWorldPoint(Vector3.zero).y;
        myScreen_width = UI_Camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - myScreen_x;
        myScreen_height = UI_Camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y - myScreen_y;

        if (isScale)
        {
            // aspect times 0.75 is 1 at 4:3, so only wider or narrower screens rescale; at 16:9 it
            // is about 1.33.
            scaleSize = UI_Camera.aspect * 0.75f;
            transform.localScale = new Vector3(scaleSize * transform.localScale.x, scaleSize * transform.localScale.y, 1);

            if (myBox != null)
            {
                mySize_x = myBox.size.x * scaleSize;
                mySize_y = myBox.size.y * scaleSize;
            }
            else
            {
                // For a sphere the size is the scaled diameter.
                GetComponent<SphereCollider>().radius *= scaleSize;
                mySize_x = GetComponent<SphereCollider>().radius * 2.0f;
                mySize_y = GetComponent<SphereCollider>().radius * 2.0f;
            }
        }
        else if (isBackScale)
        {
            scaleSize = UI_Camera.aspect * 0.75f;
            // s*(2-s) is at most 1 and equals 1 at s = 1, so the object shrinks on either side of
            // 4:3; at 16:9, 1.33*0.67 gives about 0.89.
            scaleSize = scaleSize * (2.0f - scaleSize);
            transform.localScale = new Vector3(scaleSize * transform.localScale.x, scaleSize * transform.localScale.y, 1);

            if (myBox != null)
            {
                mySize_x = myBox.size.x * scaleSize;
                mySize_y = myBox.size.y * scaleSize;
            }
            else
            {
                GetComponent<SphereCollider>().radius *= scaleSize;
                mySize_x = GetComponent<SphereCollider>().radius * 2.0f;
                mySize_y = GetComponent<SphereCollider>().radius * 2.0f;
            }

        }
        else
        {
            if (myBox != null)
            {
                mySize_x = myBox.size.x;
                mySize_y = myBox.size.y;
            }
            else
            {
                mySize_x = GetComponent<SphereCollider>().radius * 2.0f;
                mySize_y = GetComponent<SphereCollider>().radius * 2.0f;
            }
        }

        if (isPosition)
        {
            if (UI_Position == POSITION.LEFT_TOP)
            {
                // Each anchor puts the object's edge on the screen edge by moving half its size
                // inwards. For example, left -5, top 3, size 1 and no offset give (-4.5, 2.5).
                transform.position = new Vector3(myScreen_x + mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height - mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.LEFT_CENTER)
            {
                // CENTER anchors use the screen's vertical middle with no half-size shift, so the
                // object's centre sits on it.
                transform.position = new Vector3(myScreen_x + mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.LEFT_BOTTOM)
            {
                transform.position = new Vector3(myScreen_x + mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.MIDDLE_TOP)
            {
                // MIDDLE anchors likewise centre the object horizontally on the screen.
                transform.position = new Vector3(myScreen_x + myScreen_width * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height - mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.MIDDLE_CENTER)
            {
                transform.position = new Vector3(myScreen_x + myScreen_width * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.MIDDLE_BOTTOM)
            {
                transform.position = new Vector3(myScreen_x + myScreen_width * 0.5f + fdist_x * mySize_x, myScreen_y + mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.RIGHT_TOP)
            {
                transform.position = new Vector3(myScreen_x + myScreen_width - mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height - mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.RIGHT_CENTER)
            {
                transform.position = new Vector3(myScreen_x + myScreen_width - mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + myScreen_height * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
            else if (UI_Position == POSITION.RIGHT_BOTTOM)
            {
                transform.position = new Vector3(myScreen_x + myScreen_width - mySize_x * 0.5f + fdist_x * mySize_x, myScreen_y + mySize_y * 0.5f - fdist_y * mySize_y, transform.position.z);
            }
        }

        if (isColliderDestroy)
        {
            // Runs after measuring, so a collider added only for sizing can be removed; it removes
            // a collider the object already had as well.
            Destroy(transform.GetComponent<Collider>());
        }
    }
}
