/*
 * Drives the pre-mission screen where coins are spent on extra hunters, buffs and a mission skip
 * before play starts. Every purchase only adds to m_nPayCoin, a pending total. That total is
 * subtracted from PlayerData.coin for display and for affordability checks; the real deduction and
 * the save happen only when Play is pressed. Start finds the scene widgets, restores paid buffs
 * and prices, wires the buttons to TouchEvent and the store callbacks, then starts LoadData.
 * LoadData builds the hunter lineup a frame later and clears m_bLoading. Most button presses
 * recompute prices and aura levels as needed and end with UpdateState redrawing labels and button
 * states.
 */
namespace SenceSystem
{
    using Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PrepareSenceControl : SenceBase
    {
        /// <summary>
        /// Name of the scene label that shows the quit hint on the first back press.
        /// </summary>
        protected const string kPrepareSenceQuit = "PrepareSenceQuit";
        protected const string kBuffMoveEffect = "Z-Prefabs/item/sudu";
        protected const string kAppearAnimation = "Z-Prefabs/item/PrepareAppearAnimation";
        /// <summary>
        /// Child indices inside each State_Buff entry: child 3 is the sprite shown only at aura
        /// level 3, and child 4 carries the TweenAlpha pulsed when a level rises.
        /// </summary>
        protected const int kBuffTweenRotate = 3;
        protected const int kBuffTweenAlpha = 4;
        /// <summary>
        /// The mission skip price is kPayMissionCoin times the current mission number, so mission 3
        /// costs 750.
        /// </summary>
        protected const int kPayMissionCoin = 250;
        /// <summary>
        /// The buff price is kPayBuffCoin plus kIncPayBuffCoin per buff already paid on this
        /// screen: 500, then 1000, then 1500.
        /// </summary>
        protected const int kPayBuffCoin = 500;
        protected const int kIncPayBuffCoin = 500;
        /// <summary>
        /// The hunter price is kBaseCharacterCoin plus kIncCharacterCoin for each paid hunter
        /// beyond the first, so with minCharacters 3 it is 300.
        /// </summary>
        protected const int kBaseCharacterCoin = 100;
        protected const int kIncCharacterCoin = 100;
        /// <summary>
        /// kCharacterSpace is the horizontal gap between hunters in ResetParty; kCharacterAlpha
        /// dims hunters at or past minCharacters.
        /// </summary>
        protected const float kCharacterSpace = 0.6f;
        protected const float kCharacterAlpha = 0.6f;
        public AchievementTips m_AchievementTips;
        private UILabel m_StateCoin;
        private UILabel m_StateCharacterNums;
        private Transform m_StateMission;
        private Transform m_StateTopMission;
        private Transform m_StateKills;
        private Transform m_StateBuffCoin;
        private Transform m_StateBuff;
        private Transform m_BuffTransform;
        private Transform m_CanvasHunter;
        /// <summary>
        /// Child index in the hunter canvas that ResetParty gives the appear effect to; -1 means
        /// none.
        /// </summary>
        protected int m_nAppearAnimation;
        /// <summary>
        /// Current price of the next buff, derived from m_nPayNumBuff.
        /// </summary>
        protected int m_nBuffCoin;
        protected int m_nCharacterCoin;
        /// <summary>
        /// Coins committed on this screen but not yet taken from PlayerData.coin; every
        /// affordability check uses coin minus this, and Play deducts it.
        /// </summary>
        protected int m_nPayCoin;
        /// <summary>
        /// Number of buffs currently paid for; it sets m_nBuffCoin and is added to numPayBuff on
        /// Play.
        /// </summary>
        protected int m_nPayNumBuff;
        /// <summary>
        /// True from Start until LoadData finishes; while it is set, ResetAuraData skips its gain
        /// tips.
        /// </summary>
        protected bool m_bLoading;
        /// <summary>
        /// Aura level per aura type, indexed by type minus one, with four slots as allocated in
        /// Start.
        /// </summary>
        protected int[] m_AuraLevel;
        /// <summary>
        /// Five buttons indexed like missionData.payBuff: attack, attack speed, defense, cure,
        /// speed.
        /// </summary>
        protected UIButton[] m_BuffButton;
        protected UILabel[] m_BuffCoinLabel;
        protected UILabel[] m_BuffTipsLabel;
        protected UISprite m_MissionDesc;
        protected UIButton m_AddHunterBtn;
        protected UIButton m_PayMissionBtn;
        protected UILabel m_AddHeroCoin;
        protected UILabel m_PrepareSenceQuit;
        protected TweenAlpha m_PrepareSenceQuitAlpha;
        protected GameObject m_BuffMoveTips;
        protected GameObject m_BuffMoveEffect;
        /// <summary>
        /// Highest aura levels UpdateState has already pulsed; compared with m_AuraLevel so a pulse
        /// plays only on a rise.
        /// </summary>
        protected int[] m_LastAuraLv;
        protected StoreCanvas m_StoreCanvas;

        /// <summary>
        /// Moves one random identity from appearList into characterList, spawns its prefab and
        /// recomputes aura levels; it does nothing when appearList is empty.
        /// </summary>
        protected void AddHunter()
        {
            PlayerData instance = PlayerData.instance;
            if (instance.missionData.appearList.Count != 0)
            {
                int nIdentity = 0;
                // With one entry left, the random draw is skipped and the list is simply cleared.
                if (instance.missionData.appearList.Count == 1)
                {
                    nIdentity = instance.missionData.appearList[0];
                    instance.missionData.appearList.Clear();
                }
                else
                {
                    // Random.Range with int bounds excludes the upper bound, so index is always a
                    // valid position.
                    int index = UnityEngine.Random.Range(0, instance.missionData.appearList.Count);
                    nIdentity = instance.missionData.appearList[index];
                    instance.missionData.appearList.RemoveAt(index);
                }
                instance.missionData.characterList.Add(nIdentity);
                this.CreateHunterPrefabs(nIdentity);
                this.ResetAuraData();
            }
        }

        /// <summary>
        /// Instantiates the debut prefab chosen by attribute 9 of the identity under the hunter
        /// canvas, playing "Right", and attaches the aura prefab chosen by attribute 11; if either
        /// load returns null, that part is skipped.
        /// </summary>
        protected void CreateHunterPrefabs(int nIdentity)
        {
            int[] avatarAttribute = Globe.g_AvatarAttributes[nIdentity];
            UnityEngine.Object oDebut = RezManager.instance.LoadResource("Z-Prefabs/avatar/Debut/Debut" + avatarAttribute[9], typeof(GameObject));
            if (oDebut != null)
            {
                GameObject goDebut = UnityEngine.Object.Instantiate(oDebut) as GameObject;
                goDebut.transform.parent = this.m_CanvasHunter;
                goDebut.transform.localPosition = Vector3.zero;
                goDebut.transform.localScale = Vector3.one;
                goDebut.GetComponent<Animator>().Play("Right");
                // Attribute 11 is the 1-based aura type, so one is subtracted to index
                // s_PlayerAuraPrefabFile.
                string szAuraPrefab = SnakeSence.Context.s_PlayerAuraPrefabFile[avatarAttribute[11] - 1];
                UnityEngine.Object oAura = RezManager.instance.LoadResource(szAuraPrefab, typeof(GameObject));
                if (oAura != null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(oAura) as GameObject;
                    go.name = "aura";
                    go.transform.parent = goDebut.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    // Walks every Transform under this screen's own GameObject, not only the new
                    // hunter, and puts each on the "UI" layer; this step runs only when the aura
                    // prefab loaded.
                    Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < componentsInChildren.Length; i++)
                    {
                        componentsInChildren[i].gameObject.layer = LayerMask.NameToLayer("UI");
                    }
                }
            }
        }

