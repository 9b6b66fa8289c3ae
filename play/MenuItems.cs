// Scene 0's equipment, bag, shop, currency, hero shop and buy dialogs, as the scene file holds them:
// the screens under the menu canvas with their initial active states, the sizes the scripts index,
// the list-row prefab of the shop and the buttons the inspector wired. Kit.WireScene fills the rest
// (texts, buttons and images named after their fields, placeholder art, references to the menu's
// own objects).
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using Store;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Menu
    {
        static void BuildItems(CanvasMenu canvas) => ItemScreens.Build(canvas);
    }

    static class ItemScreens
    {
        /// <summary>The bag: pages of 3 rows of 5 slots (a bought row is BuySlotITem.slotInRow = 5).</summary>
        const int BagPages = 2, SlotsPerPage = 15;

        public static void Build(CanvasMenu canvas)
        {
            Kit.Skip(typeof(EquipStatic), "itemEquip");   // empty until the hero's items are marked
            canvas.equip = BuildEquip(canvas);
            canvas.shopUI = BuildShop(canvas);
            // The dialogs sit on the canvas, above every screen: they open with the shop closed too.
            canvas.shopUI.dialogBuyCoin = Kit.Obj<DialogBuyCoin>("DialogBuyCoin", canvas, false);
            canvas.dialogSlot = Kit.Obj<DialogSlot>("DialogSlot", canvas, false);
        }

        // ------------------------------------------------------------------ equipment

        static EquipUI BuildEquip(CanvasMenu canvas)
        {
            var ui = Kit.Obj<EquipUI>("Equip", canvas, false);
            Counters(ui, canvas);
            var st = ui.equipStatic = Kit.Obj<EquipStatic>("Static", ui);
            var sk = ui.equipSkill = Kit.Obj<EquipSkill>("Skills", ui);
            ui.tabInfo = new[] { EquipTab("TabItems", ui, st.gameObject), EquipTab("TabSkills", ui, sk.gameObject) };
            var preview = Kit.Go("Preview", ui);
            ui.listPlayer = HeroTypes().Select(h => new EquipPlayerInfo
            {
                ani = Kit.Obj<SkeletonGraphic>("Hero" + (int)h, preview.transform),
                skin = new[] { "default", "skin1", "skin2" },
                heroType = h
            }).ToArray();

            var grid = st.gridSlotUI = Kit.Obj<GridSlotUI>("Bag", st);
            grid.offset = 800; grid.timeScoll = 0.3f; grid.typeMove = Ease.Linear;
            grid.gridSlotItem = new GridSlotUIInfo[BagPages];
            grid.dotSlot = new GameObject[BagPages];
            var dots = Kit.Go("Dots", st);
            for (int p = 0; p < BagPages; p++)
            {
                var page = grid.gridSlotItem[p] = Kit.Obj<GridSlotUIInfo>("Page" + p, grid);
                page.tag = "UI";   // a swipe over the bag turns its pages
                page.transform.localPosition = new Vector3(p * grid.offset, 0, 0);
                page.gridItem = Enumerable.Range(0, SlotsPerPage).Select(i => BagSlot("Slot" + i, page)).ToArray();
                grid.dotSlot[p] = Kit.Go("Dot" + p, dots.transform);
            }
            Kit.Button("Next", st, grid, "OnClickBtnNext");
            Kit.Button("Prev", st, grid, "OnClickBtnPre");

            st.slotInfo = new[] { Slot("SlotWeapon", st), Slot("SlotSkin", st), Slot("SlotCrystal", st) };
            st.equipStaticTabs = new[] { "TabWeapon", "TabSkin", "TabCrystal" }
                .Select(n => new EquipStaticTab { btnTab = Kit.Button(n, st), iconTab = Sprites(2) }).ToArray();
            Kit.Size(st, "imgEquip", 3);
            var detail = Kit.Obj<DetailItemUI>("Detail", st);
            st.detailGo = detail.gameObject;
            // The item's view, which an empty slot's Init(-1) hides.
            detail.content = Kit.Go("content", detail).transform;
            detail.imgIcon = Kit.Obj<Image>("imgIcon", detail.content);
            foreach (var f in new[] { "txtName", "txtLevel", "txtDmg", "txtHp", "txtCritHit", "txtCritRate", "txtGrade" })
                Kit.Set(detail, f, Kit.Obj<Text>(f, detail.content));
            st.introUpgrade = Kit.Go("introUpgrade", st, false);
            st.introClose = Kit.Go("introClose", st, false);
            ui.btnBack1 = Kit.Button("btnBack1", st.introClose.transform);

            sk.gridSkill = Enumerable.Range(0, 5).Select(i =>
            {
                var c = Kit.Obj<EquipSkillInfo>("Skill" + i, sk);
                c.btn = c.gameObject.AddComponent<Button>();
                return c;
            }).ToArray();

            // The popups of the screen.
            st.equipUpgrade = Kit.Obj<EquipUpgrade>("Upgrade", ui, false);
            st.equipUpgrade.introUpgrade = Kit.Go("introUpgrade", st.equipUpgrade, false);
            st.addEffect = Kit.Obj<EquipAddEffect>("Effect", ui, false);
            st.sellItem = Kit.Obj<SellItemPopup>("SellPopup", ui, false).transform;
            var sellOne = Kit.Obj<SellItemUI>("SellOne", ui, false);
            st.buySlotItem = Kit.Obj<BuySlotITem>("BuySlot", ui, false).gameObject;
            Kit.Obj<SellResult>("SellResult", ui, false);
            // The detail panel's buttons that the inspector points at a popup's SetActive(true).
            Opens(Kit.Button("btnEffect", detail), st.addEffect.gameObject);
            Opens(Kit.Button("btnSellOne", detail), sellOne.gameObject);
            return ui;
        }

        static EquipTabInfo EquipTab(string name, Component parent, GameObject content)
        {
            var b = Kit.Button(name, parent);
            return new EquipTabInfo { btnTab = b, img = b.GetComponent<Image>(), icon = Sprites(2), content = content };
        }

        /// <summary>A bag slot: its frame (Image) and Button, the lock, the item's content, the marker's anchor and the sell tick.</summary>
        static BagItem BagSlot(string name, Component page)
        {
            var b = Kit.Obj<BagItem>(name, page);
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<Button>();
            b.imgLock = Kit.Go("Lock", b, false);
            b.content = Kit.Go("Content", b, false);
            b.imgItem = Kit.Obj<Image>("Icon", b.content.transform);
            b.txtName = Kit.Obj<Text>("Name", b.content.transform);
            b.txtAdd = Kit.Obj<Text>("Level", b.content.transform);
            b.select = Kit.Go("Anchor", b).transform;
            b.toggleTick = Kit.Obj<Toggle>("Tick", b, false);
            return b;
        }

        /// <summary>An equipment slot: the button, and the frame (hidden while empty) with the icon and level.</summary>
        static SlotInfo Slot(string name, Component parent)
        {
            var s = new SlotInfo { btnSlot = Kit.Button(name, parent) };
            s.go = Kit.Obj<Image>("Frame", s.btnSlot, false).gameObject;
            s.imgIcon = Kit.Obj<Image>("Icon", s.go.transform);
            s.txtLevel = Kit.Obj<Text>("Level", s.go.transform);
            return s;
        }

        // ------------------------------------------------------------------ shop

        static Shop BuildShop(CanvasMenu canvas)
        {
            var shop = Kit.Obj<Shop>("Shop", canvas, false);
            // The item list's script sits on the shop itself, so it hears the tabs from the first opening.
            var items = shop.gameObject.AddComponent<ShopItemUI>();
            Counters(shop, canvas);
            string[] tabs = { "TabHeroes", "TabWeapons", "TabSkins", "TabCrystals", "TabSkills", "TabCurrency" };
            int[] ids = { 0, 0, 1, 2, 0, 0 };   // what ShopItemUI.UpdateData lists: 0 weapons, 1 skins, 2 crystals
            shop.tabShop = tabs.Select((n, i) =>
            {
                var b = Kit.Button(n, shop);
                return new TabShopInfo { id = ids[i], btn = b, img = b.GetComponent<Image>(), normalIcon = new Sprite { name = "normal" }, selectIcon = new Sprite { name = "select" } };
            }).ToArray();

            var heroes = Kit.Obj<CharacterShop>("Heroes", shop);
            var list = Kit.Go("Items", shop, false);
            var skills = shop.shopSkillUI = Kit.Obj<ShopSkillUI>("Skills", shop, false);
            var currency = Kit.Obj<InAppUI>("Currency", shop, false);
            shop.parentGrid = new[] { heroes.gameObject, list, skills.gameObject, currency.gameObject };

            BuildHeroShop(heroes);
            items.mLoopListView = Kit.Obj<LoopListView2>("List", list.transform);
            items.mLoopListView.ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = Kit.Once("RowPrefab", RowPrefab) });
            shop.detailItem = ShopCell("Detail", list.transform, true).transform;
            shop.select = Kit.Go("Select", list.transform).transform;

            skills.listSkill = Enumerable.Range(1, 6).Select(i =>
            {
                var c = Kit.Obj<ShopSkillInfo>("Skill" + i, skills);
                c.btnGem = Kit.Button("BuyGem", c);
                c.txtCost = Kit.Obj<Text>("Cost", c.btnGem);
                c.btnVideo = Kit.Button("Video", c);
                c.btnTick = Kit.Button("Tick", c);
                return c;
            }).ToList();
            shop.txtWarningSkill = Kit.Go("WarningSkill", skills, false);

            currency.dataGem = new[] { Pack(0.99f, 60), Pack(4.99f, 330), Pack(9.99f, 700) };        // real-money packs
            currency.dataCoin = new[] { Pack(-1, 500), Pack(10, 1000), Pack(45, 5000), Pack(80, 10000) };   // gems for coins; -1: a video
            currency.listGem = currency.dataGem.Select((d, i) => Tile("Gem" + i, currency, TypeInApp.free)).ToList();
            currency.listCoin = currency.dataCoin.Select((d, i) => Tile("Coin" + i, currency, TypeInApp.coin)).ToList();

            shop.dialogBuy = Kit.Go("DialogBuy", shop, false);
            shop.btnYes = Kit.Button("Yes", shop.dialogBuy.transform);
            shop.btnNo = Kit.Button("No", shop.dialogBuy.transform);
            Kit.Obj<DialogBuyItem>("DialogBuyItem", shop, false);
            return shop;
        }

        /// <summary>The shop list's row: three cells.</summary>
        static GameObject RowPrefab() => Kit.Prefab("RowPrefab", g =>
        {
            g.AddComponent<LoopListViewItem2>();
            g.AddComponent<ShopItemRowUI>().mItemList = Enumerable.Range(0, 3).Select(i => ShopCell("Cell" + i, g.transform, false)).ToList();
        });

        /// <summary>A shop cell (or the detail cell): child 0 holds the selection marker; a gem and a coin buy button with their prices.</summary>
        static ShopItemInfo ShopCell(string name, Transform parent, bool detail)
        {
            var c = Kit.Obj<ShopItemInfo>(name, parent);
            c.isDetail = detail;
            Kit.Go("Frame", c);
            c.btn = c.gameObject.AddComponent<Button>();
            c.imgBorder = c.gameObject.AddComponent<Image>();
            c.btnGem = new[] { Kit.Button("BuyGem", c), Kit.Button("BuyCoin", c) };
            c.txtCost = c.btnGem.Select(b => Kit.Obj<Text>("Cost", b)).ToArray();
            return c;
        }

        static InAppData Pack(float cost, int value) => new InAppData { cost = cost, value = value };

        /// <summary>A shop tile; one sold for money (free, starterPack) has the store's purchase button, whose completed purchase calls BuySucess.</summary>
        internal static InAppInfo Tile(string name, Component parent, TypeInApp type)
        {
            var t = Kit.Obj<InAppInfo>(name, parent);
            t.typeInApp = type;
            if (type == TypeInApp.free || type == TypeInApp.starterPack)
            {
                t.btnBuy = Kit.Button("btnBuy", t);
                t.btnBuy.gameObject.AddComponent<PurchaseButton>().onPurchaseComplete.AddPersistentListener(t, "BuySucess");
            }
            return t;
        }

        /// <summary>
        /// The hero shop. Its entries are indexed by (int)heroType - 1, so the data's missing hero
        /// types keep a hidden entry (showing the last hero) to hold the place.
        /// </summary>
        static void BuildHeroShop(CharacterShop cs)
        {
            cs.txtCoin = Kit.Obj<Text>("Coin", Kit.Go("CoinPrice", cs).transform);
            cs.txtGem = Kit.Obj<Text>("Gem", Kit.Go("GemPrice", cs).transform);   // the parent hides without a gem price
            cs.btnBuy = Kit.Button("btnBuy", cs);
            cs.infoLock = Kit.Go("infoLock", cs);
            cs.txtLevel = Kit.Obj<Text>("txtLevel", cs.infoLock.transform);   // the mission that unlocks the hero
            Kit.Obj<Text>("Label", cs.btnBuy).text = "Buy";
            cs.eTCButtonSkill = Enumerable.Range(1, 5).Select(i =>
            {
                var b = Kit.Obj<ETCButton>("Skill" + i, cs);
                b.gameObject.AddComponent<Image>();
                return b;
            }).ToArray();
            var have = HeroTypes();
            cs.characterShopInfo = Enumerable.Range(1, (int)have.Max()).Select(i =>
            {
                var t = (HeroType)i;
                var b = Kit.Button("Hero" + i, cs, active: have.Contains(t));
                return new CharacterShopInfo
                {
                    btnHero = b, heroType = have.Contains(t) ? t : have.Last(),
                    ani = Kit.Go("Model", b), txtHero = Kit.Obj<Text>("Name", b), txtLevel = Kit.Obj<Text>("Level", b),
                    goSelect = Kit.Go("Selected", b, false)
                };
            }).ToArray();
        }

        // ------------------------------------------------------------------ parts

        static List<HeroType> HeroTypes() => Kit.Find<DataControl>().dataHero.listHeroes.Select(h => h.heroType).ToList();

        static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "icon" + i }).ToArray();

        /// <summary>An OnClick entry GameObject.SetActive(true) on the panel.</summary>
        static void Opens(Button b, GameObject panel) => b.onClick.AddListener(() => panel.SetActive(true));

        /// <summary>The screen's coin and gem counters, which CanvasMenu.SetTextCoin fills.</summary>
        static void Counters(Component screen, CanvasMenu canvas)
        {
            canvas.txtCoin = (canvas.txtCoin ?? new Text[0]).Concat(new[] { Kit.Obj<Text>("Coin", screen) }).ToArray();
            canvas.txtGem = (canvas.txtGem ?? new Text[0]).Concat(new[] { Kit.Obj<Text>("Gem", screen) }).ToArray();
        }
    }
}
