/*
 * Runs a shop screen with four tabs: ability, skill, role and prop. Each tab refills the same four
 * item rows with sprites, explanations, prices and owned state, read from the Share tables,
 * GameServer.OnCheckRole and ReadWriteData.RoleInfo. Start looks up the child objects, hooks every
 * clickable object to Click and opens the ability tab. Click switches tabs by object name and
 * handles purchases by object identity: it subtracts the price from the money label, saves the
 * balance, calls GameServer.buyItem, then OnBuy updates the current tab. mSelect records which
 * Init method ran last, and both the purchase id and the OnBuy branch depend on it.
 */
using UnityEngine;
using Assets.scripts.com.sellelio.pk.manager;
using Assets.scripts.com.sellelio.pk.service;

public class UpdateScene : MonoBehaviour {

	private GameObject mReturnBack;
	private GameObject mAbility;
	private GameObject mSkill;
	private GameObject mSelectRole;
	private GameObject mProp;
	private GameObject mBeginGame;
	private GameObject mSpriteSelect;
	private GameObject mShow;
	private GameObject mTransparentScene;
	private GameObject mBuyMessage;

	/// <summary>
	/// Every per-row array is indexed by row 0..3 and filled once in Start; item_level holds four
	/// star sprites for each row.
	/// </summary>
	private GameObject[] item = new GameObject[4];
	private GameObject[] item_btn = new GameObject[4];
	private UIImageButton[] item_imgbtn = new UIImageButton[4];
	private UISprite[] item_spritebtn = new UISprite[4];
	private UILabel[] item_label = new UILabel[4];
	private UISprite[] item_sprite = new UISprite[4];
	private UISprite[] item_spriteName = new UISprite[4];
	private UILabel[] item_spriteExplain = new UILabel[4];
	private UILabel[] item_propNum = new UILabel[4];
	private UISprite[,] item_level = new UISprite[4,4];
	private UILabel mMoney;
	private UISprite mBuyMessageResult;
	/// <summary>
	/// Current tab: 1 ability, 2 skill, 3 role, 4 prop; mSelect - 1 is the first index into the
	/// Share tables.
	/// </summary>
	private int mSelect;

	// Use this for initialization
	void Start () {
		mReturnBack = transform.FindChild("ReturnBack").gameObject;
		mAbility = transform.FindChild("Ability").gameObject;
		mSkill = transform.FindChild("Skill").gameObject;
		mSelectRole = transform.FindChild("SelectRole").gameObject;
		mProp = transform.FindChild("Prop").gameObject;
		mSpriteSelect = transform.FindChild("SpriteSelect").gameObject;
		mSpriteSelect.SetActive (false);
		mBeginGame = transform.FindChild ("BeginGame").gameObject;
		mMoney = transform.FindChild ("Label").GetComponent<UILabel>();
		// Click later reads the balance back from this label's text, so it must always hold a
		// plain integer.
		mMoney.text = Share.mMoney.ToString ();
		mShow = transform.FindChild ("ShowButton").gameObject;
		mBuyMessage = transform.FindChild ("BuyMessage").gameObject;
		mBuyMessageResult = mBuyMessage.transform.FindChild ("Sprite").GetComponent<UISprite> ();
		mTransparentScene = transform.FindChild ("TransparentScene").gameObject;
		// TransparentScene appears only together with BuyMessage and catches a click that
		// dismisses the popup early.
		mTransparentScene.SetActive (false);
		for(int i = 0; i < 4; i++){
			item[i] = transform.FindChild("GameObject/item" + i).gameObject;
			item_btn[i] = item[i].transform.FindChild("UpdateLevel").gameObject;
			item_imgbtn[i] = item_btn[i].GetComponent<UIImageButton>();
			item_spritebtn[i] = item_btn[i].transform.FindChild("Background").GetComponent<UISprite>();
			item_label[i] = item[i].transform.FindChild("Money/Label").GetComponent<UILabel>();
			item_sprite[i] = item[i].transform.FindChild("Sprite").GetComponent<UISprite>();
			item_spriteName[i] = item[i].transform.FindChild("SpriteName").GetComponent<UISprite>();
			item_spriteExplain[i] = item[i].transform.FindChild("SpriteExplain").GetComponent<UILabel>();
			item_propNum[i] = item[i].transform.FindChild("ShowPropNum/Label").GetComponent<UILabel>();

			// A row and its buy button share one handler; Click tells them apart by reference, not
			// by name.
			UIEventListener.Get(item[i]).onClick +=Click;
			UIEventListener.Get(item_btn[i]).onClick += Click;

			for(int j = 0; j < 4; j++){
				item_level[i,j] = item[i].transform.FindChild("Level/level"+j).GetComponent<UISprite>();
				// Every star starts unlit; InitAbility lights owned levels but never unlights
				// them, so this reset is what keeps the display correct.
				item_level[i,j].spriteName = "xing1";
			}
		}

		// Must run after the arrays are filled, since it reads every row.
		InitAbility ();

		UIEventListener.Get(mReturnBack).onClick +=Click;
		UIEventListener.Get(mAbility).onClick += Click;
		UIEventListener.Get(mSkill).onClick += Click;
		UIEventListener.Get(mSelectRole).onClick +=Click;
		UIEventListener.Get(mProp).onClick += Click;
		UIEventListener.Get(mBeginGame).onClick += Click;
		UIEventListener.Get(mTransparentScene).onClick +=Click;
	}

