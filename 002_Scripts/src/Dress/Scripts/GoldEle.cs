/*
 * Runs the gold shop page with the same drag-and-snap list as the dress page, but over 11 units
 * and with a set of buy-logo controls beside the row controls. Releasing on a row selects it, and
 * releasing on a logo selects its entry and calls AskBuy. AskBuy either opens the free-coins scene
 * for the first entry or shows a price dialog whose Yes answer calls Buy. Buy maps the selection
 * to a product string and passes it to the BuyGold component on the "DifficultTip" object. The
 * static btnEnable blocks input while a dialog is open, and the static changeCoin asks Update to
 * reload the coin label from PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class GoldEle : MonoBehaviour {
	/// <summary>
	/// Slot 0 is the scroll bar, slots 1..eleNum are the row panels, and slots eleNum+1..2*eleNum
	/// are the buy logos of those rows.
	/// </summary>
	private AnimPlane[] commands;
    private float scale;
    private int lastPressedControl = -1;
    private int nextScene = -1;
    private Vector3 StartPosition = Vector3.zero;
    private int scrollBarBtnState = -1;
    private float dragDelta = 0;
    private float scrollBarBtnBegnY;
    /// <summary>
    /// Rows scrolled after the last snap; added to a tapped slot to find the entry.
    /// </summary>
    private int topNum;

	private GameObject tmp;

	public GameObject shopElement;
	public GameObject bar;
	public GameObject[] elementArray;
	
	//hit area for goldcoin image
	public GameObject[] buyArray;
	/// <summary>
	/// Entry index into elementSelect; it is -1 until the first tap, so no highlight shows after
	/// Awake.
	/// </summary>
	private int selectIndex=-1;
    /// <summary>
    /// AskBuy and Buy index this with selectIndex minus one, because entry 0 opens the free-coins
    /// scene instead.
    /// </summary>
    private string[] goldPrice = { "remove ads", "1000 gold", "5000 gold", "12000 gold", "25000 gold", "85000 gold" };
    private string[] moneyPrice = { "0.99", "0.99", "4.99", "9.99", "19.99", "49.99" };
	
	public GameObject[] elementSelect;
	
	//scroll bar
	private float moveLength=11f;
	private float moveNum=3f;
	private int eleNum=7;

    public GameObject DialogPrefab;
    public GameObject TotalGold;
    [System.NonSerialized]
    public static bool changeCoin = false;

    [System.NonSerialized]
    public static bool btnEnable = true;

    private bool isIphone = false;

    public void Awake(){
        // Set to false here, so the layout keeps moveLength 11, moveNum 3 and eleNum 7.
        isIphone = false;
        if (isIphone)
        {
            moveLength = 3.5f;
            moveNum = 1f;
            eleNum = 5;
        }

        //	small resolution devices
        if (Utils.GetScreenResProfile() == GameConstants.KScreenRes320480)
        {
            scale = 0.5f;
        }
        else
        {
            scale = 1f;
        }

        // With eleNum 7 this gives 15 slots.
        commands = new AnimPlane[1 + eleNum+eleNum];
        
		//scroll bar
		commands[0] = bar.GetComponent(typeof(AnimPlane)) as AnimPlane;
	    commands[0].SetId(GameConstants.KMenuShopScrollBarBtn);
        commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, 21 * scale, 103 * scale));
		scrollBarBtnBegnY=0;

        (TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = (PlayerPrefs.GetInt("TotalCoin", 0)).ToString(); ;
			
		//item
		for (int i = 1; i < 1 +eleNum; i++) {
			commands[i] = elementArray[i - 1].GetComponent(typeof(AnimPlane)) as AnimPlane;
			commands[i].SetId(GameConstants.KMenuShopSelect);
            commands[i].SetHitRect(Utils.Map3DPlaneTo2D(commands[i].gameObject, 588 * scale, 76 * scale));  
		}

        //buyinglogo
        for (int i = 1 + eleNum; i < 1 + eleNum + eleNum; i++)
        {
            commands[i] = buyArray[i - (1 + eleNum)].GetComponent(typeof(AnimPlane)) as AnimPlane;
            commands[i].SetId(GameConstants.KMenuShopBuy);
            // Logo rects use the overload that takes the row object, so each logo is mapped
            // together with its row panel.
            commands[i].SetHitRect(Utils.Map3DPlaneTo2D(commands[i].gameObject, elementArray[i - (1 + eleNum)], 84 * scale, 32 * scale));
        }

        //position select bg
        SetSelectBg();
    }

    public void Start()
    {
        btnEnable = true;
    }

    public void Update()
    {
        if (btnEnable)
        {
            Vector2 mousePosition = Input.mousePosition;
            mousePosition.y = Screen.height - mousePosition.y;
            int i;
            int controlIndex;
            Rect[] hitRects = new Rect[commands.Length];
            for (i = 0; i < hitRects.Length; i++)
            {
                hitRects[i] = commands[i].GetHitRect();
            }
            //scroll bar button motion
            if (Input.GetMouseButtonDown(0))
            {
                controlIndex = Utils.HitTest(mousePosition, hitRects);
                StartPosition = Input.mousePosition;
                scrollBarBtnState = 1;
                dragDelta = 0;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (scrollBarBtnState != 0)
                    scrollBarBtnState = 0;
            }
            if (scrollBarBtnState == 1)
            {
                dragDelta = (Input.mousePosition.y - StartPosition.y) / 24;
                StartPosition = Input.mousePosition;
                if (shopElement.transform.position.y + dragDelta >= scrollBarBtnBegnY &&
                   shopElement.transform.position.y + dragDelta <= moveLength)
                {
                    Vector3 shopPos = shopElement.transform.position;
                    shopPos.y = shopElement.transform.position.y + dragDelta;
                    shopElement.transform.position = shopPos;

                    //scroll bar motion
                    float temp;
                    // Bar position from list position: y 0 gives (5.5/3.5)*3, about 4.71, y 5.5
                    // gives 0, and y 11 gives about -4.71.
                    temp = (moveLength / 2 - (shopElement.transform.position.y - scrollBarBtnBegnY));
                    temp /= 3.5f;
                    temp *= 9 / moveNum;
                    Vector3 barPos = bar.transform.position;
                    barPos.y = temp;
                    bar.transform.position = barPos;
                }
            }
            else if (scrollBarBtnState == 0)
            {
                float temp;
                float offsetShop;
                // Same nearest-row snap as the dress page at 3.5 units a row; within the 0 to 11
                // drag range, row ends between 0 and 3.
                temp = (shopElement.transform.position.y - scrollBarBtnBegnY) / 3.5f;
                int row = (int)(temp);
                float fraction = temp - row;
                if (!(Mathf.Abs(fraction) <= 0.5f))
                    row += 1;
                offsetShop = row * 3.5f;

                Vector3 shopPos = shopElement.transform.position;
                shopPos.y = offsetShop;
                shopElement.transform.position = shopPos;

                //scroll bar motion

                temp = (moveLength / 2 - (shopElement.transform.position.y - scrollBarBtnBegnY));
                temp /= 3.5f;
                temp *= 9 / moveNum;
                Vector3 barPos = bar.transform.position;
                barPos.y = temp;
                bar.transform.position = barPos;
                scrollBarBtnState = -1;
                topNum = row;
            }

            if (Input.GetMouseButtonDown(0))
            {
                lastPressedControl = -1;
                controlIndex = Utils.HitTest(mousePosition, hitRects);
                // Index 0, the scroll bar, is never recorded as a press target.
                if (controlIndex >= 1)
                {
                    lastPressedControl = controlIndex;

                    //buy button touch
                    if (controlIndex >= (1 + eleNum) && controlIndex < (1 + eleNum + eleNum))
                    {
                        // Animates the logo slot shifted by the rows scrolled rather than the slot
                        // that was hit.
                        commands[lastPressedControl + Mathf.Abs(topNum)].Click();
                        Utils.PlaySfx("click", 1.0f);
                    }

                }
            }
            else if (Input.GetMouseButtonUp(0))
            {


                if (lastPressedControl >= 1)
                {
                    controlIndex = Utils.HitTest(mousePosition, hitRects);
                    if (controlIndex == lastPressedControl)
                    {
                        // With topNum 1, releasing on logo slot 8 gives scrolledIndex 9 and
                        // selectIndex 1, and releasing on row slot 2 gives selectIndex 2.
                        int scrolledIndex = controlIndex + Mathf.Abs(topNum);
                        if (scrolledIndex >= 1 && scrolledIndex < (1 + eleNum))
                        {
                            selectIndex = scrolledIndex - 1;
                            SetSelectBg();
                        }
                        else if (controlIndex >= (1 + eleNum) && controlIndex < (1 + eleNum + eleNum))
                        {
                            selectIndex = scrolledIndex - (1 + eleNum);
                            SetSelectBg();

                            AskBuy();

                        }
                    }

                }
                lastPressedControl = -1;
            }

            // Polled each frame while input is enabled, so a change raised while a dialog is open
            // shows once input returns.
            if (changeCoin == true)
            {
                (TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = PlayerPrefs.GetInt("TotalCoin", 0).ToString();
                changeCoin = false;
            }

        }
    }
	void SetSelectBg(){	
		for(int i=0; i<elementSelect.Length; i++)
		{
			if(i==selectIndex)
				elementSelect[i].transform.renderer.enabled = true;
			else
                elementSelect[i].transform.renderer.enabled = false;
		}
	}

    /// <summary>
    /// Entry 0 goes to the free-coins scene with a back-scene value of 0; other entries show a
    /// price prompt and block input until Buy or GoBack runs.
    /// </summary>
    void AskBuy()
    {
        if (selectIndex == 0 && !isIphone)//call offerwall
        {
            GameConstants.KMenuFreeCoinsBackScene = 0;
            (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).GotoScene(GameConstants.KScreenFreeCoins);
        }
        else
        {
            GameObject dialog = Instantiate(DialogPrefab) as GameObject;
            dialog.transform.localPosition = new Vector3(0, 0, 5);
            dialog.transform.Rotate(new Vector3(90, 180, 0));
            // Entry n reads price slot n-1: selectIndex 1 gives "remove ads" for $0.99, and
            // selectIndex 2 gives "1000 gold" for $0.99.
            int numTemp = selectIndex;
            if (isIphone)
                numTemp++;
            else
                numTemp--;
            (dialog.GetComponent(typeof(Dialog)) as Dialog).text = "do you want to buy \n" + goldPrice[numTemp] + " for \n$" + moneyPrice[numTemp]+"？";
            (dialog.GetComponent(typeof(Dialog)) as Dialog).scriptWithMethodToInvoke = this.gameObject;
            (dialog.GetComponent(typeof(Dialog)) as Dialog).methodYes = "Buy";
            (dialog.GetComponent(typeof(Dialog)) as Dialog).methodNo = "GoBack";
            btnEnable = false;
            (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).DisableButton(2);
        }
    }

    /// <summary>
    /// Dialog Yes handler using the same n-1 mapping as AskBuy; for example, selectIndex 3 sends
    /// "5000".
    /// </summary>
    public void Buy()
    {
        string sendNum=null;
        int numTemp = selectIndex;
        if (isIphone)
            numTemp++;
        else
            numTemp--;
        switch(numTemp)
        {
            case 0:
                sendNum = "removead";
                break;
            case 1:
                sendNum = "1000";
                break;
            case 2:
                sendNum = "5000";
                break;
            case 3:
                sendNum = "12000";
                break;
            case 4:
                sendNum = "25000";
                break;
            case 5:
                sendNum = "85000";
                break;
        }
        (GameObject.Find("DifficultTip").transform.GetComponent(typeof(BuyGold)) as BuyGold).Buy(sendNum);
        // Input is given back here only when isIphone is false.
        if (!isIphone)
        {
            btnEnable = true;
            (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).EnableButton(2);
        }
    }

    /// <summary>
    /// Dialog No handler: restores input and re-enables the ShopMenu button 2 that AskBuy disabled.
    /// </summary>
    public void GoBack()
    {
        btnEnable = true;
        (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).EnableButton(2);        
    }
}
