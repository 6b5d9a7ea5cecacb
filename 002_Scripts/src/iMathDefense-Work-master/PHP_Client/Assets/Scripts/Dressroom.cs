/*
 * Shows a row of selectable icons in one of two modes. Dress mode lists outfits and marks locked
 * ones, while equipment mode lists consumable items with their remaining stock. Start works out
 * availability, instantiates one itemPrefab per entry with textures from Resources, and gives each
 * icon an AnimPlane id and a screen-space hit rect. It then plays a staggered entry animation.
 * Update hit-tests the mouse against those rects: a press clicks and highlights an icon, and a
 * release over the same icon runs ExecuteMenu. ExecuteMenu either applies the choice or opens the
 * shared purchase dialog, and the static haveShowDialogFlag allows one dialog at a time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DressRoom : MonoBehaviour
{
	public GameLogic gameLogic;
	public ScreenControl screenControl;
	public GameObject itemPrefab;
	public Texture2D texItemNotAvailable;
	public GameObject changeEffectPrefab;
	public Texture2D equipmentBar;

	private bool[] dressAvail;
	private AnimPlane[] controls;
	private GameObject[] labels;

	private int lastPressedControl = -1;
	private bool ipad = false;
	public bool isEquipmentFlag = false;
	//每个Package里Item的下标,也就是itemID-1
	private GameObject[] item;
	/// <summary>
	/// Stock of each equipment item not already placed in a package slot; filled by GetItemNum and
	/// changed by SetItemNum.
	/// </summary>
	public int[] ItemNumArray;
	
	/// <summary>
	/// Static, so it is shared by every instance; Awake clears it each time the room loads.
	/// </summary>
	[System.NonSerialized]
	public static bool haveShowDialogFlag = false;
	
	public GameObject DialogPrefab;
	
	public void Awake()
	{
		Transform cam = transform.Find("Camera");
		cam.camera.fieldOfView = (!ipad) ? 45f : 50f;

		haveShowDialogFlag = false;
	}

	public IEnumerator Start()
	{
		float scaleFactor = Utils.GetScreenResProfile();
		// Maps the resolution profile to a sprite scale: at or above KScreenRes640960 gives 1.3,
		// exactly KScreenRes320480 gives 0.67, and anything else gives 1.
		if (scaleFactor >= GameConstants.KScreenRes640960) scaleFactor = 1.3f;
		else scaleFactor = ((scaleFactor == GameConstants.KScreenRes320480) ? 0.67f : 1);
		    
		if (isEquipmentFlag) {
			//equipment
			transform.Find("UI/Bar").renderer.material.mainTexture = equipmentBar;
			// Equipment mode treats every slot as available; the stock in ItemNumArray is what
			// limits use.
			this.dressAvail = new bool[6];
			int i = 0;
			for (i = 0; i < this.dressAvail.Length; i++)
			{
				this.dressAvail[i] = true;
			}
			GetItemNum();
		} else {
		    dressAvail = ((GameAddonManager)gameLogic.GetComponent(typeof(GameAddonManager))).GetDressAvailable();
		    // A dress the add-on manager reports as available is saved as 1 under its key. The
		    // reads below then also honour flags saved earlier, and Default counts as owned when
		    // its key was never written.
		    if (dressAvail[0])
		    {
		       PlayerPrefs.SetInt("DefaultNum",1);
		    }  
		    if (dressAvail[1])
		    {
		      PlayerPrefs.SetInt("RedCloudNum",1);
		    }
		    if (dressAvail[2])
		    {
		      PlayerPrefs.SetInt("EinsteinNum",1);
		    }
		    if (dressAvail[3])
		    {
		      PlayerPrefs.SetInt("HHoganNum",1);
		    }
		    if (dressAvail[4])
		    {
		       PlayerPrefs.SetInt("QianNum",1);
		    }
		    if (dressAvail[5])
		    {    
		       PlayerPrefs.SetInt("WasabiNum",1);
		    }
		     dressAvail[0] = PlayerPrefs.GetInt("DefaultNum", 1) == 1? true : false;
		     dressAvail[1] = PlayerPrefs.GetInt("RedCloudNum", 0) == 1? true : false;
		     dressAvail[2] = PlayerPrefs.GetInt("EinsteinNum", 0) == 1? true : false;
		     dressAvail[3] = PlayerPrefs.GetInt("HHoganNum", 0) == 1? true : false;
		     dressAvail[4] = PlayerPrefs.GetInt("QianNum", 0) == 1? true : false;
		     dressAvail[5] = PlayerPrefs.GetInt("WasabiNum", 0) == 1? true : false;
		}
		controls = new AnimPlane[dressAvail.Length];
		labels = new GameObject[dressAvail.Length];
		// Spreads the icons across local x from 11 down to -11; with 6 entries, delta is 4.4.
		float delta = 22f / (dressAvail.Length - 1);
		float itemWidth = ((ipad) ? 128 : 90) * scaleFactor;
		float itemHeight = ((ipad) ? 128 : 90) * scaleFactor; 
		float itemInterval = ((ipad) ? 28 : 24) * scaleFactor;
		// Centres the row of hit rects in screen pixels. For example, at scale 1.3 on a 960-wide
		// screen without ipad, each icon is 117 wide with 31.2 gaps, so the row is 6 * 117 + 5 *
		// 31.2 = 858 and itemX = 51.
		float itemX = (Screen.width - itemWidth * dressAvail.Length - itemInterval * Mathf.Max(0, dressAvail.Length - 1)) / 2;
		float itemY = Screen.height * ((!ipad) ? 0.26f : 0.27f) - itemHeight / 2;
		item = new GameObject[dressAvail.Length];
		for (int i = 0; i < dressAvail.Length; i++)
		{			
			item[i] = (GameObject)Instantiate(itemPrefab);
			item[i].transform.parent = transform.Find("UI");
			item[i].transform.localPosition = new Vector3(11 - i * delta, 1, -1.4f);
			item[i].transform.localEulerAngles = new Vector3(0, 0, 0);
			item[i].transform.localScale = new Vector3(1, 1, 1);
			string key = GameConstants.KDressKeys[i];
			// Locked entries load icon1 and available ones load icon; equipment mode reads from
			// Equipment/ plus the index instead of the dress key.
			string path = "Chicken Dress/" + key;
			if (isEquipmentFlag) {
				path = "Equipment/" + i;
			}
			//变幻外形开关
			SetTexture(item[i].transform.Find("Icon").gameObject, (!dressAvail[i])? (Resources.Load(path + "/icon1") as Texture2D) : (Resources.Load(path + "/icon") as Texture2D));
			SetTexture(item[i].transform.Find("Label").gameObject, Resources.Load(path + "/name") as Texture2D);
			
			controls[i] = (AnimPlane)item[i].transform.Find("Icon").GetComponent(typeof(AnimPlane));
			if (isEquipmentFlag) {
				// Ids are offset from KMenuEquipmentItem or KMenuDressItem so ExecuteMenu can
				// recover the index by subtraction.
				controls[i].SetId(GameConstants.KMenuEquipmentItem + i);
				ShowItemNum(item[i],i);
			} else {
				controls[i].SetId(GameConstants.KMenuDressItem + i);			
			}
			// These rects, not the 3D icons, are what Update tests the mouse against, so they must
			// stay lined up with the local positions set above.
			controls[i].SetHitRect(new Rect(itemX + (itemWidth + itemInterval) * i, itemY, itemWidth, itemHeight));
			labels[i] = item[i].transform.Find("Label").gameObject;
		}
		if (isEquipmentFlag) {
			screenControl.InitItemInPackage();
		}		
		// Start runs as a coroutine and waits for the entry animation to finish.
		yield return StartCoroutine(StartEntryAnimation());
		
	}
	public void GetItemNum() {
		// Stock is the saved total minus one for each package slot holding the item. Slots run
		// from PackageNum0 up to PackLevel (default 2) and store 1-based ids. For example, FuelNum
		// 3 with slot 0 holding id 3 leaves ItemNumArray[2] at 2.
		ItemNumArray = new int[dressAvail.Length];
		for (int i = 0; i < dressAvail.Length; i++) {
			ItemNumArray[i] = PlayerPrefs.GetInt(GetNameFromItemNum(i),0);
		}
		for (int i = 0; i < PlayerPrefs.GetInt("PackLevel",2); i++) {
			int slotItemId=PlayerPrefs.GetInt("PackageNum" + i,0);
			if (slotItemId>0) {
				ItemNumArray[slotItemId-1]=ItemNumArray[slotItemId-1]-1;	
			}		
		}
	}
	
	/// <summary>
	/// itemId is 1-based like the slot ids, so 0, an empty slot, is ignored; the count label is
	/// redrawn after the change.
	/// </summary>
	public void SetItemNum(int itemId,bool isPlusOne) {
		if (itemId - 1>=0) {		
			if (isPlusOne) {
				ItemNumArray[itemId - 1]=ItemNumArray[itemId - 1]+1;
			} else {
				ItemNumArray[itemId - 1]=ItemNumArray[itemId - 1]-1;	
			}
			ShowItemNum(item[itemId - 1],itemId - 1);
		}
	}
	//根据Item_num返回它的NumName
	private string GetNameFromItemNum(int num) {
		string result=string.Empty;
		// The index matches the i used for the Equipment/ resource folder and the ItemNumArray
		// slot, so this order must stay in step with them.
		switch (num) {
			case 0:
			result="AngelWingsNum";
			break;
			case 1:
			result="BlinkNum";
			break;
			case 2:
			result="FuelNum";
			break;
			case 3:
			result="GoldMagnetNum";
			break;
			case 4:
			result="TimeSandNum";
			break;
			case 5:
			result="RocketNum";
			break;
			default:
			result=string.Empty;
			break;
		}
		return result;
	}
	//根据Item_numname返回它的num
	private int GetNumFromItemName(string name) {
		int result=0;
		switch (name) {
			case "AngelWingsNum":
			result=0;
			break;
			case "BlinkNum":
			result=1;
			break;
			case "FuelNum":
			result=2;
			break;
			case "GoldMagnetNum":
			result=3;
			break;
			case "TimeSandNum":
			result=4;
			break;
			case "RocketNum":
			result=5;
			break;
			default:
			result=-1;
			break;

		}
		return result;
	}
	
	/// <summary>
	/// Writes the stock into the Icon/Num/Num TextMesh and turns on the number and its background;
	/// called from Start in equipment mode and from SetItemNum.
	/// </summary>
	public void ShowItemNum(GameObject item, int i) {
		(item.transform.FindChild("Icon/Num/Num").GetComponent(typeof(TextMesh)) as TextMesh).text = string.Empty + ItemNumArray[i];
		item.transform.FindChild("Icon/Num/Num").renderer.enabled=true;
		item.transform.FindChild("Icon/Num/NumBg").renderer.enabled=true;
	}
	public void Update()
	{
		Vector2 mousePosition = Input.mousePosition;
		mousePosition.y = Screen.height - mousePosition.y;
		// Hit rects are re-read from the AnimPlanes every frame rather than cached.
		Rect[] hitRects = new Rect[this.controls.Length];
		for (int i = 0; i < hitRects.Length; i++)
		{
			hitRects[i] = controls[i].GetHitRect();
		}
		if (Input.GetMouseButtonDown(0))
		{
			lastPressedControl = -1;
			// Feedback is immediate on press: the click animation, highlight and sound play even
			// if the release later misses.
			int idx = Utils.HitTest(mousePosition, hitRects);
			if (idx >= 0)
			{
				lastPressedControl = idx;
				this.ClickItem(lastPressedControl);
				//各种声音播放
				Utils.PlaySfx("click",1);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (lastPressedControl >= 0)
			{
				int idx = Utils.HitTest(mousePosition, hitRects);
				// Releasing over another icon or empty space cancels the action.
				if (idx == lastPressedControl) this.ExecuteMenu(lastPressedControl);
			}
			lastPressedControl = -1;
		}
	}
	
	private void ShowDialog(int type,int selectElement) {
		// Ignored while a dialog is already up. It disables screenControl, moves the scene's
		// DialogPrefab object into view, and leaves the return scene (1 for item, 2 for dress) and
		// the selection in GameConstants for the shop.
		if (!haveShowDialogFlag) {
			haveShowDialogFlag = true;
			screenControl.active = false;

			GameObject dialog = GameObject.Find("DialogPrefab");
			((DialogCtrl)dialog.GetComponent(typeof(DialogCtrl))).dialogType = 4;
			dialog.transform.position = new Vector3(10,2,-4);
			if (type == 1) {
				((TextMesh)dialog.transform.FindChild("Word").GetComponent(typeof(TextMesh))).text = "Would you like \nto get this item ?";
				GameConstants.KMenuShopBackScene = 1;			
				GameConstants.KMenuShopSelectElement = selectElement;
			} else if (type == 2) {
				((TextMesh)dialog.transform.FindChild("Word").GetComponent(typeof(TextMesh))).text = "Would you like \nto get this dress ?";
				GameConstants.KMenuShopBackScene = 2;			
				GameConstants.KMenuShopSelectElement = selectElement;
			}
		}
	}
	
	private void ExecuteMenu(int idx)
	{
		bool flag = false;
		int menuId = controls[idx].GetId();

		if (isEquipmentFlag) {
			int itemId = menuId - GameConstants.KMenuEquipmentItem;
			// With stock left, the item is handed to the package, the dialog is pushed away to
			// (0,60,0) and the one-dialog latch is cleared; with none, a purchase dialog opens.
			if (ItemNumArray[itemId] > 0) {
				haveShowDialogFlag = false;
				screenControl.active = true;
				GameObject.Find("DialogPrefab").transform.position = new Vector3(0,60,0);	
				screenControl.CtrlPackage(itemId + 1,true);				
				if (PlayerPrefs.GetInt("haveShowPackageHelp",0) == 0) {
					PlayerPrefs.SetInt("haveShowPackageHelp",1);
				}
			} else {
				int selectElement = 0;
				// Maps the equipment index to the shop's selection number; for example, index 2
				// maps to 7, and any unknown index maps to 1.
				switch (itemId) {
					case 0:
						selectElement = 2;
						break;
					case 1:
						selectElement = 3;
						break;
					case 2:
						selectElement = 7;
						break;
					case 3:
						selectElement = 4;
						break;
					case 4:
						selectElement = 5;
						break;
					case 5:
						selectElement = 6;
						break;
					default:
						selectElement = 1;
						break;
				} 
				ShowDialog(1,selectElement);
			}
		} else {
			// Only ids inside the dress range index dressAvail. A locked dress opens the purchase
			// dialog with a 1-based selection, and flag keeps the command from running.
			if ((menuId >= GameConstants.KMenuDressItem) && (menuId < GameConstants.KMenuDressItem + GameConstants.KDressCount))
			{
				int i = menuId - GameConstants.KMenuDressItem;
				if (!dressAvail[i]) {
					ShowDialog(2,i + 1);
					flag = true;
				}
			}
			// OnMenuCommand decides whether the change happens; only a true result reactivates
			// screenControl, hides the dialog and plays the effect.
			if (!flag && gameLogic.OnMenuCommand(menuId))
			{
				haveShowDialogFlag = false;
				screenControl.active = true;	
				GameObject.Find("DialogPrefab").transform.position = new Vector3(0,60,0);							
				PlayChangeEffect();
			}
		}
	}
	
	private IEnumerator StartEntryAnimation()
	{
		HighlightItem(gameLogic.GetCurDress());
		// Every icon starts turned to -90, then each gets its Rotate call 0.1 s after the previous
		// one, so they animate in one after another.
		for (int i = 0; i < controls.Length; i++) controls[i].SetRotate(0, -90);
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < controls.Length; i++)
		{
			yield return new WaitForSeconds(0.1f);
			controls[i].Rotate(0, -90, 0, 1.2f, EaseMotionEffect.Elastic);
		}
	}
	
	private void ClickItem(int idx)
	{
		controls[idx].Click(1.4f);
		// Locked entries still animate but leave the highlight where it was.
		if (dressAvail[idx]) HighlightItem(idx);
	}
	
	private void HighlightItem(int idx)
	{
		// The selected label is tinted red and all the others white.
		for (int i = 0; i < labels.Length; i++) labels[i].renderer.material.color = (i != idx) ? new Color(1,1,1,1) : new Color(1,0,0,1);
	}
	
	private void SetTexture(GameObject go, Texture2D tex)
	{
		go.renderer.material.mainTexture = tex;
	}
	
	private void PlayChangeEffect()
	{
		if (changeEffectPrefab != null)
		{
			// Spawns the effect 0.5 above and 1.5 toward negative z from the chicken; nothing
			// happens if no prefab is assigned.
			Vector3 pos = gameLogic.GetChickenController().transform.position + new Vector3(0, 0.5f, -1.5f);
			UnityEngine.Object.Instantiate(changeEffectPrefab, pos, Quaternion.identity);
		}
	}
}