	private void InitAbility(){
		// Reactivates the fourth row, which InitProp deactivates.
		item [3].SetActive (true);
		mSelect = 1;
		mSpriteSelect.SetActive (false);
		mShow.transform.localPosition = new Vector3 (-310f, 200f, 0f);
		
		for(int i = 0; i < 4; i++){
			for(int j = 0; j < 4; j++){
				item_level[i,j].gameObject.SetActive(true);
			}
			item_imgbtn[i].normalSprite = "xiulianannui";
			item_imgbtn[i].hoverSprite = "xiulianannui";
			item_imgbtn[i].pressedSprite = "xiulianannui1";
			item_spritebtn[i].spriteName = "xiulianannui";
			item_propNum[i].transform.parent.gameObject.SetActive(false);
			item_spriteExplain[i].text = Share.strSpriteExplain[mSelect - 1,i];
			item_sprite[i].spriteName = Share.strSprite[mSelect - 1,i];
			item_spriteName[i].spriteName = Share.strSpriteName[mSelect - 1,i];
			
			// The stored level gives the price 1800 * (level + 1), e.g. level 2 shows 5400; level
			// 4 is the maximum and hides the buy controls.
			string level = GameServer.OnCheckRole("Ability" + i);
			item_label[i].text = (1800 * (int.Parse(level) + 1)).ToString();
			
			for(int j = 0; j < int.Parse(level); j++){
				item_level[i,j].spriteName = "xing";
			}
			if(int.Parse(level) == 4 )
				HideBuy(i);
			else
				ShowBuy(i);
		}
	}
	private void InitSkill(){
		item [3].SetActive (true);
		mSelect = 2;
		mShow.transform.localPosition = new Vector3 (-175, 200, 0);
		mSpriteSelect.SetActive (false);
		
		for(int i = 0; i < 4; i++){
			for(int j = 0; j < 4; j++){
				// Skill, role and prop tabs hide all stars.
				item_level[i,j].gameObject.SetActive(false);
			}
			item_imgbtn[i].normalSprite = "shengjiannui";
			item_imgbtn[i].hoverSprite = "shengjiannui";
			item_imgbtn[i].pressedSprite = "shengjiannui1";
			item_spritebtn[i].spriteName = "shengjiannui";
			item_propNum[i].transform.parent.gameObject.SetActive(false);

			item_sprite[i].spriteName = Share.strSprite[mSelect - 1,i];
			item_spriteExplain[i].text = Share.strSpriteExplain[mSelect - 1,i];
			item_spriteName[i].spriteName = Share.strSpriteName[mSelect - 1,i];

			string selectString = GameServer.OnCheckRole("Skill" + i);
			// Every skill has a flat price of 7200 and counts as owned when its stored flag is
			// "1".
			item_label[i].text =  "7200";
			if(selectString == "1")
				HideBuy(i);
			else
				ShowBuy(i);
		}
	}
	private void InitRole(){
		mSelect = 3;
		item [3].SetActive (true);
		mShow.transform.localPosition = new Vector3 (-40, 200, 0);
		
		// DefaultRole holds a 1-based row number, with "0" meaning none; e.g. "2" places the
		// marker at item[1]'s height, x = 200.
		string selectString = GameServer.OnCheckRole("DefaultRole");
		if(selectString != "0"){
			mSpriteSelect.transform.localPosition = new Vector3 (200,item[int.Parse(selectString)-1].transform.localPosition.y,0);
			mSpriteSelect.SetActive(true);
		}
		
		for(int i = 0; i < 4; i++){
			for(int j = 0; j < 4; j++){
				item_level[i,j].gameObject.SetActive(false);
			}
			item_imgbtn[i].normalSprite = "kaiqi";
			item_imgbtn[i].hoverSprite = "kaiqi";
			item_imgbtn[i].pressedSprite = "kaiqi1";
			item_spritebtn[i].spriteName = "kaiqi";
			item_label[i].text =  "7200";
			item_propNum[i].transform.parent.gameObject.SetActive(false);
			item_sprite[i].spriteName = Share.strSprite[mSelect - 1,i];
			item_spriteExplain[i].text = Share.strSpriteExplain[mSelect - 1,i];
			item_spriteName[i].spriteName = Share.strSpriteName[mSelect - 1,i];
			
			// Owned roles hide their buy button, and Click treats a hidden button as proof of
			// ownership when a row is clicked to select it.
			selectString = GameServer.OnCheckRole("RoleType" + i);
			if(selectString == "1")
				HideBuy(i);
			else
				ShowBuy(i);
		}
	}
	private void InitProp(){
		mSelect = 4;
		mShow.transform.localPosition = new Vector3 (95, 200, 0);
		mSpriteSelect.SetActive (false);
		
		for(int i = 0; i < 4; i++){
			for(int j = 0; j < 4; j++){
				item_level[i,j].gameObject.SetActive(false);
			}
			// Rows 0..2 cost 600, 600 and 400; row 3 is hidden on this tab.
			if(i == 0)
				item_label[i].text =  "600";
			if(i == 1)
				item_label[i].text =  "600";
			if(i == 2)
				item_label[i].text =  "400";
			if(i < 3){
				item_imgbtn[i].normalSprite = "gou2";
				item_imgbtn[i].hoverSprite = "gou2";
				item_imgbtn[i].pressedSprite = "gou22";
				item_spritebtn[i].spriteName = "gou2";
				item_propNum[i].transform.parent.gameObject.SetActive(true);
				// Props can be bought repeatedly, so the count is shown and the buy controls stay
				// visible.
				item_propNum[i].text = ReadWriteData.RoleInfo["Prop" + i];
				item_sprite[i].spriteName = Share.strSprite[mSelect - 1,i];
				item_spriteExplain[i].text = Share.strSpriteExplain[mSelect - 1,i];
				item_spriteName[i].spriteName = Share.strSpriteName[mSelect - 1,i];

				ShowBuy(i);
			}
			else{
				item[i].SetActive(false);
			}
		}
	}

