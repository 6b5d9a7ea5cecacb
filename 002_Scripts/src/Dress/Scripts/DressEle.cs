/*
 * Runs the dress shop page. One AnimPlane list holds the scroll bar in slot 0, the dress rows
 * after it and the buy button last, and Update hit-tests the pointer against their rects every
 * frame. A press starts a vertical drag of shopElement, which snaps to a 3.5-unit row on release
 * and sets topNum so that tapped rows map to the right dress. Ownership is a saved PlayerPrefs
 * count for each dress, mirrored by the toolNum indicator renderers, which ClickItem, Update and
 * buy read to decide whether the buy button acts. Buying deducts from the saved coin total, and
 * too few coins opens a dialog whose answer calls GoToGold or GoBack.
 */
using UnityEngine;

[System.Serializable]
public class DressEle : MonoBehaviour {
    /// <summary>
    /// Slot 0 is the scroll bar, slots 1..totalToolNum are the dress rows, and the slot after them
    /// is the buy button; Awake fills them in that order.
    /// </summary>
    private AnimPlane[] commands;
    private float scale;
    /// <summary>
    /// Control index under the pointer at press time, or -1; a release acts only when it hits this
    /// same control.
    /// </summary>
    private int lastPressedControl = -1;
    private int nextScene = -1;
    private Vector3 StartPosition=Vector3.zero;
    /// <summary>
    /// Drag state: 1 while the pointer is held and moving the list, 0 for the frame after release
    /// so snapping runs, and -1 when idle.
    /// </summary>
    private int scrollBarBtnState = -1;
    /// <summary>
    /// Pointer movement since the last frame in world units, which is pixels divided by 24.
    /// </summary>
    private float dragDelta=0;
    /// <summary>
    /// Lowest shopElement y the drag allows, and the origin for the row and bar-position math.
    /// </summary>
    private float scrollBarBtnBegnY;

    public GameObject shopElement;
    private GameObject tmp;
    /// <summary>
    /// Rows the list is scrolled by after snapping; it is added to a tapped row slot to get the
    /// dress index.
    /// </summary>
    private int topNum;
    public GameObject bar;
    public GameObject[] elementArray;
    public GameObject[] priceText;
    public Texture2D[] previewTexture;
    public GameObject previewPic;
    public GameObject previewText;
    public GameObject TotalGold;
    public GameObject GoldEleBuy;
    public GameObject[] elementSelect;
    public GameObject[] toolNum;
    public GameObject DialogPrefab;
    public Texture2D[] texBuy;
    private int TotalCoin;
    private int DefaultNum;
    private int QianNum;
    private int RedCloudNum;
    private int WasabiNum;
    private int EinsteinNum;
    private int HHoganNum;
    private int selectIndex;
    /// <summary>
    /// One flag per dress from GameAddonManager; a true flag makes GetToolSaveData mark that dress
    /// owned.
    /// </summary>
    private bool[] dressAvail = new bool[GameConstants.KDressCount];
    
    private int totalToolNum = GameConstants.KDressCount;
    private bool btnEnable = true;
    //scroll bar
    private float moveLength=7f;
    /// <summary>
    /// Divisor in the bar formula: 9 / moveNum gives 4.5 bar units per row scrolled.
    /// </summary>
    private float moveNum=2f;
    //dress description
    string[] description = {"Lovely beautiful chicken","A chief of the Oglala \nLakota", "A wise doctor", "Justicial Super man","Gentleman Mr.Qian", "Loyal intrepid warrior"};
    //dress price
    string[] priceTool = {" ","1000", "2000", "3000", "5000", "5000"};
    string[] pricePack = {"1000", "2500", "4000", "4000"};

