/*
 * Drives the inventory screen: the player browses item categories, tiers and items, sees each
 * item's stats and a dressed showcase character, and buys, equips or upgrades the selected item. A
 * selection of category, tier and item index addresses SetupManager.data.itemCategories as
 * categories[category].tier[tier][item], and every screen method reads that selection. Changing
 * category, tier or item moves the selection and then funnels into UpdateItem, which redraws the
 * texts, buttons, stats, tier buttons and showcase. Purchase flows open a popup that checks
 * EconomyManager balances or pack-item stock, then spend the currency and redraw. The navigation
 * handlers load scenes by index through SceneLoader.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Spine;
using Spine.Unity;

public class ItemsPanel : MonoBehaviour{

	public TierButton[] tierButtons;
	public Text itemNameText;
	public Text itemDescriptionText;
	public GameObject equipButton;
	public GameObject playButtons;
	public GameObject buyButton;
	/// <summary>
	/// Index 0 is the container that is shown or hidden as a whole; UpdateUpgradeButtons turns on
	/// exactly one of indexes 1 to 4 inside it.
	/// </summary>
	public GameObject[] upgradePanels;
	public ItemStat[] itemStatContainers;
	public Text scoreMultiplierText;
	public Dresser playerDresser;
	public List<CategoryButton> categoryObjects;
	public PopUp buyWithJadePopup;
	public PopUp tierUpgradePopup;
	public BuyPopup buyPopup;
	public BuyPopup upgradePopup;
	public Text jadePopupPriceAmount;
	public Button jadeBuyButton;
	public Button tierUpgradeButton;
	public Image upgradeStoneImage;
	/// <summary>
	/// Null until Initialize assigns it, so the selection methods depend on Initialize having run
	/// first.
	/// </summary>
	private List<SetupManager.ItemCategory> categories;

	private bool itemsToggled = true;

	public GameObject loadingObject;



	void Start(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel Start df3455464" });
		categoryObjects = new List<CategoryButton>();
		// Initialize runs 0.1 s later, so SetupManager.data must be populated by then.
		Invoke("Initialize",0.1f);

		// Startup data is requested only once a social id is known; SetupManager.OnPlayerData
		// receives the reply.
		if(SetupManager.socialId != null){
			HttpManager.instance.GetStartupData(SetupManager.OnPlayerData);
		}
	}



	public SkeletonAnimation playerShowcaseAnim;

	/// <summary>
	/// Category buttons must be built before ChangeCategory, because ChangeCategory indexes
	/// categoryObjects with the current and new category ids.
	/// </summary>
	void Initialize(){
		categories = SetupManager.data.itemCategories;
		UpdateCategoryButtons();
		ChangeCategory(0);
		UpdateTierButtons();
	}

	public void Dress(){
		playerDresser.DressAll();


	}

	public CategoryButton categoryButtonPrefab;

	/// <summary>
	/// Shows one stat container per stat id of the current category, loading its icon from
	/// Resources by that id; containers past the stat count, or all of them when stats is null, are
	/// hidden.
	/// </summary>
	void UpdateStatBar(){
		for(int i = 0; i<itemStatContainers.Length;i++){
			if(categories[currentCategoryId].stats != null && i< categories[currentCategoryId].stats.Count ){
				itemStatContainers[i].gameObject.SetActive(true);
				itemStatContainers[i].id = categories[currentCategoryId].stats[i];
				itemStatContainers[i].icon.sprite = Resources.Load<Sprite>("Graphics/Menu/StatIcons/"+categories[currentCategoryId].stats[i]);
				itemStatContainers[i].icon.SetNativeSize();
			}
			else{
				itemStatContainers[i].gameObject.SetActive(false);
			}

		}
	}


	/// <summary>
	/// Fills the values only, so UpdateStatBar must already have set up the containers, and the
	/// category's stat count must not exceed itemStatContainers.Length.
	/// </summary>
	void UpdateStats(){
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
		if(categories[currentCategoryId].stats != null){
			for(int i = 0; i< categories[currentCategoryId].stats.Count; i++){
				itemStatContainers[i].value.text = item.GetStat(i).ToString();

			}
		}
		scoreMultiplierText.text = SetupManager.mastery.ToString();
	}


	/// <summary>
	/// Shows tier buttons only for categories with more than one tier, one per tier up to
	/// tierButtons.Length.
	/// </summary>
	void UpdateTierButtons(){

		for(int i = 0; i<tierButtons.Length;i++){
			if(categories[currentCategoryId].numberOfTiers > 1 && categories[currentCategoryId].numberOfTiers > i ){

				SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
				// Locks are looked up per subcategory of the selected item and per tier index i.
				if(!categories[currentCategoryId].categoryTierLocks[item.subCategory,i]){
					tierButtons[i].text.gameObject.SetActive(true);
					tierButtons[i].lockObj.gameObject.SetActive(false);
				}
				else if(i > 0 && (int) categories[currentCategoryId].tier[i-1][currentItemId].level > 3){
					item.UnlockTier();
					tierButtons[i].text.gameObject.SetActive(true);
					tierButtons[i].lockObj.SetActive(false);
				}
				else{
					tierButtons[i].text.gameObject.SetActive(false);
					tierButtons[i].lockObj.SetActive(true);
				}

				tierButtons[i].gameObject.SetActive(true);
			}
			else{
				tierButtons[i].gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Clones the prefab once per category under the prefab's own parent; the highlighted icon is
	/// the category id with an "S" suffix, for example "Hats" and "HatsS".
	/// </summary>
	void UpdateCategoryButtons(){
		for(int i=0; i < categories.Count; i++){
			CategoryButton categoryButton = Instantiate(categoryButtonPrefab);
			categoryButton.transform.SetParent(categoryButtonPrefab.transform.parent);
			categoryButton.id =i;
			categoryButton.transform.localScale = Vector3.one;
			categoryButton.transform.localPosition = Vector3.zero;
			categoryButton.normalIcon = Resources.Load<Sprite>("Graphics/Menu/InventoryCategories/"+categories[i].id);
			categoryButton.activatedIcon= Resources.Load<Sprite>("Graphics/Menu/InventoryCategories/"+categories[i].id+"S");
			categoryButton.icon.sprite = categoryButton.normalIcon;
			categoryButton.icon.SetNativeSize();
			categoryObjects.Add(categoryButton);
			categoryButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Category 5 plays animations instead of showing worn gear, so the idle reset and visible
	/// weapon apply only to the other categories.
	/// </summary>
	public void ChangeCategory(int categoryId){
		if(categoryId != 5){
			playerShowcaseAnim.state.ClearTracks();
			playerShowcaseAnim.state.SetAnimation(0, "GeneralIdle", true);
			playerDresser.SetWeaponVisible(true);
		}else{
			playerDresser.SetWeaponVisible(false);

		}

		// The old button's sprites are restored before currentCategoryId is overwritten, so
		// exactly one category button stays highlighted.
		categoryObjects[currentCategoryId].bg.sprite = categoryObjects[currentCategoryId].normalBg;
		categoryObjects[currentCategoryId].icon.sprite = categoryObjects[currentCategoryId].normalIcon;
		currentCategoryId = categoryId;
		categoryObjects[currentCategoryId].bg.sprite = categoryObjects[currentCategoryId].activatedBg;
		categoryObjects[currentCategoryId].icon.sprite = categoryObjects[currentCategoryId].activatedIcon;
		if(categoryId >= 0){
			if(itemsToggled){
				Dress();
			}
			else{
				playerDresser.UndressAll();
			}
		}

		currentTier =0;
		currentItemId = 0;

		// Finds the tier that holds the equipped item; with no match the selection stays at tier
		// 0, item 0.
		for (int i = 0; i < categories[currentCategoryId].tier.Count; i++) {
			for (int j = 0; j < categories[currentCategoryId].tier[i].Count; j++) {
				if(categories[currentCategoryId].tier[i][j].id == categories[currentCategoryId].equippedItemId){
					currentTier = i;
				}
			}
		}

		// The item index is resolved only after ChangeTier, so ChangeTier's own UpdateItem draws
		// item 0 and the UpdateItem below redraws the equipped item.
		if(categories[currentCategoryId].numberOfTiers >  1){

			ChangeTier(currentTier);
		}

		for (int i = 0; i < categories[currentCategoryId].tier[currentTier].Count; i++) {

			if(categories[currentCategoryId].tier[currentTier][i].id == categories[currentCategoryId].equippedItemId){currentItemId = i;}
		}






		UpdateStatBar();
		UpdateItem();

	}

	/// <summary>
	/// Steps the item index by side (normally -1 or +1) and wraps; with 4 items, 0 - 1 becomes 3
	/// and 3 + 1 becomes 0.
	/// </summary>
	public void ChangeItem(int side){
		int numberOfItems =categories[currentCategoryId].tier[currentTier].Count;
		currentItemId += side;
		if(currentItemId < 0){currentItemId = numberOfItems -1;}
		else if(currentItemId > numberOfItems-1){currentItemId =0;}
		SetupManager.Item currentItem = categories[currentCategoryId].tier[currentTier][currentItemId];

		if(categories[currentCategoryId].numberOfTiers >  1){
			for(int i = 0;i<categories[currentCategoryId].numberOfTiers;i ++){
				// The equipped item is looked up in each tier at the column given by the new
				// item's subCategory, so the view follows the tier the player has equipped.
				if(categories[currentCategoryId].equippedItemId == categories[currentCategoryId].tier[i][currentItem.subCategory].id){
					ChangeTier(i);
				}

			}

			// If that tier is locked and the matching item in the tier below is under level 4, the
			// view falls back to tier 0.
			if(currentTier > 0 ){
				if(categories[currentCategoryId].categoryTierLocks[currentItem.subCategory,currentTier] &&   (int)categories[currentCategoryId].tier[currentTier-1][currentItemId].level < 4){
					ChangeTier(0);
				}
			}
		}

		UpdateItem();


	}

	/// <summary>
	/// The current selection, always used together as
	/// categories[currentCategoryId].tier[currentTier][currentItemId].
	/// </summary>
	int currentCategoryId;
	int currentItemId ;
	int currentTier;
	int currentItemState;

	/// <summary>
	/// Central redraw of the selected item: buttons, name, description, showcase dressing, stats
	/// and tier buttons.
	/// </summary>
	public void UpdateItem(){
        SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
        currentItemState = (int) item.purchaseState;
		UpdateItemButtons(currentItemState);

		itemNameText.text= Translator.TranslateText(item.id +"Name");
		// Levelled items get a translated "LVL" prefix and their level before the coloured name,
		// for example LVL plus 3 plus the name.
		if(item.maxLevel > 1){
			itemNameText.text = Translator.TranslateText("LVL") + item.level + " <COLOR=#B84E00FF>"+ itemNameText.text +"</COLOR>";
		}
		else{
			itemNameText.text = "<COLOR=#B84E00FF>"+itemNameText.text+"</COLOR>";
		}
	 
		itemDescriptionText.text = Translator.TranslateText(item.id+"Description");
		// Items whose categoryIndex is above 2 get an extra line saying they can drop from packs.
		if(item.categoryIndex > 2){
			itemDescriptionText.text += "\n<COLOR=#B84E00FF>" + Translator.TranslateText("ChanceToDropFromPacks")+ "</COLOR>";
		}
		// Categories 0 to 2 clear their one slot on the showcase, then dress the item into each of
		// its wield slots.
		if(currentCategoryId == 0 || currentCategoryId == 1 || currentCategoryId == 2){
			if(currentCategoryId == 0){
				playerDresser.UndressWeapon();
			}
			else if(currentCategoryId == 1){
				playerDresser.UndressHat();
			}
			else if(currentCategoryId == 2){
				playerDresser.UndressBracelet();
			}
			if(item.wieldSlots != null){

				for(int j = 0; j < item.wieldSlots.Count;j++){
					playerDresser.DressItem(item.wieldSlots[j], item.id);
				}
			}
		}
		else if(currentCategoryId == 3){
				playerDresser.ToggleCloak(true, item);
		}
		else if(currentCategoryId == 4){
				playerDresser.ToggleSkin(true, item);
		}
		else if(currentCategoryId == 5){
            playerDresser.UndressWeapon();
			playerShowcaseAnim.state.SetAnimation(0,categories[currentCategoryId].tier[currentTier][currentItemId].id, true);
		}

		UpdateStats();


		UpdateTierButtons();
	}



	/// <summary>
	/// Moves to newTier only if it is unlocked for the item's subcategory, or the matching item in
	/// the tier below is above level 3; otherwise the current tier stays and its button is
	/// reactivated.
	/// </summary>
	public void ChangeTier(int newTier){

		// Deactivates the first four tier buttons, so tierButtons needs at least four entries.
		for(int i = 0; i < 4; i++){
			tierButtons[i].Activate(false);
		}
		SetupManager.Item currentItem = categories[currentCategoryId].tier[currentTier][currentItemId];
		if(!categories[currentCategoryId].categoryTierLocks[currentItem.subCategory,newTier]){
			currentTier = newTier;

			UpdateItem();
		}
		else if( newTier > 0 && (int) categories[currentCategoryId].tier[newTier-1][currentItemId].level > 3){
			currentTier = newTier;

			UpdateItem();
		}
		tierButtons[currentTier].Activate(true);
	}




	/// <summary>
	/// Upgrade panels are refreshed first, then exactly one of the buy, play or equip controls is
	/// shown.
	/// </summary>
	public void UpdateItemButtons(int state){
		UpdateUpgradeButtons(state);
		buyButton.SetActive(false);
		playButtons.SetActive(false);
		equipButton.SetActive(false);
		if(state == 0){//not bought
			buyButton.SetActive(true);

		}
		else if(categories[currentCategoryId].equippedItemId == categories[currentCategoryId].tier[currentTier][currentItemId].id){//bought and equipped
			playButtons.SetActive(true);

		}
		else{//bought and not equipped
			equipButton.SetActive(true);


		}


	}


	/// <summary>
	/// With state 0 (not bought) or a single-level item, only panel 0 is hidden and the inner
	/// panels keep their previous states.
	/// </summary>
	public void UpdateUpgradeButtons(int state){
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
		if(state == 0 || item.maxLevel <= 1){
			upgradePanels[0].SetActive(false);
			return;
		}
		else{
			int level = (int) item.level;
			// Weapons below tier 3 have three inner states; for example, a weapon at level 4 with
			// maxLevel 5 shows panel 3, and at level 5 it shows panel 2.
			if(currentTier < 3 && currentCategoryId == 0 ){
				if(level == item.maxLevel){
					upgradePanels[1].SetActive(false);
					upgradePanels[2].SetActive(true);
					upgradePanels[3].SetActive(false);
					upgradePanels[4].SetActive(false);}
				else if(level < 4 ){
					upgradePanels[1].SetActive(true);
					upgradePanels[2].SetActive(false);
					upgradePanels[3].SetActive(false);
					upgradePanels[4].SetActive(false);
				}
				else{
					upgradePanels[1].SetActive(false);
					upgradePanels[2].SetActive(false);
					upgradePanels[3].SetActive(true);
					upgradePanels[4].SetActive(false);
				}


			}
			else{
				// Other items show panel 4 at max level and panel 1 otherwise.
				if(level == item.maxLevel){
					upgradePanels[1].SetActive(false);
					upgradePanels[2].SetActive(false);
					upgradePanels[3].SetActive(false);
					upgradePanels[4].SetActive(true);
				}
				else{
					upgradePanels[1].SetActive(true);
					upgradePanels[2].SetActive(false);
					upgradePanels[3].SetActive(false);
					upgradePanels[4].SetActive(false);
				}

			}
		}

		upgradePanels[0].SetActive(true);

	}

	public void EquipItem(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel EquipItem dsf232543" });

		categories[currentCategoryId].tier[currentTier][currentItemId].Equip();

		// Passing 1, a bought state, redraws the owned-item buttons without rereading
		// purchaseState.
		UpdateItemButtons(1);
	}

	public void BuyItem(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel BuyItem dfsdgg" });

		// Buying also equips, so a newly bought item is shown as equipped.
		categories[currentCategoryId].tier[currentTier][currentItemId].Buy();
		categories[currentCategoryId].tier[currentTier][currentItemId].Equip();
		UpdateItemButtons(1);
	}
		
	public void OpenBuyPopup(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel OpenBuyPopup dsg67687" });

        // A jadePrice of 0 means the item is sold for souls.
        if (categories[currentCategoryId].tier[currentTier][currentItemId].jadePrice == 0){
			OpenBuyWithSoulPopup();
		}
		else{
			OpenBuyWithJadePopup();
		}
	}

	//BUY WITH SOUL
	public void OpenBuyWithSoulPopup(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel OpenBuyWithSoulPopup df5756756" });

        int price = GetSoulPrice();
		buyPopup.title.text = Translator.TranslateText(categories[currentCategoryId].tier[currentTier][currentItemId].id+"Name");
		// The buy button is disabled rather than hidden when the player has fewer souls than the
		// price.
		if(price > EconomyManager.GetInstance().souls){

			buyPopup.buttons[0].interactable = false;
		}
		else{
			buyPopup.buttons[0].interactable = true;
		}
		buyPopup.amounts[0].text = ToolManager.instance.SetNumberFormat(price);
		buyPopup.Open();
	}

    //UPGRADE
    public void OpenUpgradePopup(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel OpenUpgradePopup dhtu67" });

        int price = GetUpgradePrice();
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
		upgradePopup.title.text = Translator.TranslateText(item.id+"Name");
		// The stone for an item sits at packItems[subCategory + 5]; subCategory 2 uses
		// packItems[7].
		upgradeStoneImage.sprite = Resources.Load<Sprite>("Graphics/Stones/"+SetupManager.data.packItems[item.subCategory + 5].id);
		upgradeStoneImage.SetNativeSize();
		// At level 4 or above, soul upgrades are closed and show "-", but the stone button below
		// is still checked on its own.
		if((int) item.level >= 4){

			upgradePopup.buttons[0].interactable = false;
			upgradePopup.amounts[0].text = "-";
		}
		else{

			if(price > EconomyManager.GetInstance().souls){
				upgradePopup.buttons[0].interactable = false;
			}
			else{
				upgradePopup.buttons[0].interactable = true;
			}
			upgradePopup.amounts[0].text = ToolManager.instance.SetNumberFormat(price);
		}
		if(SetupManager.data.packItems[item.subCategory + 5].amount < GetUpgradeStonePrice(item)){
			upgradePopup.buttons[1].interactable = false;
		}
		else{
			upgradePopup.buttons[1].interactable = true;
		}

		upgradePopup.amounts[1].text = GetUpgradeStonePrice(item).ToString();
		upgradePopup.Open();
	}

	/// <summary>
	/// Stone cost grows with tier and level: tier 3 at level 2 costs (0 + 5 + 10) + 3 × 2 = 21, and
	/// tier 1 at level 1 costs 0 + 1 = 1.
	/// </summary>
	public int GetUpgradeStonePrice(SetupManager.Item item){

		int cost = 0;
		for(int i = 0; i < item.tier; i++){
			cost += i * 5;
		}
		cost += (item.tier * (int) item.level);

		return cost;

	}


	public void OpenBuyWithJadePopup(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel OpenBuyWithJadePopup fdh568678" });
        int price = GetJadePrice();
		// Compares against the jade balance only to enable the button; the actual spending happens
		// in BuyWithJade.
		if(price > EconomyManager.GetInstance().jades){

			jadeBuyButton.interactable = false;
		}
		else{
			jadeBuyButton.interactable = true;
		}

		jadePopupPriceAmount.text = price.ToString();
		buyWithJadePopup.Open();

	}

	public void BuyWithSoul(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel BuyWithSoul gjhgji6786" });

        // BuyItem runs only if EconomyManager accepted the soul payment.
        if (EconomyManager.GetInstance().TryBuyWithSoul(GetSoulPrice())) {
			BuyItem();
		}
	}

	public void BuyWithJade(){
		int price = GetJadePrice();
		if(EconomyManager.GetInstance().TryBuyWithJade(price)){
			BuyItem();
		}
	}
		

	/// <summary>
	/// Weapons (category 0) are priced by tier through SetupManager; all other categories use the
	/// item's coinPrice.
	/// </summary>
	public int GetSoulPrice(){
		int price = 0;
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId]; 
		if(currentCategoryId == 0){
			price = SetupManager.GetLinearWeaponTierSoulPrice(item.tier);
		}else{
			price = item.coinPrice;
		}	

		return price;
	}

	public int GetJadePrice(){
		return categories[currentCategoryId].tier[currentTier][currentItemId].jadePrice;
	}

	/// <summary>
	/// Returns 0 at level 4 or above and for categoryIndex values other than 0 to 2; categoryIndex
	/// 1 or 2 at level 2 costs 50000 × 2 = 100000.
	/// </summary>
	public int GetUpgradePrice(){
		int price = 0;
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId]; 
		if((int) item.level <4)
		{
			if(item.categoryIndex == 0){
				price = SetupManager.GetLinearWeaponUpgradeSoulPrice(item.tier,(int) item.level);
            }
            else if(item.categoryIndex == 1){
				price = 50000*(int)item.level;
			}
			else if(item.categoryIndex == 2){
				price = 50000*(int)item.level;
			}	
		}



		return price;
	}



	/// <summary>
	/// withSoul selects payment: souls through EconomyManager, or else the item's upgrade stones
	/// from packItems[subCategory + 5].
	/// </summary>
	public void UpgradeItem(bool withSoul){
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];

		bool canBuy = false;
		if(withSoul){
			if(EconomyManager.GetInstance().TryBuyWithSoul(GetUpgradePrice())){
				canBuy = true;
			}
		}else{
			if(SetupManager.data.packItems[item.subCategory + 5].amount >= GetUpgradeStonePrice(item)){
				canBuy = true;
				SetupManager.data.packItems[item.subCategory + 5].Use(GetUpgradeStonePrice(item));
			}
		}


		// After a paid upgrade, the item is re-equipped and all dependent views are redrawn, since
		// the new level can change stats, panels and tier locks.
		if(canBuy){
			item.Upgrade();
			item.Equip();
			UpdateItem();
			UpdateUpgradeButtons(1);
			UpdateTierButtons();
		}
	}

	/// <summary>
	/// Spends one unit of packItems[9] to unlock the item's next locked tier, then moves to it.
	/// </summary>
	public void TierUpgrade(){
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
		if(SetupManager.data.packItems[9].amount >0){
			SetupManager.data.packItems[9].Use(1);
			// The locked tier is read before UnlockTier, so currentTier names the tier being
			// unlocked.
			currentTier = item.GetLockedTier();
			item.UnlockTier();
			UpdateTierButtons();
			ChangeTier(currentTier);


		}

	}

	public void OpenTierUpgradePopup(){
		SetupManager.Item item = categories[currentCategoryId].tier[currentTier][currentItemId];
		// Titles the popup with the 1-based tier number, for example "T2" when GetLockedTier
		// returns 1.
		tierUpgradePopup.title.text = "T" + (item.GetLockedTier()+1) + " " + item.getSubCategory();
		if(SetupManager.data.packItems[9].amount >0){
			tierUpgradeButton.interactable = true;
		}
		else{
			tierUpgradeButton.interactable = false;
		}
		tierUpgradePopup.Open();
	}


	public void ShopClicked(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel ShopClicked dfutu565" });
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("showPosAds", new object[] { "shopgem", "ItemsPanel ShopClicked shopgem sdfs435345 " });
    }

    public void PacksClicked(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel PacksClicked dfasdfa43535" });
        SceneLoader.instance.LoadScene(4);
    }

    public void Back()
    {
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel Back dsf34535" });
        SceneLoader.instance.LoadScene(0);
    }


    public void UpgradeButtonPressed(){
		OpenUpgradePopup();
	}

	public void TierUpgradeButtonPressed(){
		OpenTierUpgradePopup();
	}

	/// <summary>
	/// ChangeTier decides whether the move happens, based on the lock rules.
	/// </summary>
	public void NextTierButtonPressed(){
		ChangeTier(currentTier+ 1);
	}

	public void SurvivalClicked(){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel SurvivalClicked dfhfdy5675" });
        SceneLoader.instance.LoadScene(2);
    }


    /// <summary>
    /// Rankings need an authenticated social user; the loading indicator covers the wait for
    /// authentication.
    /// </summary>
    public void RankingsClicked(bool showDaily){
        new UnityEngine.AndroidJavaClass("com.eldario.infa.u2jgame").CallStatic("logi", new object[] { "ItemsPanel RankingsClicked fdgh56756" });

        loadingObject.SetActive(true);

		if(!Social.localUser.authenticated){
			// Authentication is asynchronous; on failure the loading indicator is hidden and the
			// screen stays put.
			Social.localUser.Authenticate( (bool success) => {
				loadingObject.SetActive(false);
				if(success){
					if(SetupManager.socialId != Social.localUser.id){
						SetupManager.UpdateSocialId(Social.localUser.id);
					}
					// A stored high score is sent once and then zeroed, so it is not submitted
					// twice.
					if(SetupManager.tempHighScore > 0){
						HttpManager.instance.SendNewScore(SetupManager.tempHighScore);
						SetupManager.tempHighScore = 0;
					}
					HttpManager.instance.Authenticate();
                    SceneLoader.instance.LoadScene(5);
                }
			});


		}
		else{
			if(SetupManager.socialId != Social.localUser.id){
				SetupManager.UpdateSocialId(Social.localUser.id);
			}
			if(SetupManager.tempHighScore > 0){
				HttpManager.instance.SendNewScore(SetupManager.tempHighScore);
				SetupManager.tempHighScore = 0;
			}
			HttpManager.instance.Authenticate();
            SceneLoader.instance.LoadScene(5);
        }



	}

}