	private void Click(GameObject obj){
		// Independent ifs rather than else-if: each branch tests a different name or reference,
		// and item clicks fall through to the loop below.
		if (obj.name == "BeginGame") {
			Share.mUIManager.showUI (1);//转到选关界面
			Share.mUIManager.DestroyUI (3);//销毁当前界面
		}
		if (obj.name == "ReturnBack") {
			Share.mUIManager.showUI (0);//转到选择界面
			Share.mUIManager.DestroyUI (3);//销毁当前界面
			DecYeZiManager.getInstanse ().ShowMenuStyle ();
		}
		if (obj.name == "TransparentScene") {
			mBuyMessage.SetActive(false);
			mTransparentScene.SetActive(false);
			// Drops the pending auto-hide, since the popup is already closed.
			CancelInvoke ("DisapperBuyMessage");
		}
		if (obj.name == "Ability") {
			InitAbility();
		}
		if (obj.name == "Skill") {
			InitSkill();
		}
		if (obj.name == "SelectRole") {
			InitRole();
		}
		if (obj.name == "Prop") {
			InitProp();
		}
		for (int i = 0; i < 4; i++) {
			// On the role tab, clicking an owned role's row makes it the default and saves the
			// 1-based index.
			if (obj == item [i] && mSelect == 3 && !item_btn [i].activeSelf) {
				mSpriteSelect.SetActive (true);
				mSpriteSelect.transform.localPosition = new Vector3 (200, item[i].transform.localPosition.y, 0);
				ReadWriteData.RoleInfo["DefaultRole"] = (i + 1).ToString();
				ReadWriteData.WriteFile("DefaultRole");
			}
			if(obj == item_btn[i]){	
				// Balance and price both come from label text, e.g. 9000 - 5400 leaves 3600; a
				// negative result shows the "jbbz" popup for half a second and buys nothing.
				int temp = int.Parse (mMoney.text) - int.Parse (item_label [i].text);
				if(temp >= 0){
					mMoney.text = temp.ToString();
					Share.mMoney = int.Parse(mMoney.text);
					ReadWriteData.RoleInfo["Money"] = mMoney.text;
					ReadWriteData.WriteFile("Money");
					SoundsManager.getInstanse().PlayDeductGold();

					// The item id is 4 * (mSelect - 1) + i + 1, which gives 1..16; e.g. skill tab
					// row 2 gives 4 + 2 + 1 = 7.
					GameServer.buyItem(4 * (mSelect - 1) + i + 1,1,int.Parse(item_label [i].text));
					// Money is already saved at this point; OnBuy only updates the row and its
					// stored state for the current tab.
					OnBuy(i);
				}
				else{
					mBuyMessage.SetActive(true);
					mBuyMessageResult.spriteName = "jbbz";
					mTransparentScene.SetActive(true);
					Invoke ("DisapperBuyMessage",0.5f);
				}
			}
		}
	}
	