        /// <summary>
        /// Registered as the store's hide callback in Start; it has no body.
        /// </summary>
        public void HideStorePage()
        {
        }

        /// <summary>
        /// Toggles buff nIndex: a paid buff is refunded, otherwise it is bought if the uncommitted
        /// coins cover m_nBuffCoin. Returns false only when coins fall short, after opening the
        /// store with the missing amount.
        /// </summary>
        protected bool PayBuff(int nIndex)
        {
            PlayerData instance = PlayerData.instance;
            if (instance.missionData.payBuff[nIndex])
            {
                // Lowering the count first makes the recomputed price equal what the last buff
                // cost: with one paid (price now 1000), the count drops to 0, the price returns to
                // 500 and 500 is removed from m_nPayCoin.
                this.m_nPayNumBuff--;
                this.m_nBuffCoin = kPayBuffCoin + (this.m_nPayNumBuff * kIncPayBuffCoin);
                this.m_nPayCoin -= this.m_nBuffCoin;
                instance.missionData.payBuff[nIndex] = false;
                this.RefreshBuff(nIndex);
                this.ResetAuraData();
                return true;
            }
            if ((instance.coin - this.m_nPayCoin) < this.m_nBuffCoin)
            {
                // Example: coin 800 with m_nPayCoin 500 leaves 300 available, so at a price of 500
                // the store is asked for 200.
                int nShortfall = this.m_nBuffCoin - (instance.coin - this.m_nPayCoin);
                this.m_StoreCanvas.Show(nShortfall);
                return false;
            }
            // The price is added before the count rises, so the first buff costs 500 and the next
            // one 1000.
            this.m_nPayCoin += this.m_nBuffCoin;
            this.m_nPayNumBuff++;
            this.m_nBuffCoin = kPayBuffCoin + (this.m_nPayNumBuff * kIncPayBuffCoin);
            instance.missionData.payBuff[nIndex] = true;
            this.RefreshBuff(nIndex);
            this.ResetAuraData();
            return true;
        }

