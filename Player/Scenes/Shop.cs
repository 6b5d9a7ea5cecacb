// The Shop (ShopMenu with its Item, Dress and Gold elements, "DifficultTip" whose BuyGold takes the
// billing answers, and the Dialog prefab for short coins) and Free coins (MenuFreeCoins with its
// offers and "GetFreeCoins", whose GetCoin takes the offer wall's answers).
// Nothing here moves a plane by SetPos, so the planes stand where they are drawn, placed by the
// GUI pixel they cover; the element scripts map their hit rects in Awake, while the clone still
// stands where its prefab stands, before ShopMenu turns it (Rotate 90, -180, 0) as it turned the
// art in the Unity scene. Rows are 84 pixels apart, the drag that scrolls one row (the elements
// scroll a unit per 24 pixels, 3.5 units a row), and four show at a time: the rows below them are
// off the screen, as under the list's mask. The settings manager sets the sound effects on or off.
using UnityEngine;

public static partial class Scenes
{
	static void Shop()
	{
		MainCamera();
		ShopPlane("/Animation Planes/GoldEleBack", 60, 45, "back");
		ShopPlane("/Animation Planes/Item", 215, 45, "item");
		ShopPlane("/Animation Planes/Dress", 440, 45, "dress");
		ShopPlane("/Animation Planes/Gold", 665, 45, "gold");

		GameObject managers = Managers();
		GameLevelManager levels = managers.GetComponent<GameLevelManager>();
		ScreenEffect effect = Effect("/Screen Effect");
		Obj("/DifficultTip").AddComponent<BuyGold>();
		GameObject dialog = ShopDialog();

		GameObject go = Obj("/ShopMenu");
		go.AddComponent<Timer>();
		ShopMenu menu = go.AddComponent<ShopMenu>();
		menu.gameLevelManager = levels;
		menu.gameSettingManager = managers.GetComponent<GameSettingManager>();
		menu.screenEffect = effect;
		menu.texBtn = new[] { Tex("item"), Tex("item on"), Tex("dress"), Tex("dress on"), Tex("gold"), Tex("gold on") };
		menu.shopElement = new[] { ItemElement(dialog), DressElement(dialog), GoldElement(dialog) };
	}