	private void OnBuy(int i){
		switch(mSelect){
		case 1:
			// The level before this purchase, 0..3, picks the star to light and
			// sets the next price, e.g. from level 1 the new price is 1800*3 = 5400.
			int level = int.Parse(ReadWriteData.RoleInfo["Ability" + i]);
			ReadWriteData.RoleInfo["Ability" + i] = (level + 1).ToString();
			item_label[i].text = (1800 * ( level + 2)).ToString();
			item_level[i,level].spriteName = "xing";
			ReadWriteData.WriteFile("Ability" + i);
			ReadWriteData.WriteFile("Money");

			// A level of 3 before this purchase means the row is now at the maximum of 4.
			if(level == 3){
				HideBuy(i);
			}
		break;
		case 2:
			// "1" is the owned flag that InitSkill checks.
			ReadWriteData.RoleInfo["Skill" + i] = "1";
			ReadWriteData.WriteFile("Skill" + i);
			HideBuy(i);
			break;
		case 3:
			// Buying a role also makes it the default, just like selecting an already owned row.
			ReadWriteData.RoleInfo["RoleType"+ i] = "1";
			ReadWriteData.WriteFile("RoleType" + i);
			mSpriteSelect.SetActive(true);
			mSpriteSelect.transform.localPosition = new Vector3 (200, item[i].transform.localPosition.y, 0);
			ReadWriteData.RoleInfo["DefaultRole"] = (i + 1).ToString();
			ReadWriteData.WriteFile("DefaultRole");
			HideBuy(i);
			break;
		case 4:
			// Increments the stored count; the row keeps its buy button and a "gmcg1" success
			// popup shows for half a second.
			ReadWriteData.RoleInfo["Prop" + i] = (int.Parse(ReadWriteData.RoleInfo["Prop" + i]) + 1).ToString();
			ReadWriteData.WriteFile("Prop" + i);
			item_propNum[i].text = ReadWriteData.RoleInfo["Prop" + i];
			mBuyMessage.SetActive(true);
			mBuyMessageResult.spriteName = "gmcg1";
			mTransparentScene.SetActive(true);
			Invoke ("DisapperBuyMessage",0.5f);
			break;
		}
	}

	/// <summary>
	/// Invoke and CancelInvoke reach this method by its name string, so renaming it silently breaks
	/// both.
	/// </summary>
	private void DisapperBuyMessage(){
		mBuyMessage.SetActive(false);
		mTransparentScene.SetActive(false);
	}

	private void HideBuy(int i){
		// Hides the price group, the label's parent, together with the button.
		item_label [i].gameObject.transform.parent.gameObject.SetActive (false);
		item_btn [i].SetActive (false);
	}
	private void ShowBuy(int i){
		item_label [i].gameObject.transform.parent.gameObject.SetActive (true);
		item_btn [i].SetActive (true);
	}

	void OnDestroy(){
		// Removes each handler that Start added, so destroyed objects stay off the listeners.
		UIEventListener.Get(mReturnBack).onClick -= Click;
		UIEventListener.Get(mAbility).onClick -= Click;
		UIEventListener.Get(mSkill).onClick -= Click;
		UIEventListener.Get(mSelectRole).onClick -= Click;
		UIEventListener.Get(mProp).onClick -= Click;
		UIEventListener.Get(mBeginGame).onClick -= Click;
		UIEventListener.Get(mTransparentScene).onClick -= Click;
		for(int i = 0; i < 4; i++){
			UIEventListener.Get(item_btn[i]).onClick -= Click;
			UIEventListener.Get(item[i]).onClick -= Click;
		}
	}
}