        /// <summary>
        /// Store callback after a purchase; it refreshes the coin label from the new
        /// PlayerData.coin minus pending spend, and plays a sound when nResult is 0.
        /// </summary>
        public void PayCompleted(int nResult)
        {
            this.m_StateCoin.text = string.Empty + (PlayerData.instance.coin - this.m_nPayCoin);
            if ((nResult == 0) && (SoundManager.Instance != null))
            {
                SoundManager.Instance.PlaySound("s63");
            }
        }

        /// <summary>
        /// Updates the button under BuffButton at nIndex: its "overload" child follows whether the
        /// buff is paid, indices 0 to 3 also label the matching aura level, and index 4 drives the
        /// movement tip and effect.
        /// </summary>
        protected void RefreshBuff(int nIndex)
        {
            PlayerData instance = PlayerData.instance;
            Transform transform = this.m_BuffTransform.GetChild(nIndex);
            transform.Find("overload").gameObject.SetActive(instance.missionData.payBuff[nIndex]);
            if (nIndex < 4)
            {
                UILabel component = transform.Find("Label").gameObject.GetComponent<UILabel>();
                // Shows the next level, so auraData level 2 reads "Lv.3"; from level 4 on it reads
                // MAX.
                if (instance.auraData[nIndex].level < 4)
                {
                    component.text = "Lv." + (instance.auraData[nIndex].level + 1);
                }
                else
                {
                    component.text = "MAX";
                }
            }
            else if (nIndex == 4)
            {
                if (instance.missionData.payBuff[nIndex])
                {
                    // Restarts the movement tip tween from its beginning on each purchase.
                    TweenPosition component = this.m_BuffMoveTips.GetComponent<TweenPosition>();
                    if (component != null)
                    {
                        component.tweenFactor = 0f;
                        component.PlayForward();
                    }
                    // The effect is loaded once and afterwards only toggled, so repeated buying
                    // and refunding does not stack copies.
                    if (this.m_BuffMoveEffect == null)
                    {
                        UnityEngine.Object oEffect = RezManager.instance.LoadResource(kBuffMoveEffect, typeof(GameObject));
                        this.m_BuffMoveEffect = UnityEngine.Object.Instantiate(oEffect) as GameObject;
                        // Placed in world space just above the hunter canvas.
                        this.m_BuffMoveEffect.transform.position = this.m_CanvasHunter.position + new Vector3(0f, 0.15f, 0f);
                    }
                    else
                    {
                        this.m_BuffMoveEffect.SetActive(true);
                    }
                }
                else if (this.m_BuffMoveEffect != null)
                {
                    this.m_BuffMoveEffect.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Recomputes m_AuraLevel from runs of consecutive hunters in characterList that share an
        /// aura type, then forces level 3 for paid buffs, and when not loading shows a gain tip for
        /// each level that rose.
        /// </summary>
        protected void ResetAuraData()
        {
            int[] lastAuraLevel = new int[this.m_AuraLevel.Length];
            PlayerData instance = PlayerData.instance;
            for (int i = 0; i < this.m_AuraLevel.Length; i++)
            {
                lastAuraLevel[i] = this.m_AuraLevel[i];
                this.m_AuraLevel[i] = 0;
            }
            // A run of n hunters with the same type gives level n - 1 for that type, and the
            // longest run wins. Example: types [2, 2, 2, 1] make a run of three at index 0, so
            // m_AuraLevel[1] = 2; scanning then jumps to index 3, where the lone type-1 hunter
            // adds nothing.
            int index = 0;
            while (index < instance.missionData.characterList.Count)
            {
                int[] avatarAttribute = Globe.g_AvatarAttributes[instance.missionData.characterList[index]];
                int nAuraType = avatarAttribute[11];
                int nLevel = 0;
                for (int k = index + 1; k < instance.missionData.characterList.Count; k++)
                {
                    avatarAttribute = Globe.g_AvatarAttributes[instance.missionData.characterList[k]];
                    if (avatarAttribute[11] != nAuraType)
                    {
                        break;
                    }
                    nLevel++;
                }
                if (nLevel == 0)
                {
                    index++;
                }
                else
                {
                    if (nLevel > this.m_AuraLevel[nAuraType - 1])
                    {
                        this.m_AuraLevel[nAuraType - 1] = nLevel;
                    }
                    // Skips past the whole run so its members are not counted again as shorter
                    // runs.
                    index += nLevel + 1;
                }
            }
            // Only the first four payBuff entries are read here; the speed buff at index 4 has no
            // aura slot.
            for (int j = 0; j < this.m_AuraLevel.Length; j++)
            {
                if (instance.missionData.payBuff[j])
                {
                    this.m_AuraLevel[j] = 3;
                }
            }
            if (!this.m_bLoading)
            {
                for (int m = 0; m < this.m_AuraLevel.Length; m++)
                {
                    if (this.m_AuraLevel[m] > lastAuraLevel[m])
                    {
                        // The tip text is the level times buffEffect for that slot, so level 3
                        // with buffEffect 5 reads "15%".
                        this.m_BuffTipsLabel[m].text = string.Empty + (this.m_AuraLevel[m] * instance.missionData.buffEffect[m]) + "%";
                        TweenPosition component = this.m_BuffTipsLabel[m].GetComponent<TweenPosition>();
                        component.tweenFactor = 0f;
                        component.PlayForward();
                    }
                }
            }
        }

        /// <summary>
        /// Lays the hunter canvas children out in a row from right to left, dims those beyond the
        /// paid count, and attaches the appear effect to the child at m_nAppearAnimation.
        /// </summary>
        protected void ResetParty()
        {
            int nCount = this.m_CanvasHunter.childCount;
            float fOffset = 0f;
            if ((nCount >> 1) > 0)
            {
                // Start offset for the first child: 3 children give 0.6 + 0.3 = 0.9, placing them
                // at 0.9, 0.3 and -0.3; 4 children give 1.2, placing them at 1.2, 0.6, 0 and -0.6;
                // a single child stays at 0.
                fOffset = ((nCount >> 1) * kCharacterSpace) + (((nCount % 2) * 0.5f) * kCharacterSpace);
            }
            PlayerData.MissionData missionData = PlayerData.instance.missionData;
            for (int i = 0; i < nCount; i++)
            {
                Transform child = this.m_CanvasHunter.GetChild(i);
                child.localPosition = new Vector3(fOffset - (i * kCharacterSpace), 0f, 0f);
                SpriteRenderer componentInChildren = child.gameObject.GetComponentInChildren<SpriteRenderer>();
                if (componentInChildren != null)
                {
                    Color color = componentInChildren.color;
                    // Children at index minCharacters and beyond are not paid for yet and are
                    // drawn at kCharacterAlpha.
                    color.a = (i >= missionData.minCharacters) ? kCharacterAlpha : 1f;
                    componentInChildren.color = color;
                }
                if (i == this.m_nAppearAnimation)
                {
                    UnityEngine.Object oAppear = RezManager.instance.LoadResource(kAppearAnimation, typeof(GameObject));
                    if (oAppear != null)
                    {
                        GameObject goAppear = UnityEngine.Object.Instantiate(oAppear) as GameObject;
                        goAppear.transform.parent = child;
                        goAppear.transform.localPosition = Vector3.zero;
                        goAppear.transform.localScale = Vector3.one;
                    }
                }
            }
            // Cleared so the effect is added only on the layout that follows the purchase.
            this.m_nAppearAnimation = -1;
        }

        /// <summary>
        /// Waits one frame, then draws the state, builds a prefab for each hunter in characterList,
        /// lays them out and shows the panel. Clearing m_bLoading here lets later ResetAuraData
        /// calls show gain tips, and the resurrection achievement is checked last, reporting to
        /// m_AchievementTips.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            yield return 0;
            this.UpdateState();
            int index = 0;
            while (index < PlayerData.instance.missionData.characterList.Count)
            {
                this.CreateHunterPrefabs(PlayerData.instance.missionData.characterList[index]);
                index++;
            }
            this.ResetParty();
            base.GetComponent<UIPanel>().alpha = 1f;
            this.m_bLoading = false;
            this.m_AchievementTips.isRunning = true;
            PlayerData.instance.CheckAchievement((int)PlayerData.AchievementData.Identity.Resurrection, PlayerData.instance.numResurrection, new PlayerData.IntDelegate(this.m_AchievementTips.AddNewAchievement), false);
        }

        /// <summary>
        /// Back closes the store if it is open. Otherwise the first press shows the quit hint, and
        /// a second press while that fade is still running leaves to the main scene. When
        /// reviveCoin is 1000, the screen exits right away.
        /// </summary>
        protected void OnKeyCodeBack()
        {
            if (this.m_StoreCanvas.isShow)
            {
                this.m_StoreCanvas.TryHide();
            }
            else if ((PlayerData.instance.missionData.reviveCoin == 1000) || this.m_PrepareSenceQuitAlpha.enabled)
            {
                Application.LoadLevel(Globe.s_MainSence);
            }
            else
            {
                this.m_PrepareSenceQuitAlpha.tweenFactor = 0f;
                this.m_PrepareSenceQuitAlpha.PlayForward();
            }
        }

        private void Update()
        {
            // Unity reports the Android back key as Escape, so this covers both.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnKeyCodeBack();
            }
        }

        /// <summary>
        /// Finds all screen widgets by name, restores state for buffs already paid, sets the
        /// starting prices, hooks the store callbacks and starts LoadData.
        /// </summary>
        private void Start()
        {
            // Set before ResetAuraData runs below, so restoring paid buffs does not play gain
            // tips.
            this.m_bLoading = true;
            this.m_nPayCoin = 0;
            this.m_nPayNumBuff = 0;
            this.m_nBuffCoin = 0;
            this.m_nCharacterCoin = 0;
            this.m_nAppearAnimation = -1;
            this.m_AuraLevel = new int[4];
            this.m_LastAuraLv = new int[4];
            this.m_BuffButton = new UIButton[5];
            this.m_BuffButton[0] = GameObject.Find("Button_Att").GetComponent<UIButton>();
            this.m_BuffButton[1] = GameObject.Find("Button_Attspe").GetComponent<UIButton>();
            this.m_BuffButton[2] = GameObject.Find("Button_Def").GetComponent<UIButton>();
            this.m_BuffButton[3] = GameObject.Find("Button_Hp").GetComponent<UIButton>();
            this.m_BuffButton[4] = GameObject.Find("Button_Spe").GetComponent<UIButton>();
            this.m_BuffCoinLabel = new UILabel[5];
            this.m_BuffCoinLabel[0] = GameObject.Find("Buff_Coin_Attack").GetComponent<UILabel>();
            this.m_BuffCoinLabel[1] = GameObject.Find("Buff_Coin_AttackSpeed").GetComponent<UILabel>();
            this.m_BuffCoinLabel[2] = GameObject.Find("Buff_Coin_Defense").GetComponent<UILabel>();
            this.m_BuffCoinLabel[3] = GameObject.Find("Buff_Coin_Cure").GetComponent<UILabel>();
            this.m_BuffCoinLabel[4] = GameObject.Find("Buff_Coin_Speed").GetComponent<UILabel>();
            this.m_BuffTipsLabel = new UILabel[4];
            this.m_BuffTipsLabel[0] = GameObject.Find("Buff_Tips_Attack").GetComponent<UILabel>();
            this.m_BuffTipsLabel[1] = GameObject.Find("Buff_Tips_AttackSpeed").GetComponent<UILabel>();
            this.m_BuffTipsLabel[2] = GameObject.Find("Buff_Tips_Defense").GetComponent<UILabel>();
            this.m_BuffTipsLabel[3] = GameObject.Find("Buff_Tips_Cure").GetComponent<UILabel>();
            // All these buttons route to TouchEvent, which tells them apart by GameObject name.
            UIEventListener.Get(GameObject.Find("Button_AddHunter")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Play")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Att")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Spe")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Mission")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Hp")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Attspe")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            UIEventListener.Get(GameObject.Find("Button_Def")).onClick = new UIEventListener.VoidDelegate(this.TouchEvent);
            this.m_PrepareSenceQuit = GameObject.Find(kPrepareSenceQuit).GetComponent<UILabel>();
            this.m_PrepareSenceQuit.text = Globe.g_GlobeInformation[12][0];
            this.m_PrepareSenceQuitAlpha = this.m_PrepareSenceQuit.GetComponent<TweenAlpha>();
            PlayerData.MissionData missionData = PlayerData.instance.missionData;
            // With mission number 0 the defense buff button is hidden; GameObject.Find returns
            // only active objects, so the Button_Def lookups above must come before this.
            if (missionData.missionNums == 0)
            {
                GameObject.Find("Button_Def").SetActive(false);
            }
            this.m_CanvasHunter = GameObject.Find("Canvas_hunter").transform;
            this.m_BuffTransform = GameObject.Find("BuffButton").transform;
            this.m_StateCoin = GameObject.Find("State_Coin").GetComponent<UILabel>();
            this.m_StateCharacterNums = GameObject.Find("State_Characters").GetComponent<UILabel>();
            this.m_StateMission = GameObject.Find("State_Mission").transform;
            this.m_StateTopMission = GameObject.Find("State_Top_Mission").transform;
            this.m_StateKills = GameObject.Find("State_Killeds").transform;
            this.m_StateBuffCoin = GameObject.Find("State_BuffCoin").transform;
            this.m_StateBuff = GameObject.Find("State_Buff").transform;
            this.m_MissionDesc = this.m_StateMission.GetComponent<UISprite>();
            this.m_AddHunterBtn = GameObject.Find("Button_AddHunter").GetComponent<UIButton>();
            this.m_PayMissionBtn = GameObject.Find("Button_Mission").GetComponent<UIButton>();
            this.m_AddHeroCoin = GameObject.Find("AddHeroCoin").GetComponent<UILabel>();
            this.m_BuffMoveTips = GameObject.Find("Buff_Tips_Move");
            this.m_BuffMoveEffect = null;
            // Counts the buffs already paid and redraws each button before the buff price is
            // derived from that count.
            for (int i = 0; i < missionData.payBuff.Length; i++)
            {
                if (missionData.payBuff[i])
                {
                    this.m_nPayNumBuff++;
                }
                this.RefreshBuff(i);
            }
            this.ResetAuraData();
            // Snapshot taken so the first UpdateState finds no rise and pulses nothing.
            for (int j = 0; j < this.m_AuraLevel.Length; j++)
            {
                this.m_LastAuraLv[j] = this.m_AuraLevel[j];
            }
            // For example, two buffs already paid give 1500.
            this.m_nBuffCoin = kPayBuffCoin + (this.m_nPayNumBuff * kIncPayBuffCoin);
            // For example, minCharacters 3 gives 300.
            this.m_nCharacterCoin = kBaseCharacterCoin + ((missionData.minCharacters - 1) * kIncCharacterCoin);
            this.m_StoreCanvas = GameObject.Find(Globe.s_StorePage).GetComponent<StoreCanvas>();
            this.m_StoreCanvas.m_PayCompleted = new StoreCanvas.IntDelegate(this.PayCompleted);
            this.m_StoreCanvas.m_HideEvent = new StoreCanvas.VoidDelegate(this.HideStorePage);
            base.StartCoroutine(this.LoadData());
        }

        /// <summary>
        /// Handles every button on this screen by name. A purchase compares coin minus m_nPayCoin
        /// with the price and opens the store with the shortfall when short; otherwise it adds the
        /// price to m_nPayCoin. A sound plays unless nSound is -1, and UpdateState follows except
        /// after Play or a short mission payment.
        /// </summary>
        protected override void TouchEvent(GameObject btn)
        {
            PlayerData instance = PlayerData.instance;
            // Default sound for names with no case of their own.
            int nSound = 54;
            switch (btn.name)
            {
                case "Button_AddHunter":
                {
                    nSound = 56;
                    if ((instance.coin - this.m_nPayCoin) < this.m_nCharacterCoin)
                    {
                        int nShortfall = this.m_nCharacterCoin - (instance.coin - this.m_nPayCoin);
                        this.m_StoreCanvas.Show(nShortfall);
                        break;
                    }
                    this.m_nPayCoin += this.m_nCharacterCoin;
                    // When the canvas hunter count differs from minCharacters, the child at index
                    // minCharacters is marked for the appear effect in ResetParty.
                    if (this.m_CanvasHunter.childCount != instance.missionData.minCharacters)
                    {
                        this.m_nAppearAnimation = instance.missionData.minCharacters;
                    }
                    instance.missionData.minCharacters++;
                    instance.missionData.isOneCharacter = false;
                    // The next hunter costs 100 more: minCharacters going from 2 to 3 moves the
                    // price from 200 to 300.
                    this.m_nCharacterCoin = kBaseCharacterCoin + ((instance.missionData.minCharacters - 1) * kIncCharacterCoin);
                    this.AddHunter();
                    this.ResetParty();
                    break;
                }
                case "Button_Play":
                    nSound = 20;
                    // The only place where pending spend is taken from the saved coins.
                    PlayerData.instance.coin -= this.m_nPayCoin;
                    PlayerData.instance.numPayBuff += this.m_nPayNumBuff;
                    PlayerData.instance.SaveData();
                    Application.LoadLevel(Globe.s_SnakeSence);
                    break;

                // Buff indices are Att 0, Attspe 1, Def 2, Hp 3 and Spe 4, matching payBuff and
                // m_BuffButton; a false result means the store opened, so no sound plays.
                case "Button_Att":
                    if (this.PayBuff(0))
                    {
                        nSound = 56;
                    }
                    else
                    {
                        nSound = -1;
                    }
                    break;

                case "Button_Spe":
                    if (this.PayBuff(4))
                    {
                        nSound = 56;
                    }
                    else
                    {
                        nSound = -1;
                    }
                    break;

                case "Button_Hp":
                    if (this.PayBuff(3))
                    {
                        nSound = 56;
                    }
                    else
                    {
                        nSound = -1;
                    }
                    break;

                case "Button_Def":
                    if (this.PayBuff(2))
                    {
                        nSound = 56;
                    }
                    else
                    {
                        nSound = -1;
                    }
                    break;

                case "Button_Attspe":
                    if (this.PayBuff(1))
                    {
                        nSound = 56;
                    }
                    else
                    {
                        nSound = -1;
                    }
                    break;

                case "Button_Mission":
                {
                    // The price grows with the mission number, so mission 4 costs 1000.
                    int nMissionCoin = kPayMissionCoin * instance.missionData.missionNums;
                    if ((instance.coin - this.m_nPayCoin) < nMissionCoin)
                    {
                        int nShortfall = nMissionCoin - (instance.coin - this.m_nPayCoin);
                        this.m_StoreCanvas.Show(nShortfall);
                        // Returns before the sound and UpdateState.
                        return;
                    }
                    nSound = 57;
                    this.m_nPayCoin += nMissionCoin;
                    instance.missionData.missionNums++;
                    break;
                }
            }
            if ((SoundManager.Instance != null) && (nSound != -1))
            {
                SoundManager.Instance.PlaySound("s" + nSound);
            }
            // Play has already started loading another scene, so the state is not redrawn.
            if (btn.name != "Button_Play")
            {
                this.UpdateState();
            }
        }

        /// <summary>
        /// Redraws the whole screen from PlayerData and the pending spend: background, coin and
        /// hunter counts, digit sprites for mission, top mission and kills, prices, aura pips, and
        /// the enabled state of the mission, buff and add-hunter buttons.
        /// </summary>
        protected void UpdateState()
        {
            PlayerData instance = PlayerData.instance;
            GameObject gameObject = null;
            // The background cycles through s_SpaceIdentity by mission number, from mission 1.
            // Mission 0 shows the same background as mission 1.
            int nBackground = SnakeSence.Context.s_SpaceIdentity[Math.Max(instance.missionData.missionNums - 1, 0) % SnakeSence.Context.s_SpaceIdentity.Length];
            gameObject = GameObject.Find("canvas_bg");
            foreach (UITexture texture in gameObject.GetComponentsInChildren<UITexture>())
            {
                texture.mainTexture = RezManager.instance.LoadResource("Z-Texture/BG_PIC" + nBackground, typeof(Texture)) as Texture;
            }
            this.m_StateCoin.text = string.Empty + (instance.coin - this.m_nPayCoin);
            this.m_StateCharacterNums.text = string.Empty + instance.missionData.characterList.Count + " / " + PlayerData.instance.missionData.numCharacters;
            string szMission = string.Empty + instance.missionData.missionNums;
            // Each child shows one digit, with the sprite named by the digit itself: mission 12
            // shows "1" and "2" and hides the remaining children.
            for (int k = 0; k < this.m_StateMission.childCount; k++)
            {
                Transform child = this.m_StateMission.GetChild(k);
                if (k < szMission.Length)
                {
                    child.gameObject.SetActive(true);
                    child.GetComponent<UISprite>().spriteName = szMission.Substring(k, 1);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            string szTopMission = string.Empty + (instance.maxMissionComplete + 1);
            // Unused top-mission digits are hidden by alpha rather than deactivated.
            for (int m = 0; m < this.m_StateTopMission.childCount; m++)
            {
                Transform child = this.m_StateTopMission.GetChild(m);
                UISprite component = child.GetComponent<UISprite>();
                if (m < szTopMission.Length)
                {
                    component.alpha = 1f;
                    // Top-mission digit sprites are named by a numeric offset of 164 plus the
                    // digit.
                    component.spriteName = string.Empty + (164 + int.Parse(szTopMission.Substring(m, 1)));
                }
                else
                {
                    component.alpha = 0f;
                }
            }
            string szKills = string.Empty + instance.missionData.kills;
            for (int n = 0; n < this.m_StateKills.childCount; n++)
            {
                gameObject = this.m_StateKills.GetChild(n).gameObject;
                if (n < szKills.Length)
                {
                    gameObject.SetActive(true);
                    // Kill digit sprites are named by an offset of 18 plus the digit.
                    gameObject.GetComponent<UISprite>().spriteName = string.Empty + (18 + int.Parse(szKills.Substring(n, 1)));
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            // Child 0 shows the mission price; every later child shows the current buff price.
            this.m_StateBuffCoin.GetChild(0).GetComponent<UILabel>().text = string.Empty + (instance.missionData.missionNums * kPayMissionCoin);
            this.m_AddHeroCoin.text = string.Empty + this.m_nCharacterCoin;
            for (int i = 1; i < this.m_StateBuffCoin.childCount; i++)
            {
                this.m_StateBuffCoin.GetChild(i).GetComponent<UILabel>().text = string.Empty + this.m_nBuffCoin;
            }
            for (int i = 0; i < this.m_AuraLevel.Length; i++)
            {
                Transform buff = this.m_StateBuff.GetChild(i);
                UISprite buffSprite = buff.GetComponent<UISprite>();
                UISprite pip = null;
                // Level 0 hides the whole entry; otherwise the first three children light one pip
                // per level, so level 2 shows two pips.
                if (this.m_AuraLevel[i] == 0)
                {
                    buffSprite.alpha = 0f;
                }
                else
                {
                    buffSprite.alpha = 1f;
                    for (int j = 0; j < 3; j++)
                    {
                        pip = buff.GetChild(j).GetComponent<UISprite>();
                        pip.alpha = (j < this.m_AuraLevel[i]) ? 1f : 0f;
                    }
                    pip = buff.GetChild(kBuffTweenRotate).GetComponent<UISprite>();
                    pip.alpha = (this.m_AuraLevel[i] == 3) ? 1f : 0f;
                    // m_LastAuraLv only rises here, so a level that drops and comes back does not
                    // pulse again.
                    if (this.m_AuraLevel[i] > this.m_LastAuraLv[i])
                    {
                        this.m_LastAuraLv[i] = this.m_AuraLevel[i];
                        TweenAlpha alpha = buff.GetChild(kBuffTweenAlpha).GetComponent<TweenAlpha>();
                        alpha.tweenFactor = 0f;
                        alpha.PlayForward();
                    }
                }
            }
            // A mission can be bought only up to one past the highest completed mission. When it
            // is unaffordable, the button stays enabled only if Globe.s_bPayEnabled, so a press
            // opens the store.
            if (instance.missionData.missionNums >= (instance.maxMissionComplete + 1))
            {
                this.m_PayMissionBtn.isEnabled = false;
            }
            else if ((instance.coin - this.m_nPayCoin) < (kPayMissionCoin * instance.missionData.missionNums))
            {
                this.m_PayMissionBtn.isEnabled = Globe.s_bPayEnabled;
            }
            else
            {
                this.m_PayMissionBtn.isEnabled = true;
            }
            for (int i = 0; i < this.m_BuffButton.Length; i++)
            {
                // Paid buffs keep their current state so they can be pressed to refund.
                if (!instance.missionData.payBuff[i])
                {
                    if ((instance.coin - this.m_nPayCoin) < this.m_nBuffCoin)
                    {
                        this.m_BuffButton[i].isEnabled = Globe.s_bPayEnabled;
                    }
                    else
                    {
                        this.m_BuffButton[i].isEnabled = true;
                    }
                }
            }
            // Disabled once paid hunters reach the number available in appearList and
            // characterList together.
            if (instance.missionData.minCharacters >= (instance.missionData.appearList.Count + instance.missionData.characterList.Count))
            {
                this.m_AddHunterBtn.isEnabled = false;
            }
            else if ((instance.coin - this.m_nPayCoin) < this.m_nCharacterCoin)
            {
                this.m_AddHunterBtn.isEnabled = Globe.s_bPayEnabled;
            }
            else
            {
                this.m_AddHunterBtn.isEnabled = true;
            }
        }

        /// <summary>
        /// Scene object names for the buff buttons, their price labels and tip labels, the same
        /// strings Start passes to GameObject.Find.
        /// </summary>
        protected struct BuffCtrls
        {
            public const string kAttackButton = "Button_Att";
            public const string kAttackSpeedButton = "Button_Attspe";
            public const string kDefenseButton = "Button_Def";
            public const string kCureButton = "Button_Hp";
            public const string kSpeedButton = "Button_Spe";
            public const string kBuffCoinAttack = "Buff_Coin_Attack";
            public const string kBuffCoinAttackSpeed = "Buff_Coin_AttackSpeed";
            public const string kBuffCoinDefense = "Buff_Coin_Defense";
            public const string kBuffCoinCure = "Buff_Coin_Cure";
            public const string kBuffCoinSpeed = "Buff_Coin_Speed";
            public const string kBuffTipsAttack = "Buff_Tips_Attack";
            public const string kBuffTipsDefense = "Buff_Tips_Defense";
            public const string kBuffTipsAttackSpeed = "Buff_Tips_AttackSpeed";
            public const string kBuffTipsCure = "Buff_Tips_Cure";
            public const string kBuffTipsMove = "Buff_Tips_Move";
        }

        /// <summary>
        /// Scene object names of the other buttons and containers this screen looks up.
        /// </summary>
        protected struct ButtonParameter
        {
            public const string kAddHunter = "Button_AddHunter";
            public const string kPlay = "Button_Play";
            public const string kBuffMission = "Button_Mission";
            public const string kBuffAtt = "Button_Att";
            public const string kBuffSpe = "Button_Spe";
            public const string kBuffDef = "Button_Def";
            public const string kBuffCure = "Button_Hp";
            public const string kBuffAttSpe = "Button_Attspe";
            public const string kBuffTransform = "BuffButton";
            public const string kCanvasHunter = "Canvas_hunter";
            public const string kCanvasBg = "canvas_bg";
            public const string kAddHeroCoin = "AddHeroCoin";
        }

        /// <summary>
        /// Scene object names of the status widgets UpdateState writes to.
        /// </summary>
        protected struct StateControls
        {
            public const string kStateCoin = "State_Coin";
            public const string kStateCharacters = "State_Characters";
            public const string kStateMission = "State_Mission";
            public const string kStateTopMission = "State_Top_Mission";
            public const string kStateKilleds = "State_Killeds";
            public const string kStateBuffCoin = "State_BuffCoin";
            public const string kStateBuff = "State_Buff";
        }
    }
}