	static GameObject ItemElement(GameObject dialog)
	{
		string[] names = { "angel wings", "blink", "gold magnet", "time sand", "rocket", "fuel", "bag" };
		string root = "/Item Element";
		ItemEle e = Obj(root).AddComponent<ItemEle>();
		e.shopElement = Obj(root + "/List");
		e.elementArray = new GameObject[7];
		e.elementSelect = new GameObject[7];
		e.priceText = new GameObject[7];
		e.toolNumText = new GameObject[6];
		for (int i = 0; i < 7; i++)
		{
			string row = root + "/List/Row " + i;
			e.elementArray[i] = ShopPlane(row, 220, 180 + 84 * i, "item " + names[i]).gameObject;
			e.elementSelect[i] = Shown(Obj(row + "/Select"), "item select");
			e.priceText[i] = Text(row + "/Price", 1.5f, -0.4f, 0).gameObject;
			if (i < 6) e.toolNumText[i] = Text(row + "/Count", 3, -0.4f, 0).gameObject;
		}
		e.packLevel = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			e.packLevel[i] = Shown(Obj(root + "/List/Row 6/Level " + (i + 1)), "bag level");
			e.packLevel[i].transform.localPosition = new Vector3(-2 + i * 0.5f, -0.4f, 0);
		}
		ShopParts(root);
		e.bar = Obj(root + "/Scroll Bar");
		e.previewPic = Obj(root + "/Preview");
		e.previewText = Obj(root + "/Preview Text");
		e.TotalGold = Obj(root + "/Total Gold");
		e.GoldEleBuy = Obj(root + "/Buy");
		e.previewTexture = Texs("item preview", 7);
		e.texBuy = new[] { Tex("buy"), Tex("buy max") };
		e.DialogPrefab = dialog;
		return Prefab(e.gameObject);
	}

	static GameObject DressElement(GameObject dialog)
	{
		string[] names = { "default", "red cloud", "einstein", "hogan", "qian", "wasabi" };
		string root = "/Dress Element";
		GameObject go = Obj(root);
		// the prefab's own level manager: the dress unlocks read the levels from save.dat
		go.AddComponent<GameAddonManager>().gameLevelManager = go.AddComponent<GameLevelManager>();
		DressEle e = go.AddComponent<DressEle>();
		e.shopElement = Obj(root + "/List");
		e.elementArray = new GameObject[6];
		e.elementSelect = new GameObject[6];
		e.priceText = new GameObject[6];
		e.toolNum = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			string row = root + "/List/Row " + i;
			e.elementArray[i] = ShopPlane(row, 220, 180 + 84 * i, "dress " + names[i]).gameObject;
			e.elementSelect[i] = Shown(Obj(row + "/Select"), "dress select");
			e.priceText[i] = Text(row + "/Price", 1.5f, -0.4f, 0).gameObject;
			e.toolNum[i] = Shown(Obj(row + "/Owned"), "dress owned");
		}
		ShopParts(root);
		e.bar = Obj(root + "/Scroll Bar");
		e.previewPic = Obj(root + "/Preview");
		e.previewText = Obj(root + "/Preview Text");
		e.TotalGold = Obj(root + "/Total Gold");
		e.GoldEleBuy = Obj(root + "/Buy");
		e.previewTexture = Texs("dress preview", 6);
		e.texBuy = new[] { Tex("buy"), Tex("buy owned") };
		e.DialogPrefab = dialog;
		return Prefab(go);
	}

	// The rows: the free coins offer, remove ads, then the coin packs; each with its buy button on the right.
	static GameObject GoldElement(GameObject dialog)
	{
		string[] names = { "free coins", "remove ads $0.99", "1000 gold $0.99", "5000 gold $4.99", "12000 gold $9.99", "25000 gold $19.99", "85000 gold $49.99" };
		string root = "/Gold Element";
		GoldEle e = Obj(root).AddComponent<GoldEle>();
		e.shopElement = Obj(root + "/List");
		e.elementArray = new GameObject[7];
		e.elementSelect = new GameObject[7];
		e.buyArray = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			string row = root + "/List/Row " + i;
			e.elementArray[i] = ShopPlane(row, 330, 180 + 84 * i, "gold " + names[i]).gameObject;
			e.elementSelect[i] = Shown(Obj(row + "/Select"), "gold select");
			e.buyArray[i] = ShopPlane(row + "/Buy", 700, 180 + 84 * i, "gold buy").gameObject;
		}
		e.bar = ShopPlane(root + "/Scroll Bar", 780, 300, "scroll bar").gameObject;
		e.TotalGold = ShopText(root + "/Total Gold", 720, 110, 0);
		e.DialogPrefab = dialog;
		return Prefab(e.gameObject);
	}

	// The item and dress elements' scroll bar, preview, coin total and Buy button.
	static void ShopParts(string root)
	{
		ShopPlane(root + "/Scroll Bar", 400, 300, "scroll bar");
		Shown(Obj(root + "/Preview"), "preview").transform.localPosition = ShopAt(600, 200, 0);
		ShopText(root + "/Preview Text", 600, 300, 0);
		ShopText(root + "/Total Gold", 600, 110, 0);
		ShopPlane(root + "/Buy", 600, 400, "buy");
	}

	// The dialog that ItemEle, DressEle and GoldEle instantiate: No and Yes call back their methodNo/methodYes.
	static GameObject ShopDialog()
	{
		GameObject go = Shown(Obj("/DialogPrefab"), "dialog");
		Dialog d = go.AddComponent<Dialog>();
		d.word = ShopText("/DialogPrefab/Word", 400, 200, -1);
		d.btn = new[] { ShopPlane("/DialogPrefab/No", 480, 290, "no", -1).gameObject, ShopPlane("/DialogPrefab/Yes", 320, 290, "yes", -1).gameObject };
		return Prefab(go);
	}

	static void FreeCoins()
	{
		MainCamera();
		ShopPlane("/Animation Planes/Back", 60, 45, "back");
		Obj("/GetFreeCoins").AddComponent<GetCoin>();
		Obj("/Game Manager").AddComponent<GameSettingManager>();

		GameObject go = Obj("/Free Coins Menu");
		go.AddComponent<Timer>();
		MenuFreeCoins menu = go.AddComponent<MenuFreeCoins>();
		menu.screenEffect = Effect("/Screen Effect");
		string[] names = { "500", "1000", "2000", "5500" };
		menu.elementArray = new GameObject[4];
		menu.elementSelect = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			menu.elementArray[i] = ShopPlane("/Offers/Offer " + i, 400, 150 + 84 * i, "free coins " + names[i]).gameObject;
			menu.elementSelect[i] = Shown(Obj("/Offers/Offer " + i + "/Select"), "free coins select");
		}
	}

	// Where GUI pixel (x, y) is seen at world depth z, through the camera at z -10 (field of view 60).
	static Vector3 ShopAt(float x, float y, float z)
	{
		float k = (z + 10) * Mathf.Tan(30 * Mathf.Deg2Rad) / 240;
		return new Vector3((x - 400) * k, (240 - y) * k, z);
	}

	// A plane at a GUI pixel, its world place set through its parents (which stand unturned at the origin or a row).
	static AnimPlane ShopPlane(string path, float x, float y, string texture, float z = 0)
	{
		Vector3 p = ShopAt(x, y, z);
		AnimPlane plane = Plane(path, p.x, p.y, p.z, texture);
		Transform parent = plane.transform.parent;
		if (parent != null) plane.transform.localPosition = p - parent.position;
		return plane;
	}

	static GameObject ShopText(string path, float x, float y, float z)
	{
		Vector3 p = ShopAt(x, y, z);
		return Text(path, p.x, p.y, p.z).gameObject;
	}
}