    /// <summary>
    /// Builds the control list, loads saved ownership and coins, fills in prices and indicators,
    /// and highlights the current selection.
    /// </summary>
    public void Awake(){
        dressAvail=(this.gameObject.GetComponent(typeof(GameAddonManager)) as GameAddonManager).GetDressAvailable();
        // One slot for the bar, one per dress and one for the buy button.
        commands = new AnimPlane[1 + totalToolNum + 1];
		//scroll bar
		commands[0] = bar.GetComponent(typeof(AnimPlane)) as AnimPlane;

        //	small resolution devices
        if (Utils.GetScreenResProfile() == GameConstants.KScreenRes320480) {
            scale = 0.5f;
        }
        else {
            scale = 1f;
        }
        commands[0].SetId(GameConstants.KMenuShopScrollBarBtn);
        commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, 21 * scale, 103 * scale));
		scrollBarBtnBegnY=0;
			
		//item
		for (int i = 1; i <= totalToolNum; i++) {
			// Slot i wraps elementArray[i-1], so these slots are the visible rows rather than
			// dresses; Update adds topNum to turn a row into a dress index.
			commands[i] = elementArray[i - 1].GetComponent(typeof(AnimPlane)) as AnimPlane;
			commands[i].SetId(GameConstants.KMenuShopSelect);
            commands[i].SetHitRect(Utils.Map3DPlaneTo2D(commands[i].gameObject, 337 * scale, 70 * scale));
		}
        //buy
        commands[7] = GoldEleBuy.GetComponent(typeof(AnimPlane)) as AnimPlane;
        commands[7].SetId(GameConstants.KMenuShopBuy);
        commands[7].SetHitRect(Utils.Map3DPlaneTo2D(commands[7].gameObject, 84 * scale, 32 * scale));
		
        // This must run before the label and indicators below, which read the counts it loads.
        GetToolSaveData();
        //set total gold
        (TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = TotalCoin.ToString(); ;
        //show tool price
        for (int i = 0; i < priceText.Length; i++){
            (priceText[i].GetComponent(typeof(TextMesh)) as TextMesh).text = (priceTool[i]);
        }
        //set SetToolNum
        SetToolNum(DefaultNum, 0);
        SetToolNum(RedCloudNum, 1);
        SetToolNum(EinsteinNum, 2);
        SetToolNum(HHoganNum, 3);
        SetToolNum(QianNum, 4);
        SetToolNum(WasabiNum, 5);
       
        //position select bg
        SetSelectBg();
        dressAvail = (this.gameObject.GetComponent(typeof(GameAddonManager)) as GameAddonManager).GetDressAvailable();

        }

	//select appropriate dress
	public void Start(){
		if(GameConstants.KMenuShopSelectElement == 0)
			ClickItem(0);
		else{
			int i = GameConstants.KMenuShopSelectElement;
			float topRow=1;
			// At most two rows are scrolled. Dress 2 gives topRow 1, shop y 3.5 and bar y 0. Dress
			// 5 gives topRow 2, shop y 7, bar y -4.5 and then ClickItem(4).
			if(i>=4)
				topRow=2;
			else
				topRow=i-1;
			float offsetShop = topRow*3.5f;
			Vector3 shopPos = shopElement.transform.position;
			shopPos.y = offsetShop;
			shopElement.transform.position = shopPos;
			scrollBarBtnState = -1;	
			topNum = (int)topRow;
			float temp=moveLength/2-(shopElement.transform.position.y-scrollBarBtnBegnY);
			temp/=3.5f;
			temp*=9/moveNum;
			Vector3 barPos = bar.transform.position;
			barPos.y = temp;
			bar.transform.position = barPos;
			ClickItem(i-1);
			// Cleared so the next visit opens on the first dress unless a caller sets it again.
			GameConstants.KMenuShopSelectElement=0;
		}
	}

    /// <summary>
    /// Per-frame input handler, skipped entirely while a dialog has set btnEnable false.
    /// </summary>
    public void Update() {
        if (btnEnable) {
            Vector2 mousePosition = Input.mousePosition;
            // Flips y so the origin is top-left, the space in which hitRects are tested.
            mousePosition.y = Screen.height - mousePosition.y;
            int i;
            int controlIndex;
            // Rects are rebuilt every frame because the rows move with shopElement while dragging.
            Rect[] hitRects = new Rect[commands.Length];
            for ( i = 0; i < hitRects.Length; i++) {
                hitRects[i] = commands[i].GetHitRect();
            }
            //scroll bar button motion

            if (Input.GetMouseButtonDown(0)) {
                controlIndex = Utils.HitTest(mousePosition, hitRects);
                StartPosition = Input.mousePosition;
                scrollBarBtnState = 1;
                dragDelta = 0;

            }
            else if (Input.GetMouseButtonUp(0)) {
                if (scrollBarBtnState != 0)
                    scrollBarBtnState = 0;
            }

            if (scrollBarBtnState == 1) {
                // A 48-pixel upward move gives a dragDelta of 2. StartPosition is reset each frame
                // so the deltas do not add up.
                dragDelta = (Input.mousePosition.y - StartPosition.y) / 24;
                StartPosition = Input.mousePosition;
                // A step that keeps y within [scrollBarBtnBegnY, moveLength] is applied whole, and
                // any other step is dropped, so the list can stop short of an edge instead of
                // being clamped to it.
                if (shopElement.transform.position.y + dragDelta >= scrollBarBtnBegnY && shopElement.transform.position.y + dragDelta <= moveLength) {
                    Vector3 shopPos = shopElement.transform.position;
                    shopPos.y = shopElement.transform.position.y + dragDelta;
                    shopElement.transform.position = shopPos;
                    //scroll bar motion
                    float temp;
                    // Maps list position to bar position: y 0 gives (3.5/3.5)*4.5 = 4.5, y 3.5
                    // gives 0 and y 7 gives -4.5, so the bar moves opposite to the list.
                    temp = (moveLength / 2 - (shopElement.transform.position.y - scrollBarBtnBegnY));
                    temp /= 3.5f;
                    temp *= 9 / moveNum;
                    Vector3 barPos = bar.transform.position;
                    barPos.y = temp;
                    bar.transform.position = barPos;
                }
            }
            else if (scrollBarBtnState == 0) {
                float temp;
                float offsetShop;
                // Snaps to the nearest row. y 5.0 gives 1.43 and stays at row 1 (y 3.5), while y
                // 6.0 gives 1.71 and rounds up to row 2 (y 7). A fraction of exactly 0.5 rounds
                // down.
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
                // Snapping runs once, and topNum then holds the rows scrolled until the next drag.
                scrollBarBtnState = -1;
                topNum = row;
            }


            // The click logic tests the same press again after the drag handling in the same
            // frame.
            if (Input.GetMouseButtonDown(0)) {
                lastPressedControl = -1;
                controlIndex = Utils.HitTest(mousePosition, hitRects);
                if (controlIndex >= 0) {
                    lastPressedControl = controlIndex;
                    // The buy button animates only when the owned indicator for the selected dress
                    // is hidden.
                    if (controlIndex == 7 && (!toolNum[selectIndex].transform.renderer.enabled)) {
                        commands[lastPressedControl].Click();
                        Utils.PlaySfx("click", 1.0f);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0)) {
                // The test for greater than 0 excludes the scroll bar in slot 0, so releasing on
                // it does nothing here.
                if (lastPressedControl > 0) {
                    controlIndex = Utils.HitTest(mousePosition, hitRects);
                    if (controlIndex == lastPressedControl) {
                        if (controlIndex >= 1 && controlIndex <= totalToolNum) {
                            // Row slot plus rows scrolled gives the dress: with topNum 2, tapping
                            // slot 1 selects dress 2.
                            ClickItem(controlIndex + Mathf.Abs(topNum) - 1);
                        }
                        else if (controlIndex == 7)
                            if (!toolNum[selectIndex].transform.renderer.enabled)
                                buy();
                    }
                }
                // Reset on every release so that a release without a recorded press does nothing.
                lastPressedControl = -1;
            }
        }
    }

    /// <summary>
    /// Selects a dress by its index into toolNum, previewTexture and description, then updates the
    /// highlight, the preview and the buy button image.
    /// </summary>
    public void ClickItem(int item)
    {
        selectIndex = item;//0,1,2...
        SetSelectBg();
        previewPic.renderer.material.mainTexture = previewTexture[item];
        (previewText.GetComponent(typeof(TextMesh)) as TextMesh).text = description[item];
        // texBuy[1] marks an owned dress and texBuy[0] a buyable one.
        if (toolNum[selectIndex].transform.renderer.enabled) commands[7].SetImage(texBuy[1]);
        else commands[7].SetImage(texBuy[0]);
    }

    /// <summary>
    /// Loads the coin total and each dress count from PlayerPrefs, and writes 1 back for the
    /// default dress and for any dress GameAddonManager reports available, so those show as owned.
    /// </summary>
    void GetToolSaveData()
    {
        TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        DefaultNum = PlayerPrefs.GetInt("DefaultNum", 0);
        // Without a saved key the read gives 0, so the default dress is granted and saved here.
        if (DefaultNum == 0){
            PlayerPrefs.SetInt("DefaultNum", 1);
            DefaultNum = 1;
        }
        RedCloudNum = PlayerPrefs.GetInt("RedCloudNum", 0);
        EinsteinNum = PlayerPrefs.GetInt("EinsteinNum", 0);
        HHoganNum = PlayerPrefs.GetInt("HHoganNum", 0);
        QianNum = PlayerPrefs.GetInt("QianNum", 0);
        WasabiNum = PlayerPrefs.GetInt("WasabiNum", 0);
        //and available
        if (RedCloudNum == 0 && dressAvail[GameConstants.KDressItemIndian])
        {
            PlayerPrefs.SetInt("RedCloudNum", 1);
            RedCloudNum = 1;
        }
        if (EinsteinNum == 0 && dressAvail[GameConstants.KDressItemDoctor])
        {
            PlayerPrefs.SetInt("EinsteinNum", 1);
            EinsteinNum = 1;
        }
        if (HHoganNum == 0 && dressAvail[GameConstants.KDressItemAmerica])
        {
            PlayerPrefs.SetInt("HHoganNum", 1);
            HHoganNum = 1;
        }
        if (QianNum == 0 && dressAvail[GameConstants.KDressItemChina])
        {
            PlayerPrefs.SetInt("QianNum", 1);
            QianNum = 1;
        }
        if (WasabiNum == 0 && dressAvail[GameConstants.KDressItemJapan])
        {
            PlayerPrefs.SetInt("WasabiNum", 1);
            WasabiNum = 1;
        }
    }

    /// <summary>
    /// Shows only the highlight whose index equals selectIndex, so elementSelect is indexed by
    /// dress rather than by row slot.
    /// </summary>
    void SetSelectBg()
    {
        for (int i = 0; i < elementSelect.Length; i++)
        {
            if (i == selectIndex)
                elementSelect[i].transform.renderer.enabled = true;
            else
                elementSelect[i].transform.renderer.enabled = false;
        }
    }

    /// <summary>
    /// A count of 1 or more shows the indicator, and its visibility is the ownership test used
    /// elsewhere.
    /// </summary>
    void SetToolNum(int num, int index)
    {
        if (num >= 1)
            toolNum[index].transform.renderer.enabled = true;
        else
            toolNum[index].transform.renderer.enabled = false;
    }

    void buy()
    {
        // Prices are stored as strings and parsed on each purchase.
        if (TotalCoin < int.Parse(priceTool[selectIndex]))
        {
            //ask for more gold coin
            GameObject dialog = Instantiate(DialogPrefab) as GameObject;
            dialog.transform.localPosition = new Vector3(0, 0, 5);
            dialog.transform.Rotate(new Vector3(90, 180, 0));
            (dialog.GetComponent(typeof(Dialog)) as Dialog).text = "would you want to get \nmore gold coins?";
            (dialog.GetComponent(typeof(Dialog)) as Dialog).scriptWithMethodToInvoke = this.gameObject;
            (dialog.GetComponent(typeof(Dialog)) as Dialog).methodYes = "GoToGold";
            (dialog.GetComponent(typeof(Dialog)) as Dialog).methodNo = "GoBack";
            // Input stays blocked until the dialog calls GoToGold or GoBack by the names set
            // above; both set btnEnable back to true.
            btnEnable = false;
            (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).DisableButton(1);
        }
        else
        {
            // Each case adds one to the saved count, saves it, shows the owned indicator and swaps
            // the button to texBuy[1]; every case but the default also reports a named event
            // through AndroidPlugin.OnEvent.
            switch (selectIndex) {
                case 0:
                    if (DefaultNum >= 1)
                    {
                        print("eeeeeee top");
                    }
                    else
                    {
                        DefaultNum = PlayerPrefs.GetInt("DefaultNum", 0) + 1;
                        PlayerPrefs.SetInt("DefaultNum", DefaultNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                    }
                    break;
                case 1:
                    if (RedCloudNum >= 1)
                    {
                        print("eeeeeee top");
                    }
                    else
                    {
                        RedCloudNum = PlayerPrefs.GetInt("RedCloudNum", 0) + 1;
                        PlayerPrefs.SetInt("RedCloudNum", RedCloudNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                        AndroidPlugin.OnEvent("Red Cloud");
                    }
                    break;
                case 2:
                    if (EinsteinNum >= 1)
                    {
                        print("eeeeeee top");
                    }
                    else
                    {
                        EinsteinNum = PlayerPrefs.GetInt("EinsteinNum", 0) + 1;
                        PlayerPrefs.SetInt("EinsteinNum", EinsteinNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                        AndroidPlugin.OnEvent("Einstein");
                    }
                    break;
                case 3:
                    if (HHoganNum >= 1){
                        print("eeeeeee top");
                    }
                    else
                    {
                        HHoganNum = PlayerPrefs.GetInt("HHoganNum", 0) + 1;
                        PlayerPrefs.SetInt("HHoganNum", HHoganNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                        AndroidPlugin.OnEvent("Hogan");
                    }
                    break;
                case 4:
                    if (QianNum >= 1){
                        print("eeeeeee top");
                    }
                    else
                    {
                        QianNum = PlayerPrefs.GetInt("QianNum", 0) + 1;
                        PlayerPrefs.SetInt("QianNum", QianNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                        AndroidPlugin.OnEvent("Qian");
                    }
                    break;
                case 5:
                    if (WasabiNum >= 1){
                        print("eeeeeee top");
                    }
                    else
                    {
                        WasabiNum = PlayerPrefs.GetInt("WasabiNum", 0) + 1;
                        PlayerPrefs.SetInt("WasabiNum", WasabiNum);
                        toolNum[selectIndex].transform.renderer.enabled = true;
                        commands[7].SetImage(texBuy[1]);
                        AndroidPlugin.OnEvent("Wasabi");
                    }
                    break;
            }
            // Runs after the switch, then saves the total and refreshes the coin label.
            TotalCoin -= int.Parse(priceTool[selectIndex]);
            PlayerPrefs.SetInt("TotalCoin", TotalCoin);
            (TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = TotalCoin.ToString();
        }
    }

    /// <summary>
    /// Dialog Yes handler: switches ShopMenu to its gold page, then restores input here and on
    /// ShopMenu button 2.
    /// </summary>
    public void GoToGold()
    {
        (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).ClickGold();
        btnEnable = true;
        (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).EnableButton(2);
    }

    /// <summary>
    /// Dialog No handler: restores input and re-enables the ShopMenu button 1 that buy disabled.
    /// </summary>
    public void GoBack()
    {
        btnEnable = true;
        (GameObject.Find("ShopMenu").transform.GetComponent(typeof(ShopMenu)) as ShopMenu).EnableButton(1);    
    }
}
