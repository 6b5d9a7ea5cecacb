/*
 * Draws the pause popup with immediate-mode GUI: a dimmed full-screen layer, a background image
 * and three buttons for resume, restart and level menu laid out in Awake. Update tracks press and
 * release on the buttons and advances their animations and the dim fade. A command is passed to
 * gameLogic, and the popup deactivates itself when it is accepted. Execute lets other code trigger
 * a button by its menu id.
 */
using UnityEngine;

public class PopupPause : MonoBehaviour
{
    public GameLogic gameLogic;
    public Texture2D texDim;
    public Texture2D bg;
    public Texture2D btnResume;
    public Texture2D btnRestart;
    public Texture2D btnMainMenu;

    private TextureLayer dim;
    private TextureLayer[] controls;
    private Rect rcPopup;

    private int lastPressedControl = -1;

    public virtual void Show() {
        // The dim layer fades from 0 to 0.5 opacity over 0.5s each time the popup opens.
        dim.Fade(0, 0.5f, 0.5f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
        gameObject.active = true;
    }

    public virtual void Hide() {
        gameObject.active = false;
    }

    public virtual bool IsShown() {
        return gameObject.active;
    }

    public virtual void Execute(int id) {
        int i;

        int index = -1;
        for (i = 0; i < controls.Length; ++i) {
            // An id that matches no button leaves index at -1 and does nothing.
            if (controls[i].GetId() == id) {
                index = i;
                break;
            }
        }

        if (index >= 0)
            ExecuteMenu(index);
    }

    public virtual void Awake() {
        float mul = Utils.GetScreenResProfile();
        // Same resolution scale as the other popups: 1.3 for the 640x960 profile and above, 0.67
        // for 320x480, otherwise 1.
        if( mul >= GameConstants.KScreenRes640960 ) mul = 1.3f;
        else if( mul == GameConstants.KScreenRes320480 ) mul = 0.67f;
        else mul = 1.0f;

        dim = new TextureLayer(-1, new Rect(0, 0, Screen.width, Screen.height), texDim);
        // The popup is centred horizontally, and its vertical centre sits at 217 scaled units from
        // the top of the screen.
        rcPopup = new Rect((Screen.width-bg.width*mul)/2, 217*mul-bg.height*mul/2, bg.width*mul, bg.height*mul);

        int numControls = 3;
        controls = new TextureLayer[numControls];

        float ctlWidth = 120*mul;
        float ctlMargin = 30*mul;
        // Splits the width left after both margins and the buttons into equal gaps; e.g. a
        // 500-wide popup at scale 1 gives (500-60-360)/2 = 40, so buttons start at x offsets 30,
        // 190 and 350.
        float ctlSpacing = (rcPopup.width - ctlMargin*2 - ctlWidth*numControls) / (numControls-1);

        for (int i = 0; i < numControls; ++i) {
            controls[i] = new TextureLayer((i == 0 ? GameConstants.KMenuResume : 
                (i == 1 ? GameConstants.KMenuRestart : GameConstants.KMenuLevelMenu)), 
                new Rect(rcPopup.x+ctlMargin+i*(ctlSpacing+ctlWidth), rcPopup.y +165*mul - ctlWidth/2, ctlWidth, ctlWidth), 
                (i == 0 ? btnResume : (i == 1 ? btnRestart : btnMainMenu)));
        }
    }

    public virtual void Update() {

        Vector2 mousePos = Input.mousePosition;
        mousePos.y = Screen.height - mousePos.y;
        
        int i, index;
        Rect[] rcTouchables = new Rect[controls.Length];
        for (i = 0; i < controls.Length; ++i)
            rcTouchables[i] = controls[i].GetHitRect();

        if (Input.GetMouseButtonDown(0)) {
            
            lastPressedControl = -1;
            index = Utils.HitTest(mousePos, rcTouchables);
            if (index >= 0) {
                lastPressedControl = index;
                controls[lastPressedControl].Click();
                Utils.PlaySfx("click", 1.0f);
            }
        } else if (Input.GetMouseButtonUp(0)) {
            if (lastPressedControl >= 0) {
                index = Utils.HitTest(mousePos, rcTouchables);
                if (index == lastPressedControl)
                    ExecuteMenu(lastPressedControl);
            }
            lastPressedControl = -1;

        }

        for (i = 0; i < controls.Length; ++i)
            if (controls[i].IsVisible() && controls[i].IsAnimating()) {
                controls[i].Animate();
            }
        dim.Animate();
    }

    /// <summary>
    /// Draw order sets layering: dim first, then the background, then the buttons on top.
    /// </summary>
    public virtual void OnGUI() {
        dim.Draw();
        GUI.DrawTexture(rcPopup, bg);

        for (int i = 0; i < controls.Length; ++i)
            if (controls[i].IsVisible()) {
                controls[i].Draw();
            }
    }

    private void ExecuteMenu(int index) {
        int id = controls[index].GetId();

        if (gameLogic.OnMenuCommand(id)) {
            gameObject.active = false;
        }
    }
}
