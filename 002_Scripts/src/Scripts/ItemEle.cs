/*
 * Runs a shop screen: a vertically scrolling list of seven items, six stackable tools (0 to 5) and
 * a pack upgrade at packPos, with preview, prices, coin total and a buy button. Awake registers
 * hit targets in commands (0 scroll bar, 1 buy button, 2 to 8 rows), loads coins, tool counts and
 * pack level from PlayerPrefs and fills the labels. Update turns mouse input into dragging, row
 * snapping, selection and purchases. On a coin shortfall buy opens a Dialog that calls GoToGold or
 * GoBack by name, and input stays off until one runs.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ItemEle : MonoBehaviour {

	/// <summary>
	/// Seven rows; commands holds one slot for the bar, one for the buy button and one per row,
	/// nine in all.
	/// </summary>
	private const int 				totalToolNum = 7;
	
	private AnimPlane[] 			commands;
	private float					kScale;

	private Vector3						StartPosition = Vector3.zero;
	/// <summary>
	/// -1 idle, 1 while held (list follows the pointer), 0 for the one frame after release that
	/// snaps the list to a row.
	/// </summary>
	private int							scrollBarBtnState = -1;
	private float						dragDelta;
	private float						scrollBarBtnBegnY;
	/// <summary>
	/// Top row of the list after the last snap or Start, 0 to 3; added to a tapped row to find the
	/// item index.
	/// </summary>
	private int							topNum;

	public	GameObject					shopElement;
	private GameObject 					tmp;
	public	GameObject 					bar;

	public	GameObject[] 				elementArray;
	public	GameObject[] 				priceText;
	public	GameObject[] 				packLevel;

	public	Texture2D[] 				previewTexture;

	public	GameObject 					previewPic;
	public	GameObject 					previewText;

	public	GameObject					TotalGold;
	public	GameObject					GoldEleBuy;
	public	GameObject[] 				elementSelect;
	public	GameObject[]				toolNumText;
	
	public	GameObject 					DialogPrefab;
	
	private int 						lastPressedControl = -1;
	
	public	Texture2D[]					texBuy;

	private int							TotalCoin;
	private int							PackLevel;
	/// <summary>
	/// Owned counts for tools 0 to 5, in the key order of GetToolSaveData; the pack (item 6) has no
	/// count.
	/// </summary>
	private int[]						toolNum = new int[6];
	private int							selectIndex;

	private int							nextScene = -1;
	private int							packPos = 6;
	
	private bool						btnEnable = true;

	/// <summary>
	/// Highest list y while dragging, the lowest being scrollBarBtnBegnY; with moveNum it also
	/// scales the bar position.
	/// </summary>
	private float						moveLength = 11f;
	private float						moveNum = 3.0f;

	private string[] description 		=new string[]{
		"chicken can easily fly \nthough hills.",
		"chicken move forward \n50M ultra-speed.",
		"the ability to get all gold \ncoins nearby ",
		"Turn the clock back to the \nmoment  before  chicken\n falling from hills",
		"The most portable \naircraft",
		"You can use Angel Wings,\nBlink,Gold Magnet and \nRocket for more 5s.",
		"the number of  items that \nthe chicken carry in a \nround."};
	
	/// <summary>
	/// Prices as strings, parsed in buy; entry 6 is overwritten by SetPackLevel with the current
	/// pack price.
	/// </summary>
	private string[] priceTool 			=new string[]{
		"1500",
		"1000",
		"300",
		"500",
		"1000",
		"200",
		"1000"};
	
	/// <summary>
	/// Indexed by PackLevel - 2, so levels 2, 3 and 4 cost 1000, 2500 and 4000; level 5 is the top,
	/// where buying is refused.
	/// </summary>
	private string[] pricePack 			=new string[]{
		"1000",
		"2500",
		"4000",
		""};

	public virtual void Awake () {
		// Initialize command array
		commands = new AnimPlane[1 + totalToolNum + 1];
		commands[0] = bar.GetComponent(typeof(AnimPlane)) as AnimPlane;
		// Halves every hit-rect size on the 320x480 profile.
		kScale = Utils.GetScreenResProfile() == GameConstants.KScreenRes320480 ? 0.5f : 1.0f;
		commands[0].SetId(GameConstants.KMenuShopScrollBarBtn);
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, 21*kScale, 103*kScale));
		// Lowest list y and origin of all row math (row = y / 3.5).
		scrollBarBtnBegnY = 0;

		int cmdIdx = 1;

		commands[1] = GoldEleBuy.GetComponent(typeof(AnimPlane)) as AnimPlane;
		commands[1].SetId(GameConstants.KMenuShopBuy);
		commands[1].SetHitRect(Utils.Map3DPlaneTo2D(commands[1].gameObject, 84*kScale, 32*kScale));

		cmdIdx = 2;
		
		for (int i = 0; i < totalToolNum; i++)
		{
			commands[cmdIdx + i] = elementArray[i].GetComponent(typeof(AnimPlane)) as AnimPlane;
			commands[cmdIdx + i].SetId(GameConstants.KMenuShopSelect);
			commands[cmdIdx + i].SetHitRect(Utils.Map3DPlaneTo2D(commands[cmdIdx + i].gameObject, 337 * kScale, 70*kScale));
		}
		
		// Must precede SetPackLevel, which reads PackLevel; SetPackLevel in turn updates
		// priceTool[6] before the loop below copies prices into the labels.
		GetToolSaveData();
		SetPackLevel();
		
		(TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = TotalCoin.ToString();
		
		for (int i = 0; i < priceText.Length; i++) {
			(priceText[i].GetComponent(typeof(TextMesh)) as TextMesh).text = priceTool[i];
		}
		
		for (int i = 0; i < toolNum.Length; i++) {
			(toolNumText[i].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[i].ToString();
		}

		SetSelectBg();
	}
	
	public virtual void Start () {
		if (GameConstants.KMenuShopSelectElement ==0)
		{
			ClickItem(0);
		}else
		{
			// A request of 1 opens the pack (item 6) at row 3, 6 or more also uses row 3, others
			// use row and item index - 2. Example: 4 gives row 2, list y 7, item 2.
			int index =GameConstants.KMenuShopSelectElement;
			float topRow =0;
			if (index ==1 || index >=6) topRow =3; else topRow =index -2;

			shopElement.transform.position =new Vector3(shopElement.transform.position.x,topRow*3.5f,shopElement.transform.position.z);

			// Bar y falls as the list rises: ((5.5 - listY) / 3.5) * 3. Example: listY 7 gives
			// about -1.29; listY 0 gives 4.71, listY 11 gives -4.71.
			float scrollBarLocal =((moveLength/2 - (shopElement.transform.position.y - scrollBarBtnBegnY))/3.5f)*(9.0f/moveNum);
			bar.transform.position =new Vector3(bar.transform.position.x,scrollBarLocal,bar.transform.position.z);
			scrollBarBtnState =-1;
			topNum =(int)topRow;

			if(index ==1)ClickItem(6);
			else ClickItem(index -2);

			GameConstants.KMenuShopSelectElement =0;


		}

	}

	// Update is called once per frame
	public virtual void Update () {
	
		// False while the shortfall dialog is open, which blocks dragging, snapping and clicks
		// alike.
		if (btnEnable) {
			//屏幕点击后的处理
			Vector2 touchPos = Input.mousePosition;
			// Flips y so it grows downward from the top of the screen before hit testing.
			touchPos.y = Screen.height - touchPos.y;
			int i;
			//存储屏幕上的所有按键
			UnityEngine.Rect[] hitRects = new UnityEngine.Rect[commands.Length];
			for (i = 0; i < hitRects.Length; i++) {
				hitRects[i] = commands[i].GetHitRect();
			}
			int hitTestResult;
			if (Input.GetMouseButtonDown(0)) {
				hitTestResult = Utils.HitTest(touchPos, hitRects);
				StartPosition = Input.mousePosition;
				// Any press starts drag mode, wherever it lands.
				scrollBarBtnState = 1;
				dragDelta = 0;
			} else if (Input.GetMouseButtonUp(0)) {
				if (scrollBarBtnState != 0)
					scrollBarBtnState = 0; 
			}

			
			if (scrollBarBtnState == 1) {
				// StartPosition is reset each frame, so the list moves by that frame's pointer
				// motion / 24; 48 units up moves it 2.
				dragDelta = (Input.mousePosition.y - StartPosition.y)/24;
				StartPosition = Input.mousePosition;

				//开始移动的检测
				if(shopElement.transform.position.y + dragDelta >= scrollBarBtnBegnY && shopElement.transform.position.y + dragDelta <= moveLength){
					//处理滚动条的移动
					float scrolBarPos =0;
					float scrolBarlocal = 0;
					shopElement.transform.position =new Vector3(shopElement.transform.position.x,shopElement.transform.position.y + dragDelta,shopElement.transform.position.z);
					scrolBarlocal =((moveLength/2 - (shopElement.transform.position.y - scrollBarBtnBegnY))/3.5f)*(9.0f/moveNum);
					bar.transform.position =new Vector3(bar.transform.position.x,scrolBarlocal,bar.transform.position.z);
				}
			} else if (scrollBarBtnState == 0) {
				float rowPos =0;
				float snappedY =0;
				// Snaps to the nearest 3.5 row: y 5.6 gives rowPos 1.6 and row 2, y 7. Drag bounds
				// keep y in 0..11, so row is 0 to 3.
				rowPos =(shopElement.transform.position.y - scrollBarBtnBegnY)/3.5f;
				int row =UnityBuiltins.parseInt(rowPos);
				float fraction =rowPos - row;
				if( Mathf.Abs(fraction) >0.5f) row +=1;
				snappedY =row*3.5f;

				shopElement.transform.position =new Vector3(shopElement.transform.position.x,snappedY,shopElement.transform.position.z);

				//处理滚动条的移动
				float scrolBarPos =0;
				float scrolBarlocal = 0;
				scrolBarPos =(shopElement.transform.position.y - scrollBarBtnBegnY)/3.5f;
				scrolBarlocal =((moveLength/2 - (shopElement.transform.position.y - scrollBarBtnBegnY))/3.5f)*(9.0f/moveNum);
				bar.transform.position =new Vector3(bar.transform.position.x,scrolBarlocal,bar.transform.position.z);


				scrollBarBtnState = -1;
				topNum =row;
			}

			// Only the buy button gives feedback on press, and for the pack only below level 5;
			// other hits are remembered for the release check.
			if (Input.GetMouseButtonDown(0) ) {
				lastPressedControl = -1;
				i = Utils.HitTest(touchPos, hitRects);
				
				if (i >= 0) {
					lastPressedControl = i;
					if(i ==1 ){
						if(selectIndex ==packPos){
							if(PackLevel <5){
								commands[lastPressedControl].Click();
								Utils.PlaySfx("click",1.0f);
							}
						}else{
							commands[lastPressedControl].Click();
							Utils.PlaySfx("click",1.0f);
						}
					}

				}
			} else if (Input.GetMouseButtonUp(0)) {
				//处理按下按键之后的逻辑
				if (lastPressedControl > 0 ) {
					// Reached only for a press on the buy button or a row; the release must land
					// on the same control.
					i = Utils.HitTest(touchPos, hitRects);
					if (i == lastPressedControl) {
						if(i >=2 && i<= totalToolNum){
							// Row command i selects item i - 2 + topNum; with topNum 2, command 3
							// selects item 3.
							ClickItem(i - 1 + Mathf.Abs(topNum)-1);
						}else if(i ==1){
							if(selectIndex ==packPos){
								if(PackLevel <5)buy();
							}else buy();
						}
					}
				}
				lastPressedControl = -1;
			}
		}
		
	}
	
	/// <summary>
	/// item must be 0 to 6 for previewTexture and description; the button shows texBuy[1] only for
	/// the pack at level 5 or more.
	/// </summary>
	public virtual void ClickItem (int item) {
		selectIndex =item;
		SetSelectBg();
		previewPic.renderer.material.mainTexture =previewTexture[item];
		(previewText.GetComponent(typeof(TextMesh)) as TextMesh).text =description[item];
		if(selectIndex ==packPos){
			if(PackLevel <5)commands[1].SetImage(texBuy[0]);
			else commands[1].SetImage(texBuy[1]);
		}else commands[1].SetImage(texBuy[0]);
	}

	/// <summary>
	/// 获取道具存档
	/// </summary>
	void GetToolSaveData(){
		// Missing keys give 0 coins, pack level 2 and no tools.
		TotalCoin =PlayerPrefs.GetInt("TotalCoin",0);
		PackLevel =PlayerPrefs.GetInt("PackLevel",2);

		toolNum[0] =PlayerPrefs.GetInt("AngelWingsNum",0);
		toolNum[1] =PlayerPrefs.GetInt("BlinkNum",0);
		toolNum[2] =PlayerPrefs.GetInt("GoldMagnetNum",0);
		toolNum[3] =PlayerPrefs.GetInt("TimeSandNum",0);
		toolNum[4] =PlayerPrefs.GetInt("RocketNum",0);
		toolNum[5] =PlayerPrefs.GetInt("FuelNum",0);
	}

	/// <summary>
	/// 更新等级
	/// </summary>
	void SetPackLevel(){
		// Clamps PackLevel to 2..5 and saves any corrected value, keeping pricePack[PackLevel - 2]
		// in range.
		if(PackLevel-2 <0) {
			PlayerPrefs.SetInt("PackLevel",2);
			PackLevel =2;
		}
		if(PackLevel-2 > pricePack.Length-1){
			PlayerPrefs.SetInt("PackLevel",pricePack.Length-1+2);
			PackLevel =pricePack.Length-1+2;
		}

		(priceText[packPos].GetComponent(typeof(TextMesh)) as TextMesh).text =pricePack[PackLevel-2];
		priceTool[packPos] =pricePack[PackLevel-2];
		int i;
		// Shows the first PackLevel - 2 indicators and hides the rest; level 4 shows two.
		for (i = 0; i < PackLevel-2; i++) {
			packLevel[i].transform.renderer.enabled =true;
		}
		for (; i < packLevel.Length; i++) {
			packLevel[i].transform.renderer.enabled =false;
		}
	}


	/// <summary>
	/// 每次点击改变选中框的状态
	/// </summary>
	void SetSelectBg(){
		for(int i=0;i<elementSelect.Length;i++){
			if(i==selectIndex){
				elementSelect[i].transform.renderer.enabled =true;
			}else{
				elementSelect[i].transform.renderer.enabled =false;
			}
		}
	}

	/// <summary>
	/// 收集道具到背包中
	/// </summary>
	void buy(){
		// On a shortfall nothing is deducted; a Dialog is spawned whose answers call GoToGold or
		// GoBack on this object by name.
		if(TotalCoin <UnityBuiltins.parseInt(priceTool[selectIndex])){
			GameObject dialog = Instantiate(DialogPrefab) as GameObject;
			dialog.transform.localPosition = new Vector3(0, 0, 5);
			dialog.transform.Rotate(new Vector3(90, 180, 0));
			(dialog.GetComponent(typeof(Dialog)) as Dialog).text = "would you want to get \nmore gold coins?";
			(dialog.GetComponent(typeof(Dialog)) as Dialog).scriptWithMethodToInvoke = this.gameObject;
			(dialog.GetComponent(typeof(Dialog)) as Dialog).methodYes = "GoToGold";
			(dialog.GetComponent(typeof(Dialog)) as Dialog).methodNo = "GoBack";
			// Shop input and ShopMenu button 0 stay off until a dialog callback runs.
			btnEnable =false;
			(((GameObject.Find("ShopMenu").transform).GetComponent(typeof(ShopMenu)) as ShopMenu)).DisableButton(0);
		}else{
			TotalCoin -=UnityBuiltins.parseInt(priceTool[selectIndex]);
			PlayerPrefs.SetInt("TotalCoin",TotalCoin);
			(TotalGold.GetComponent(typeof(TextMesh)) as TextMesh).text = TotalCoin.ToString();
			switch(selectIndex){
				//0
				case 0:
					// Each tool case rereads the saved count, adds one, saves it, refreshes the
					// label and reports an event through AndroidPlugin.OnEvent.
					toolNum[selectIndex] =PlayerPrefs.GetInt("AngelWingsNum",0) + 1;
					PlayerPrefs.SetInt("AngelWingsNum",toolNum[selectIndex]);
					(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("Angel Wings");
					break;
				//1
				case 1:
					toolNum[selectIndex] =PlayerPrefs.GetInt("BlinkNum",0) + 1;
					PlayerPrefs.SetInt("BlinkNum",toolNum[selectIndex]);
					(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("Blink");
					break;
				//2
				case 2:
					toolNum[selectIndex] =PlayerPrefs.GetInt("GoldMagnetNum",0) + 1;
					PlayerPrefs.SetInt("GoldMagnetNum",toolNum[selectIndex]);
					(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("Gold Magnet");
					break;
				//3
				case 3:
					toolNum[selectIndex] =PlayerPrefs.GetInt("TimeSandNum",0) + 1;
					PlayerPrefs.SetInt("TimeSandNum",toolNum[selectIndex]);
					(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("Time Sand");
					break;
				//4
				case 4:
					toolNum[selectIndex] =PlayerPrefs.GetInt("RocketNum",0) + 1;
					PlayerPrefs.SetInt("RocketNum",toolNum[selectIndex]);
					(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("Rocket");
					break;
				//5
				case 5:
					toolNum[selectIndex] =PlayerPrefs.GetInt("FuelNum",0) + 1;
					PlayerPrefs.SetInt("FuelNum",toolNum[selectIndex]);
				(toolNumText[selectIndex].GetComponent(typeof(TextMesh)) as TextMesh).text = toolNum[selectIndex].ToString();
					AndroidPlugin.OnEvent("5s");
					break;
				//6
				case 6:
					// Raises the saved level by one; SetPackLevel then clamps it and refreshes
					// price and indicators.
					PackLevel =PlayerPrefs.GetInt("PackLevel",2) + 1;
					PlayerPrefs.SetInt("PackLevel",PackLevel);
					SetPackLevel();
					if(PackLevel <5)commands[1].SetImage(texBuy[0]);
					else commands[1].SetImage(texBuy[1]);
					AndroidPlugin.OnEvent("pack");
					break;
			}
		}
	}
	
	public virtual void GoToGold () {
		(((GameObject.Find("ShopMenu").transform).GetComponent(typeof(ShopMenu)) as ShopMenu)).ClickGold();
		btnEnable =true;
		(((GameObject.Find("ShopMenu").transform).GetComponent(typeof(ShopMenu)) as ShopMenu)).EnableButton(2);
	}
	
	public virtual void GoBack () {
		// Restores input and the ShopMenu button that buy disabled.
		btnEnable =true;
		(((GameObject.Find("ShopMenu").transform).GetComponent(typeof(ShopMenu)) as ShopMenu)).EnableButton(0);
	}

}				// ItemEle
