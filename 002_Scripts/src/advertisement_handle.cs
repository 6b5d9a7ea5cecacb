/*
 * Shows a timed screen before the home screen: Awake finds the Timer on the same object and sets
 * nextScene to KScreenHome, Start schedules a 3-second KAdvertisementDelay, and the Timer's
 * OnTimer message starts an asynchronous load of nextScene. Meanwhile FixedUpdate keeps the screen
 * orientation in step with a landscape device and passes changes to an external rotation call, and
 * OnGUI fades the GUI alpha.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class advertisement_handle : MonoBehaviour
{
    public Texture2D fadeOutTexture;

    private Timer timer;
    private bool ipad;
    private int nextScene;
    private int drawDepth;
    private float fadeSpeed;
    private float alpha;
    private int fadeDir;
    private ScreenOrientation orientation;

    public advertisement_handle()
    {
        nextScene = -1;
        drawDepth = -1000;
        fadeSpeed = 0.2f;
        alpha = 1;
        fadeDir = -1;
        orientation = ScreenOrientation.LandscapeLeft;
    }

    public virtual void Awake()
    {
        timer = (GetComponent(typeof(Timer)) as Timer);
        ipad = (Utils.GetScreenResProfile() == GameConstants.KScreenRes7681024);
        nextScene = GameConstants.KScreenHome;
        BMW.setFunid(4, 1);
    }

    public virtual void Start()
    {
        if (timer != null)
        {
            timer.Reset();
            timer.AddTimer(TimerId.KAdvertisementDelay, 3);
        }
        return;
    }

    public virtual void FixedUpdate()
    {
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
        // The external call runs only when the screen orientation differs from the last one seen
        // and is landscape.
        if (orientation != Screen.orientation)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                BMW.BMWrotateToOrientation((Screen.orientation != ScreenOrientation.LandscapeLeft) ? DeviceOrientation.LandscapeRight : DeviceOrientation.LandscapeLeft);
            }
            orientation = Screen.orientation;
        }
        return;
    }

    public virtual void OnGUI()
    {
        // With fadeDir -1 and speed 0.2 per second, alpha falls from 1 to 0 in about five seconds;
        // Clamp01 keeps it in range, so fadeOut's -1 becomes 0 before rising.
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);
        Color color = GUI.color;
        color.a = alpha;
        GUI.color = color;
        GUI.depth = drawDepth;
        return;
    }

    public virtual void fadeIn()
    {
        alpha = 1;
        fadeDir = -1;
    }

    public virtual void fadeOut()
    {
        alpha = -1;
        fadeDir = 1;
    }

    public virtual void Update()
    {
    }

    public virtual void OnTimer(TimerId id)
    {
        // Any other timer id, or a negative nextScene, is ignored.
        if (id == TimerId.KAdvertisementDelay && nextScene >= 0)
        {
            StartCoroutine(LoadScene(nextScene));
            BMW.SetHiddenView4(true);
            BMW.saveData();
        }
        return;
    }

    private IEnumerator LoadScene(int scene)
    {
        // Loads the scene held in nextScene; the coroutine finishes when the load completes.
        AsyncOperation async = Application.LoadLevelAsync(nextScene);
        yield return async;
    }
}
