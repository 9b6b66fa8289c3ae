/*
 * Drives scene 0's menus and scene 1's level through taps, swipes and saved files. It checks the
 * equipment screen, the bag, upgrades, selling, buying bag slots, the shop's items and battle
 * skills, drops in a level, and the price and upgrade rules. Each test writes its starting files
 * into Dir with Items, Coins, Hero or Save, enters through Menu, OpenEquip, OpenShop or Level, and
 * reads results back through Saved and the on-screen texts. Every tap is followed by a tenth of a
 * second of game time, so press animations and their callbacks finish. Each test ends with Done,
 * which requires no engine errors.
 */
using System.IO;
using System.Linq;
using extension;
using Play;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>The equipment, bag, shop and item jobs (issue 6), played through scene 0's screens.</summary>
    public class ItemTests : GameTest
    {
        // ------------------------------------------------------------------ the equipment screen

        [Fact]
        public void EquipmentScreenShowsStatsWithTheEquippedWeaponAndSwitchesPanels()
        {
            // Bag item 1 is a Rare sword at +2, and Hero(1) puts item 1 into the knight's weapon
            // slot.
            Items(Item(1, 2, TypeItem.WeaponSword, TypeItemDetail.Rare, 2));
            Hero(1);
            OpenEquip();
            var ui = Canvas.equip;
            var knight = Knight();
            Assert.Equal(knight.nameHero, ui.txtNameHero.text);
            // The Rare Flame Sword +2 adds (67 + 10%) * 0.8 = 58.
            Assert.Contains(">" + (GameManager.GetDamage(1, knight.attackStart) + 58).ToString("f0") + "<", ui.txtDamage.text);
            // Weapon slot 0 on the stats panel shows the equipped sword and its level.
            Assert.True(Static.slotInfo[0].go.activeSelf);
            Assert.Equal("+2", Static.slotInfo[0].txtLevel.text);
            // The second tab hides the stats panel and names the hero's first skill.
            Tap(ui.tabInfo[1].btnTab);
            Assert.False(Static.gameObject.activeSelf);
            Assert.Equal(knight.dataSkill.listSkill[0].mName, ui.equipSkill.txtNameSkill.text);
            Done();
        }

        [Fact]
        public void BagListsEachTabsItemsLocksTheSlotsPastItsSizeAndPagesByArrowAndSwipe()
        {
            // One sword, one skin and two crystals: each tab lists only its own kind, so the
            // crystal tab shows two entries.
            Items(Item(1, 1, TypeItem.WeaponSword), Item(2, 1001, TypeItem.Skin), Item(3, 2001, TypeItem.Crytal), Item(4, 2002, TypeItem.Crytal, TypeItemDetail.Rare, 3));
            OpenEquip();
            var grid = Static.gridSlotUI;
            Assert.Equal(new[] { "Sword +1" }, Shown());
            Tap(Static.equipStaticTabs[2].btnTab);
            Assert.Equal(new[] { "Ruby +1", "Sapph +3" }, Shown());
            Tap(Static.equipStaticTabs[1].btnTab);
            Assert.Equal(new[] { "Armor +1" }, Shown());
            // 15 slots a tab at first: the second page is locked.
            Assert.False(grid.gridSlotItem[0].gridItem[14].imgLock.activeSelf);
            Assert.True(grid.gridSlotItem[1].gridItem[0].imgLock.activeSelf);

            // Next slides the grid one 800-unit page left and lights the second dot.
            Tap(Host.At("Canvas/Equip/Static/Next").transform);
            Run(0.3f);
            Assert.Equal(-800, grid.transform.localPosition.x, 1);
            Assert.True(grid.dotSlot[1].activeSelf && !grid.dotSlot[0].activeSelf);
            Swipe(grid.gridSlotItem[1].gridItem[3], 200);   // rightwards: the page before
            Assert.Equal(0, grid.transform.localPosition.x, 1);
            // Swiping left goes forward a page again.
            Swipe(grid.gridSlotItem[0].gridItem[3], -200);
            Assert.Equal(-800, grid.transform.localPosition.x, 1);
            Done();
        }

        [Fact]
        public void TappingABagItemShowsItsStatsInTheDetailPanel()
        {
            // A Legendary Ruby +3 sits in the crystal tab and is selected by tapping the tab's
            // first cell.
            Items(Item(1, 1, TypeItem.WeaponSword), Item(2, 2001, TypeItem.Crytal, TypeItemDetail.Legendary, 3));
            OpenEquip();
            Tap(Static.equipStaticTabs[2].btnTab);
            Tap(Static.gridSlotUI.gridSlotItem[0].gridItem[0]);
            var detail = Static.detailGo.GetComponent<DetailItemUI>();
            Assert.Contains("Ruby Crystal ++", detail.txtName.text);
            Assert.Equal("+3", detail.txtLevel.text);
            // Legendary Ruby: hp 176, crit 13, rate 4, grown 10% / 4% / 2% a level, then halved or fifthed.
            Assert.Contains(">0<", detail.txtDmg.text);
            Assert.Contains(">106<", detail.txtHp.text);
            Assert.Contains(">2<", detail.txtCritHit.text);
            Assert.Contains(">0<", detail.txtCritRate.text);
            Assert.Contains("Legendary", detail.txtGrade.text);
            Tap(Static.gridSlotUI.gridSlotItem[0].gridItem[1]);   // an empty slot: no item to show
            Assert.False(detail.txtLevel.gameObject.activeInHierarchy);
            Done();
        }

        [Fact]
        public void EquippingAnItemSavesItInTheHerosSlotAndMovesTheMarker()
        {
            // Two swords, a hammer and two skins. Hero(1) equips item 1, so the equipped marker
            // starts under bag[0].
            Items(Item(1, 1, TypeItem.WeaponSword), Item(2, 2, TypeItem.WeaponSword, TypeItemDetail.Rare), Item(3, 101, TypeItem.WeaponHammer), Item(4, 1001, TypeItem.Skin), Item(5, 1002, TypeItem.Skin));
            Hero(1);
            OpenEquip();
            var bag = Bag();
            Assert.Same(bag[0].transform, Static.imgEquip[0].transform.parent);
            Tap(bag[2]);   // the knight holds no hammer
            Assert.False(Static.btnEquip.interactable);
            Tap(bag[1]);
            // Equipping the Rare sword writes its id 2 into weapon slot 0 of DataHero1.json and
            // moves the marker under bag[1], after which the button is disabled again.
            Tap(Static.btnEquip);
            var slot = Saved<HeroInfo2>("DataHero1.json").slotItems[0];
            Assert.True(slot.isSet);
            Assert.Equal(2, slot.id);
            Assert.Same(bag[1].transform, Static.imgEquip[0].transform.parent);
            Assert.True(Static.imgEquip[0].activeSelf);
            Assert.False(Static.btnEquip.interactable);
            string damage = ">" + (GameManager.GetDamage(1, Knight().attackStart) + 53).ToString("f0") + "<";   // 67 * 0.8
            Assert.Contains(damage, Canvas.equip.txtDamage.text);
            // The armor equipped from its tab, whose items now fill the cells: the sword still counts.
            Tap(Static.equipStaticTabs[1].btnTab);
            Tap(Static.btnEquip);
            Assert.Contains(damage, Canvas.equip.txtDamage.text);
            Tap(Canvas.equip.btnBack);
            Tap(Kit.Find<MapInfo>());
            // The level briefing opened from the map shows the same damage as the equipment
            // screen.
            Assert.Contains(damage, Canvas.selectLevel.MissionTargetUI.txtDamage.text);
            Done();
        }

        [Fact]
        public void UpgradingAnItemSpendsCoinsAndSavesItsLevel()
        {
            // A level-1 sword with 1000 coins: the upgrade costs 200, leaving 800, and raises
            // damage from 24 to 26.
            Items(Item(1, 1, TypeItem.WeaponSword));
            Coins(1000, 0);
            OpenEquip();
            Tap(Static.btnUpgrade);
            var up = Static.equipUpgrade;
            Assert.Contains(">24</color> =>  <color=#DE0307FF>26<", up.txtDmg.text);
            Assert.Contains(">200<", up.txtCost.text);
            Tap(up.btnUprade);
            Assert.Equal(2, Saved<DataItem2>("DataItem.json").listData[0].level);
            Assert.Equal(800, Saved<DataCoin>("DataCoin.json").coin);
            Assert.Equal("+2", up.txtLevel.text);
            // The bag shows the new level as well.
            Assert.Equal(new[] { "Sword +2" }, Shown());
            Done();
        }

        [Fact]
        public void UpgradeIsRefusedWithoutTheCoinsAndFreeInTheTutorial()
        {
            Items(Item(1, 1, TypeItem.WeaponSword));
            Coins(150, 0);
            OpenEquip();
            Tap(Static.btnUpgrade);
            var up = Static.equipUpgrade;
            // With 150 coins, short of the 200 cost, the buy-coin dialog opens and the level stays
            // at 1.
            Tap(up.btnUprade);
            var dialog = Canvas.shopUI.dialogBuyCoin;
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("Do you want to buy more coin?", dialog.txtContent.text);
            Assert.Equal(1, Saved<DataItem2>("DataItem.json").listData[0].level);
            Tap(dialog.btnNo);

            // At tutorial step 2 the same tap upgrades for free: coins stay at 150, the upgrade
            // panel closes and introClose shows.
            PlayerPrefs.SetInt("IntroStart", 2);
            Tap(up.btnUprade);
            Assert.Equal(2, Saved<DataItem2>("DataItem.json").listData[0].level);
            Assert.Equal(150, Saved<DataCoin>("DataCoin.json").coin);
            Assert.False(up.gameObject.activeSelf);
            Assert.True(Static.introClose.activeSelf);
            Done();
        }

        [Fact]
        public void SellingTickedItemsPaysTheirPricesAndKeepsTheEquippedOne()
        {
            Items(Item(1, 1, TypeItem.WeaponSword), Item(2, 2, TypeItem.WeaponSword, TypeItemDetail.Rare, 2),
                Item(3, 101, TypeItem.WeaponHammer, TypeItemDetail.Legendary, 5), Item(4, 1001, TypeItem.Skin), Item(5, 2001, TypeItem.Crytal));
            Hero(1);
            Coins(1000, 0);
            OpenEquip();
            var bag = Bag();
            // Sell-select mode gives a tick to each sellable cell, but none to the equipped sword.
            Tap(Static.btnSellSelect);
            Assert.False(bag[0].toggleTick.gameObject.activeSelf);   // the equipped sword
            Tap(bag[1].toggleTick);
            Tap(bag[2].toggleTick);
            Tap(Static.btnSell);
            var popup = Static.sellItem.GetComponent<SellItemPopup>();
            // Rare Flame Sword +2: 900 * 2 / 10 * 1.2 = 216; Legendary Hammer +5: 660 * 5 / 10 * 1.5 = 495.
            Assert.Equal("+711", popup.txtCoin.text);
            Tap(popup.btnSell);
            // 1000 + 216 + 495 = 1711. Items 2 and 3 are removed, and the weapon tab shows only
            // the sword.
            Assert.Equal(1711, Saved<DataCoin>("DataCoin.json").coin);
            Assert.Equal(new[] { 1, 4, 5 }, Saved<DataItem2>("DataItem.json").listData.Select(i => i.id));
            Assert.Equal(new[] { "Sword +1" }, Shown());

            Tap(Static.equipStaticTabs[2].btnTab);   // no crystal equipped
            // Select-all on the crystal tab sells the single crystal for 20: 1711 + 20 = 1731.
            Tap(Static.btnSectAll);
            Tap(Static.btnSell);
            Tap(popup.btnSell);
            Assert.Equal(1731, Saved<DataCoin>("DataCoin.json").coin);
            Assert.Equal(new[] { 1, 4 }, Saved<DataItem2>("DataItem.json").listData.Select(i => i.id));
            Done();
        }

        [Fact]
        public void SellingTheSelectedItemAlonePaysItAndSavesTheBag()
        {
            Items(Item(1, 1, TypeItem.WeaponSword), Item(2, 2, TypeItem.WeaponSword, TypeItemDetail.Rare, 2));
            Hero(1);
            Coins(0, 0);
            OpenEquip();
            // The Rare sword +2 is sold alone from the detail panel's sell button for 216, as in
            // the ticked-sale test.
            Tap(Bag()[1]);
            Tap(Static.detailGo.transform.Find("btnSellOne"));
            var sell = Kit.Find<SellItemUI>();
            Assert.Contains(">216<", sell.txtCost.text);
            Tap(sell.btnSell);
            Assert.Equal(216, Saved<DataCoin>("DataCoin.json").coin);
            Tap(Bag()[0]);   // the equipped sword is not sold
            Tap(Static.detailGo.transform.Find("btnSellOne"));
            Tap(sell.btnSell);
            Assert.Equal(216, Saved<DataCoin>("DataCoin.json").coin);
            // Only the equipped sword is left.
            Assert.Equal(new[] { 1 }, Saved<DataItem2>("DataItem.json").listData.Select(i => i.id));
            Assert.Equal(new[] { "Sword +1" }, Shown());
            Done();
        }

        [Fact]
        public void BuyingBagSlotsCostsGemsAndUnlocksARow()
        {
            // 30 gems; tapping the first cell of page 2, which is locked, offers a row of cells.
            Items(Item(1, 1, TypeItem.WeaponSword));
            Coins(0, 30);
            OpenEquip();
            var page = Static.gridSlotUI.gridSlotItem[1].gridItem;
            Tap(page[0]);
            var buy = Static.buySlotItem.GetComponent<BuySlotITem>();
            Assert.True(buy.gameObject.activeSelf);
            Tap(buy.btnYes);
            // The row takes 30 gems down to 1 and raises DataSlot0 from 15 to 20, so cells 15 to
            // 19 open: page[4] is open and page[5] stays locked.
            Assert.Equal(1, Saved<DataCoin>("DataCoin.json").gem);
            Assert.Equal(20, PlayerPrefs.GetInt("DataSlot0"));
            Assert.False(page[4].imgLock.activeSelf);
            Assert.True(page[5].imgLock.activeSelf);

            // With 1 gem left the next row is refused: the buy-gem dialog shows and DataSlot0
            // stays 20.
            Tap(page[5]);
            Tap(buy.btnYes);
            Assert.Equal("Do you want to buy more gem?", Canvas.shopUI.dialogBuyCoin.txtContent.text);
            Assert.Equal(20, PlayerPrefs.GetInt("DataSlot0"));
            Done();
        }

        [Fact]
        public void SkillsPanelShowsTheHerosSkillsAndEffectPanelALegendaryWeaponsEffect()
        {
            // The Legendary sword comes first and is selected, so its effect panel names its
            // effect; the Normal sword's panel reads None.
            Items(Item(1, 1, TypeItem.WeaponSword, TypeItemDetail.Legendary), Item(2, 2, TypeItem.WeaponSword));
            OpenEquip();
            var effect = Static.addEffect;
            Tap(Static.detailGo.transform.Find("btnEffect"));
            Assert.Contains("Burning hits", effect.txtEffect.text);
            Tap(effect.btnCancel);
            Tap(Bag()[1]);
            Tap(Static.detailGo.transform.Find("btnEffect"));
            Assert.Contains("None", effect.txtEffect.text);
            Tap(effect.btnCancel);

            // On the skill tab, the fourth skill's damage is attackStart × attackPer / 100, shown
            // with its cooldown in seconds and its unlock level.
            Tap(Canvas.equip.tabInfo[1].btnTab);
            var skills = Canvas.equip.equipSkill;
            Tap(skills.gridSkill[3]);
            var skill = Knight().dataSkill.listSkill[3];
            Assert.Equal(skill.mName, skills.txtNameSkill.text);
            Assert.Contains(">" + Knight().attackStart * skill.dataLevel.attackPer / 100f + "<", skills.txtDamage.text);
            Assert.Contains(">" + skill.dataLevel.timeCoolDown + "s<", skills.txtCooldown.text);
            Assert.Contains(">" + skill.levelUnlock + "<", skills.txtLevel.text);
            Done();
        }

        [Fact]
        public void AnotherHeroChosenInTheShopBringsHisSkillsToTheEquipmentScreen()
        {
            // Hero 2 is unlocked, then chosen and equipped in the shop's hero list; his skills
            // then replace the knight's on the equipment skill tab.
            Save("DataHero2.json", new HeroInfo2 { isUnlock = true });
            OpenEquip();
            Tap(Canvas.equip.tabInfo[1].btnTab);
            Tap(Canvas.equip.btnBack);
            Tap(Canvas.selectLevel.btnShop);
            var heroes = Kit.Find<CharacterShop>();
            Tap(heroes.characterShopInfo[1].btnHero);
            Tap(heroes.btnEquip);
            Tap(Canvas.shopUI.btnClose);
            Tap(Canvas.selectLevel.btnEquipment);
            Tap(Canvas.equip.tabInfo[1].btnTab);
            var skills = Canvas.equip.equipSkill;
            var titan = DataControl.Ins.dataHero.FindHero(HeroType.Player2).dataSkill.listSkill;
            Assert.Equal(titan[0].mName, skills.txtNameSkill.text);
            Assert.Equal(titan[1].mName, skills.gridSkill[1].txtName.text);
            Assert.NotEqual(Knight().dataSkill.listSkill[1].mName, titan[1].mName);
            Done();
        }

        // ------------------------------------------------------------------ the shop

        [Fact]
        public void ShopListsATabsItemsShowsACellsDetailsAndSellsItForCoins()
        {
            // Tab 3 lists the six crystals, and cell 1's crit text shows a fifth of the crit
            // value.
            Coins(1000, 0);
            OpenShop();
            var shop = Canvas.shopUI;
            Tap(shop.tabShop[3].btn);
            var cells = Cells();
            Assert.Equal(new[] { "Ruby Crystal", "Ruby Crystal +", "Ruby Crystal ++", "Sapphire Crystal", "Sapphire Crystal +", "Sapphire Crystal ++" }, cells.Select(c => c.txtName.text));
            Assert.Contains(">1.8%<", cells[1].txtHit.text);   // a crystal's crit counts a fifth: 9 * 0.2
            // The detail panel starts on the tab's first item, and tapping cell 1 switches it.
            var detail = shop.detailItem.GetComponent<ShopItemInfo>();
            Assert.Equal("Ruby Crystal", detail.txtName.text);   // the tab's first item is selected
            Tap(cells[1]);
            Assert.Equal("Ruby Crystal +", detail.txtName.text);
            Assert.Equal("300", detail.txtCost[1].text);
            // btnGem[1] pays the coin price of 300, taking 1000 to 700; the new item is appended
            // last as id 2, id2 2001, Rare, level 1.
            Tap(cells[1].btnGem[1]);
            Tap(shop.btnYes);
            Assert.Equal(700, Saved<DataCoin>("DataCoin.json").coin);
            var bought = Saved<DataItem2>("DataItem.json").listData.Last();
            Assert.Equal((2, 2001, TypeItem.Crytal, TypeItemDetail.Rare, 1), (bought.id, bought.id2, bought.typeItem, bought.typeItemDetail, bought.level));
            Done();
        }

        [Fact]
        public void ShopSendsThePoorToTheCurrencyTabAndAFullBagToTheEquipment()
        {
            Coins(0, 0);
            OpenShop();
            var shop = Canvas.shopUI;
            // Tab 1's gem price with no gems brings the buy-gem dialog and writes no item file;
            // Yes opens currency grid 3.
            Tap(shop.tabShop[1].btn);
            Tap(Cells()[0].btnGem[0]);
            Tap(shop.btnYes);
            var dialog = shop.dialogBuyCoin;
            Assert.Equal("Do you want to buy more gem?", dialog.txtContent.text);
            Assert.False(File.Exists(Path.Combine(Dir, "DataItem.json")));
            Tap(dialog.btnYes);
            Assert.True(shop.parentGrid[3].activeSelf);

            Items(Enumerable.Range(1, 15).Select(i => Item(i, 1, TypeItem.WeaponSword)).ToArray());   // the weapon tab full, the others empty
            Tap(shop.tabShop[1].btn);
            // With the weapon tab's 15 cells full, the slot dialog shows even with 0 coins. Its
            // Yes switches to the equipment screen and closes the shop.
            Tap(Cells()[0].btnGem[1]);
            Assert.True(Canvas.dialogSlot.gameObject.activeSelf);
            Tap(Canvas.dialogSlot.btnYes);
            Assert.True(Canvas.equip.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf);
            Done();
        }

        [Fact]
        public void ShopSkillsUnlockByVideoOrGemsAndUpToThreeAreTicked()
        {
            // 20 gems, with the videos for skills 2 to 4 already spent, so those cost gems; skill
            // 1 is gained by its video and its gem button is hidden.
            Coins(0, 20);
            for (int i = 2; i <= 4; i++) PlayerPrefs.SetInt("PlayBuySkill" + i, 1);   // their video is spent
            OpenShop();
            Tap(Canvas.shopUI.tabShop[4].btn);
            var skills = Canvas.shopUI.shopSkillUI.listSkill;
            Assert.False(skills[0].btnGem.gameObject.activeSelf);
            Tap(skills[0].btnVideo);
            Assert.Equal(1, PlayerPrefs.GetInt("Skill1buy"));
            Assert.False(skills[0].btnVideo.gameObject.activeSelf);
            for (int i = 1; i <= 3; i++) Tap(skills[i].btnGem);
            Assert.Equal(2, Saved<DataCoin>("DataCoin.json").gem);   // 5 + 5 + 8
            // Of the four skills ticked, only the first three are marked for use (2); the fourth
            // stays at 0.
            foreach (var s in skills.Take(4)) Tap(s.btnTick);
            Assert.Equal(new[] { 2, 2, 2, 0 }, Enumerable.Range(1, 4).Select(i => PlayerPrefs.GetInt("Skill" + i + "use")));

            // The next level takes the three ticked skills (and uses them up).
            Tap(Canvas.shopUI.btnClose);
            Tap(Kit.Find<MapInfo>());
            Tap(Canvas.selectLevel.MissionTargetUI.btnPlay);
            Run(0.2f);
            // Scene 1 has started with every skill icon showing; the three ticked skills are used
            // up, and only skill 4 stays bought.
            Assert.Equal(1, Engine.ActiveScene);
            Assert.True(GameManager.Ins.inputControl.imgSkill.All(i => i.gameObject.activeSelf));
            Assert.Equal(new[] { 0, 0, 0, 1 }, Enumerable.Range(1, 4).Select(i => PlayerPrefs.GetInt("Skill" + i + "buy")));
            Assert.Equal(new[] { 0, 0, 0, 0 }, Enumerable.Range(1, 4).Select(i => PlayerPrefs.GetInt("Skill" + i + "use")));
            Done();
        }

        // ------------------------------------------------------------------ in the level

        [Fact]
        public void CoinsAndBuffsDroppedInTheLevelArePickedUp()
        {
            var hero = Level();
            var prefabs = GameManager.Ins.prefabControl;
            // Coin, damage and shield drops are thrown at the hero's feet, and within a second all
            // are picked up.
            var coin = Drop(prefabs.itemCoin, hero.transform.position);
            Drop(prefabs.itemDamage, hero.transform.position);
            Drop(prefabs.itemShield, hero.transform.position);
            Run(1);
            // The coin is worth 1 to 3, and a floating "+n" text shows that same amount.
            Assert.InRange(hero.coinCollect, 1, 3);
            Assert.False(coin.activeSelf);
            Assert.Contains(Engine.AllLive(), g => g.activeInHierarchy && g.GetComponent<TextMesh>()?.text == "+" + hero.coinCollect);
            var buffs = CanvasGamePlay.Ins.uIItemBuff;
            Assert.True(buffs.iconDamage.activeSelf && buffs.iconShield.activeSelf);
            // The damage buff adds 20% of attack.
            Assert.Equal(hero.attack * 0.2f, hero.bonusAttack, 2);
            Assert.True(hero.isProtectByItem);
            Done();
        }

        [Fact]
        public void ADropOnTheWinScreenCanBeInspectedAndSold()
        {
            DataListMap maps = null;
            Utils.LoadGameData("DataMap.json", ref maps);
            maps.listStage[0].listLevel[0].drop[0] = 100;   // the first level's sword always drops
            Save("DataMap.json", maps);
            Coins(0, 0);
            ClearLevel(Level());
            var win = CanvasGamePlay.Ins.popupControl.win;
            // After ClearLevel, polls up to 40 × 0.25 = 10 s for the win screen's Home button.
            for (int i = 0; i < 40 && !win.btnHome.gameObject.activeInHierarchy; i++) Run(0.25f);
            var drop = win.listItemCollect[0];
            Tap(drop.btn);
            var detail = win.detail;
            // The drop's price follows the sell-price rule at level 1; selling it pays that amount
            // and empties the drop cell.
            var price = DataControl.Ins.GetSellItem(drop.itemInfo.id, drop.itemInfo.typeItemDetail, 1);
            Assert.Contains(drop.itemInfo.nameItem, detail.txtName.text);
            Assert.Equal("+" + price, detail.txtCoin.text);
            Tap(detail.btnSell);
            Assert.Equal(price, Saved<DataCoin>("DataCoin.json").coin);
            Assert.True(drop.isNull);
            Assert.False(drop.obj.activeSelf || detail.gameObject.activeSelf);
            Done();
        }

        // ------------------------------------------------------------------ the rules

        [Fact]
        public void SellPriceIsCoinTimesLevelOverTenRaisedByRarity()
        {
            Engine.LoadScene(0);
            var data = DataControl.Ins;
            Assert.Equal(30, data.GetSellItem(1, TypeItemDetail.Normal, 1));        // 300 * 1 / 10
            Assert.Equal(162, data.GetSellItem(1, TypeItemDetail.Rare, 3));         // 450 * 3 / 10 * 1.2
            Assert.Equal(1782, data.GetSellItem(2, TypeItemDetail.Legendary, 9));   // 1320 * 9 / 10 * 1.5
            // An id outside the price table still gets a price of 10.
            Assert.Equal(10, data.GetSellItem(999, TypeItemDetail.Normal, 1));
            Done();
        }

        [Fact]
        public void UpgradeStatsGrowWithTheLevelUpToTheEndOfTheirTables()
        {
            Items(Item(1, 1, TypeItem.WeaponSword, level: 2), Item(2, 1, TypeItem.WeaponSword, level: 30), Item(3, 2001, TypeItem.Crytal, level: 3));
            Menu();
            var other = DataControl.Ins.dataItemUpgrade.otherUpgrade;   // a crystal's tables, here shorter than a weapon's
            // The crystal tables are cut to three entries before the equipment screen opens, so
            // crystal +3 sits at their end.
            other.ratioDamage = other.ratioDamage.Take(3).ToArray();
            other.ratioHit = other.ratioHit.Take(3).ToArray();
            other.ratioRate = other.ratioRate.Take(3).ToArray();
            other.coin = other.coin.Take(3).ToArray();
            Tap(Canvas.selectLevel.btnEquipment);
            var up = Static.equipUpgrade;
            Tap(Static.btnUpgrade);   // the sword +2: 30 damage grown 10% a level, times 0.8
            Assert.Contains(">26</color> =>  <color=#DE0307FF>28<", up.txtDmg.text);
            Assert.Contains(">300<", up.txtCost.text);
            Tap(up.btnCancel);
            Tap(Bag()[1]);
            Tap(Static.btnUpgrade);   // the sword +30: the last level
            // Sword +30 is its last level: the same value on both sides, the button disabled and
            // no cost shown.
            Assert.Contains(">331</color> =>  <color=#DE0307FF>331<", up.txtDmg.text);
            Assert.False(up.btnUprade.interactable);
            Assert.False(up.txtCost.gameObject.activeSelf);
            Tap(up.btnCancel);
            Tap(Static.equipStaticTabs[2].btnTab);
            Tap(Static.btnUpgrade);   // the crystal +3: the end of its tables
            Assert.False(up.btnUprade.interactable);
            Done();
        }

        [Fact]
        public void FreeSlotsCountEveryTabAndNoTabErasesAnother()
        {
            // The weapon tab is bought up to 20 cells, and the bag holds 14 swords and 2 skins.
            PlayerPrefs.SetInt("DataSlot0", 20);
            Items(Enumerable.Range(1, 16).Select(i => i <= 14 ? Item(i, 1, TypeItem.WeaponSword) : Item(i, 1001, TypeItem.Skin)).ToArray());
            OpenEquip();
            foreach (var tab in Static.equipStaticTabs)
            {
                Tap(tab.btnTab);
                // Free cells are counted over every tab: 20 + 15 + 15 - 16 = 34, the same
                // whichever tab is showing.
                Assert.Equal(20 + 15 + 15 - 16, Static.gridSlotUI.FindEmtySlot());
            }
            // Switching through every tab still leaves all 16 items in the saved file.
            Assert.Equal(16, Saved<DataItem2>("DataItem.json").listData.Count);
            Done();
        }

        // ------------------------------------------------------------------ helpers

        static CanvasMenu Canvas => CanvasMenu.Ins;
        /// <summary>
        /// The equipment screen's static part, which holds the bag grid, its tabs and the item
        /// buttons used throughout.
        /// </summary>
        static EquipStatic Static => Canvas.equip.equipStatic;

        /// <summary>Scene 0, through the home's Play to the level map (the tutorial at the given step).</summary>
        void Menu(int introStart = 3)
        {
            // Tutorial step 3 by default; the upgrade test later sets step 2 to get a free
            // upgrade.
            PlayerPrefs.SetInt("IntroStart", introStart);
            Engine.LoadScene(0);
            Run(1.1f);
            Tap(Kit.Find<HomeUI>().btnPlay);
        }

        void OpenEquip()
        {
            Menu();
            Tap(Canvas.selectLevel.btnEquipment);
        }

        /// <summary>Scene 1 on the first level, as the map's briefing starts it; the hero's entry played.</summary>
        PlayerControl Level()
        {
            // From the map, the first level's briefing Play starts scene 1; 3 s let the hero's
            // entry finish before his control is returned.
            Menu();
            Tap(Kit.Find<MapInfo>());
            Tap(Canvas.selectLevel.MissionTargetUI.btnPlay);
            Run(3);
            return GameManager.Ins.spawnManager.playerControl;
        }

        /// <summary>Every wave beaten: the hero turns to the nearest enemy and attacks, half a second at a time.</summary>
        static void ClearLevel(PlayerControl hero)
        {
            // t counts only each round's half-second attack, but each round also holds a 0.1 s
            // move, so the cap is 180 rounds, about 108 s of game time.
            for (float t = 0; t < 90 && GameManager.Ins.gameState != GameState.win; t += 0.5f)
            {
                var near = Engine.AllLive().Select(g => g.GetComponent<EnemyControl>()).Where(e => e != null && e.gameObject.activeInHierarchy && !e.isDead)
                    .OrderBy(e => Mathf.Abs(e.transform.position.x - hero.transform.position.x)).FirstOrDefault();
                // Faces the nearest living active enemy, or walks right when none is left.
                Host.Hold(near == null || near.transform.position.x > hero.transform.position.x ? "MoveRight" : "MoveLeft", 0.1f);
                Host.Hold("Attack", 0.5f);
            }
            Assert.Equal(GameState.win, GameManager.Ins.gameState);
        }

        /// <summary>An item dropped as an enemy drops it (SpawnManager.ThrowCoinInMap).</summary>
        static GameObject Drop(GameObject prefab, Vector3 at)
        {
            // Spawns the prefab at the point, then throws it the way SpawnManager.ThrowCoinInMap
            // does, so pickup follows the in-game path.
            var item = prefab.Spawn(at);
            item.GetComponent<CoinInGame>().ThrowCoin();
            return item;
        }

        void OpenShop()
        {
            Menu();
            Tap(Canvas.selectLevel.btnShop);
        }

        /// <summary>A tap, and the press animation's time.</summary>
        static void Tap(Component c)
        {
            // The component becomes its scene path for Host.Tap; the 0.1 s that follows covers the
            // press animation, which the engine tests show ending within 0.1 s.
            Host.Tap(Host.Path(c.gameObject));
            Run(0.1f);
        }

        /// <summary>
        /// The cells of the bag grid's first page.
        /// </summary>
        static BagItem[] Bag() => Static.gridSlotUI.gridSlotItem[0].gridItem;

        /// <summary>The shop list's cells on show.</summary>
        static ShopItemInfo[] Cells() => Canvas.shopUI.GetComponent<ShopItemUI>().mLoopListView.GetComponentsInChildren<ShopItemRowUI>()
            .SelectMany(r => r.mItemList).Where(c => c.gameObject.activeSelf).ToArray();

        /// <summary>The bag's filled slots: short name and level.</summary>
        static string[] Shown() => Static.gridSlotUI.gridSlotItem.SelectMany(p => p.gridItem)
            .Where(b => b.content.activeSelf).Select(b => b.txtName.text + " " + b.txtAdd.text).ToArray();

        /// <summary>A finger dragged sideways over a bag slot (dx &gt; 0: rightwards), then the page's slide.</summary>
        static void Swipe(Component slot, float dx)
        {
            // The 0.4 s covers the page slide; the Next arrow's slide is given 0.3 s.
            Host.Swipe(Host.Path(slot.gameObject), dx);
            Run(0.4f);
        }

        static HeroInfo Knight() => DataControl.Ins.dataHero.FindHero(HeroType.Player1);

        void Done() => Assert.Empty(Engine.Errors);

        /// <summary>
        /// A bag entry defaults to Normal grade at level 1.
        /// </summary>
        static DataItemInfo2 Item(int id, int id2, TypeItem type, TypeItemDetail grade = TypeItemDetail.Normal, int level = 1) =>
            new DataItemInfo2(id, id2, type, grade, level);

        /// <summary>
        /// Replaces the whole bag file with these items.
        /// </summary>
        void Items(params DataItemInfo2[] items) => Save("DataItem.json", new DataItem2 { listData = items.ToList() });

        /// <summary>
        /// Replaces the coin file with both balances.
        /// </summary>
        void Coins(long coin, long gem) => Save("DataCoin.json", new DataCoin(coin, gem));

        /// <summary>The knight's file, with the owned items of the given ids in his weapon, skin and crystal slots (0: empty).</summary>
        void Hero(params int[] slots)
        {
            var hero = new HeroInfo2 { isUnlock = true };
            // Slot i takes item type i, so the weapon, skin and crystal slots line up with
            // TypeItem values 0, 1 and 2; an id of 0 leaves the slot unset.
            for (int i = 0; i < slots.Length; i++) hero.SetSlot(i, (TypeItem)i, slots[i] != 0, slots[i]);
            Save("DataHero1.json", hero);
        }

        /// <summary>
        /// Writes the JSON straight into this test's folder, the same one GameTest booted the
        /// program with.
        /// </summary>
        void Save<T>(string file, T data) => File.WriteAllText(Path.Combine(Dir, file), JsonUtility.ToJson(data));

        /// <summary>
        /// Reads back what the game saved into the test's folder.
        /// </summary>
        T Saved<T>(string file) => JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Dir, file)));
    }
}
