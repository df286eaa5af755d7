/*
 * Runs four table sessions and switches the display between one table at full size and all four in
 * quarters. Start creates the four managers and links each to its selection button, and
 * InstantiateParty0 creates table 0's object once and stores it as FixeParty. In one-table mode,
 * ShowParty rebinds FixeParty to whichever manager is chosen. In four-table mode, tables 1–3 get
 * their own prefab instances, which PlaceParty lays out and Button1PartyClick destroys again.
 * ApplicationManager.Instance.ScreenDivBy4 holds the current mode and gates each switch, and
 * Update services every manager each frame.
 */
using System;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Room;
using Assets.Scripts.Enums;
using Assets.Scripts.Party;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using ApplicationManager = Assets._10_Scripts.Buisness.ApplicationManager;
using Object = UnityEngine.Object;

namespace Assets._10_Scripts.Party
{
    public class MultiPartyBehavior : MonoBehaviour
    {

        public GameObject PartyParent;
        public GameObject PartyPrefab;

        public GameObject Button1Party;
        public GameObject Button4Party;
        public GameObject ButtonsSwitchParty;

        /// <summary>
        /// The one table object kept across both modes; in one-table mode it displays whichever
        /// manager ShowParty last bound to it.
        /// </summary>
        public GameObject FixeParty { get; set; }

        // ReSharper disable once InconsistentNaming
        private readonly GameObject[] _buttonsGameObject = new GameObject[4];
        // ReSharper disable once InconsistentNaming
        private readonly PartyManager[] _partys = new PartyManager[4];
        public GameObject PartyButton1;
        public GameObject PartyButton2;
        public GameObject PartyButton3;
        public GameObject PartyButton4;
        /// <summary>
        /// Zero-based index of the manager shown in one-table mode; ShowParty reads it to save that
        /// table's room state before switching away.
        /// </summary>
        private int _curentPartyNum = 0;
        /// <summary>
        /// Makes InstantiateParty0 create table 0's object only once.
        /// </summary>
        private bool _party0Init;

        public void Start()
        {
            for (int i = 0; i < 4; i++)
            {
                // PartyNum is one-based, so the manager at index 2 gets PartyNum 3.
                _partys[i] = new PartyManager(i) {PartyNum = i + 1};
            }
            _buttonsGameObject[0] = PartyButton1;
            _buttonsGameObject[1] = PartyButton2;
            _buttonsGameObject[2] = PartyButton3;
            _buttonsGameObject[3] = PartyButton4;
            for (int i = 0; i < 4; i++)
            {
                // The link runs both ways: the button reads its party in UpdateUI, and the party
                // holds its button object.
                _buttonsGameObject[i].GetComponent<PartyButtonBehavior>().Party = _partys[i];
                _partys[i].ButtonGameObject = _buttonsGameObject[i];
            }
        }

        public void Button4PartyClick()
        {
            Button1Party.GetComponent<RawImage>().texture = Resources.Load<Texture>("Button1ecran-inactive");
            Button4Party.GetComponent<RawImage>().texture = Resources.Load<Texture>("Button4ecrans-active");

            // Textures change on every click, but the layout work runs only when leaving one-table
            // mode, so repeated clicks never create duplicate table objects.
            if (!ApplicationManager.Instance.ScreenDivBy4)
            {
                // After ShowParty, FixeParty may be showing another manager, so it is rebound to
                // manager 0 and becomes table 0's quarter.
                _partys[0].PartyGameObject = FixeParty;
                FixeParty.GetComponent<PartyBehavior>().Init(_partys[0]);

                var rectparent = PartyParent.GetComponent<RectTransform>();
                // Moves the parent's left anchor from 0.106875, set in Button1PartyClick, back to
                // 0 so the four quarters span the full width.
                rectparent.anchorMin = new Vector2(0f, 0f);
                rectparent.offsetMin = new Vector2(0f, 0f); 
                var rectParentChildren = rectparent.rect;

                _partys[0].RoomManager.StopWinAnim();

                // Only tables 1–3 get new prefab instances; table 0 keeps using FixeParty.
                for (int i = 1; i < 4; i++)
                {
                    CreatePartyGameObject(i, rectparent);
                }

                // Each quarter gets its own tint, all with alpha 91.
                _partys[0].PartyGameObject.GetComponent<ColorBehaviors>().ChangeColor(new Color32(6, 20, 60, 91));
                _partys[1].PartyGameObject.GetComponent<ColorBehaviors>().ChangeColor(new Color32(10, 32, 101, 91));
                _partys[2].PartyGameObject.GetComponent<ColorBehaviors>().ChangeColor(new Color32(15, 77, 194, 91));
                _partys[3].PartyGameObject.GetComponent<ColorBehaviors>().ChangeColor(new Color32(97, 53, 189, 91));


                // Table 0 goes top-left, 1 top-right, 2 bottom-left and 3 bottom-right.
                PlaceParty(0, RectTransform.Edge.Top, RectTransform.Edge.Left, rectParentChildren);
                PlaceParty(1, RectTransform.Edge.Top, RectTransform.Edge.Right, rectParentChildren);
                PlaceParty(2, RectTransform.Edge.Bottom, RectTransform.Edge.Left, rectParentChildren);
                PlaceParty(3, RectTransform.Edge.Bottom, RectTransform.Edge.Right, rectParentChildren);

                // Set before PlaceUI and GotoCurrentScreen, so those calls already run with the
                // flag true.
                ApplicationManager.Instance.ScreenDivBy4 = true;

                // Player placement is redone only if table 0 is on the Room screen.
                if (_partys[0].Screen == PartyScreen.Room)
                {
                    _partys[0].PartyGameObject.GetComponent<PartyBehavior>().Game.GetComponent<PlacePlayerBehavior>()
                        .PlaceUI();
                }

                for (int i = 0; i < 4; i++)
                {
                    _partys[i].GotoCurrentScreen(false);
                }

                // The per-table selection buttons are hidden while all four tables are visible at
                // once.
                ButtonsSwitchParty.GetComponent<CanvasGroup>().Visible(false);
                ApplicationManager.Instance.ScreenDivBy4 = true;
            }
        }

        /// <summary>
        /// Init wires the manager before the instance is parented. Unity's SetParent keeps world
        /// scale by default, which alters localScale under a scaled canvas, so the scale is reset
        /// to 1 afterwards.
        /// </summary>
        private void CreatePartyGameObject(int i, RectTransform rectParent)
        {
            _partys[i].PartyGameObject = Instantiate(PartyPrefab);
            _partys[i].PartyGameObject.GetComponent<PartyBehavior>().Init(_partys[i]);
            _partys[i].PartyGameObject.transform.SetParent(rectParent);

   

            _partys[i].PartyGameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }


        public void Button1PartyClick()
        {
            Button1Party.GetComponent<RawImage>().texture = Resources.Load<Texture>("Button1ecran-active");
            Button4Party.GetComponent<RawImage>().texture = Resources.Load<Texture>("Button4ecrans-inactive");

            // Runs only when leaving four-table mode. The flag is cleared first, and the parent's
            // left anchor at 0.106875 leaves that fraction of the width free on the left.
            if (ApplicationManager.Instance.ScreenDivBy4)
            {
                ApplicationManager.Instance.ScreenDivBy4 = false;

                var rectparent = PartyParent.GetComponent<RectTransform>();
                rectparent.anchorMin = new Vector2(0.106875f, 0f);
                rectparent.offsetMin = new Vector2(0f, 0f);
                ScreenForOneParty();
                _partys[0].RoomManager.StopWinAnim();
                _partys[0].PartyGameObject = FixeParty;

                // Only the scene objects of tables 1–3 are destroyed. Their managers stay in
                // _partys, and Update keeps servicing them.
                for (int i = 1; i < 4; i++)
                {
                    Destroy(_partys[i].PartyGameObject);
                    _partys[i].RemoveUI();
                }
            }
        }

        /// <summary>
        /// The four button handlers map buttons 1–4 to zero-based indexes 0–3.
        /// </summary>
        public void ButtonParty1Click()
        {
            ShowParty(0);
        }

        public void ButtonParty2Click()
        {
            ShowParty(1);
        }

        public void ButtonParty3Click()
        {
            ShowParty(2);
        }

        public void ButtonParty4Click()
        {
            ShowParty(3);
        }

        /// <summary>
        /// Works only in one-table mode. Example: choosing index 2 while 0 is shown saves table 0's
        /// room state, binds FixeParty to manager 2, restores and redraws it, colours button 2
        /// yellow and the others red, and then records 2 as current.
        /// </summary>
        private void ShowParty(int patyNum)
        {
            if (!ApplicationManager.Instance.ScreenDivBy4)
            {
                var curentParty = _partys[_curentPartyNum];
                if (curentParty.Screen == PartyScreen.Room)
                {
                    // The PartyManager setter makes each bound manager's RoomGameObject
                    // FixeParty's Game object. Because tables share that one Game object, the
                    // outgoing table's state is saved here and restored for the incoming table
                    // below.
                    curentParty.RoomGameObject.GetComponent<GameBehavior>().MemorizeBeforeScreenChange();
                }

                for (int i = 0; i < 4; i++)
                {
                    if (i == patyNum)
                    {
                        // Binding must come before GotoCurrentScreen and the restore, so both act
                        // on FixeParty's objects for the chosen manager.
                        FixeParty.GetComponent<PartyBehavior>().PartyManager = _partys[patyNum];

                        _partys[i].GotoCurrentScreen(true);

                        // Restores only when the table is in a room and has a BasePlayer;
                        // otherwise there is no saved room state to reapply.
                        if (_partys[patyNum].Screen == PartyScreen.Room && (_partys[patyNum].PokerPlayer.BasePlayer != null))
                        {
                            _partys[patyNum].RoomGameObject.GetComponent<GameBehavior>().RestoreMemorizeScreenChange();
                            _partys[patyNum].RoomGameObject.GetComponent<GameBehavior>().UpdateUI();
                        }

                        // The button prefab must have a child named "Image" with a grandchild
                        // "Text"; Find returns null otherwise.
                        _buttonsGameObject[i].transform.Find("Image").GetComponent<RawImage>().texture = Resources.Load<Texture>("tableSelectionJaune");
                        Color32 yellow = new Color32(255, 192, 0, 255);
                        _buttonsGameObject[i].transform.Find("Image").Find("Text").GetComponent<Text>().color = yellow;

                    }
                    else
                    {
                        _buttonsGameObject[i].transform.Find("Image").GetComponent<RawImage>().texture = Resources.Load<Texture>("tableSelection");
                        _partys[i].RemoveUI();

                        Color32 red = new Color32(133, 12, 32, 255);
                        _buttonsGameObject[i].transform.Find("Image").Find("Text").GetComponent<Text>().color = red;
                    }

                }
                _curentPartyNum = patyNum;
            }
        }

        /// <summary>
        /// Stretches table 0's object over its whole parent with zero offsets and a fully
        /// transparent tint. It then shows the table switch buttons and re-lays out the players if
        /// that table is in a room.
        /// </summary>
        private void ScreenForOneParty()
        {
            _partys[0].PartyGameObject.GetComponent<ColorBehaviors>().ChangeColor(new Color32(4, 32, 231, 0));
            var rect = _partys[0].PartyGameObject.GetComponent<RectTransform>();
            rect.anchorMax = new Vector2(1f, 1f);
            rect.anchorMin = new Vector2(0f, 0f);
            rect.offsetMax = new Vector2(0f, 0f);
            rect.offsetMin = new Vector2(0f, 0f);
            rect.localScale = new Vector3(1f, 1f, 1f);

            ButtonsSwitchParty.GetComponent<CanvasGroup>().Visible(true);

            if (_partys[0].PartyGameObject.GetComponent<PartyBehavior>().PartyManager.Screen == PartyScreen.Room)
            {
                _partys[0].PartyGameObject.GetComponent<PartyBehavior>().Game.GetComponent<PlacePlayerBehavior>().PlaceUI();
            }
        }

        

        /// <summary>
        /// Gives table i one quarter of the parent. Right sets x anchors 0.5–1 and Top sets y
        /// anchors 0.5–1, so for table 0 (Top, Left) the anchors run from (0,0.5) to (0.5,1). The
        /// last argument is not used.
        /// </summary>
        private void PlaceParty(int i, RectTransform.Edge edgeV, RectTransform.Edge edgeH, Rect recParent)
        {
            RectTransform rect = _partys[i].PartyGameObject.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2( edgeH == RectTransform.Edge.Right ? 0.5f : 0f,  edgeV == RectTransform.Edge.Top ? 0.5f : 0f);

            rect.anchorMax = new Vector2( edgeH == RectTransform.Edge.Right ? 1f : 0.5f, edgeV == RectTransform.Edge.Top ? 1f : 0.5f);
            // Zero offsets make the rect fill its anchor box exactly.
            rect.offsetMax = new Vector2(0f, 0f);
            rect.offsetMin = new Vector2(0f, 0f);
        }

        /// <summary>
        /// Button4PartyClick and ShowParty both use FixeParty, so this must run before either of
        /// them.
        /// </summary>
        public void InstantiateParty0()
        {
            if (!_party0Init)
            {
                var rectparent = PartyParent.GetComponent<RectTransform>();
                CreatePartyGameObject(0, rectparent);

                ScreenForOneParty();
                FixeParty = _partys[0].PartyGameObject;
                _party0Init = true;
            }

        }

        /// <summary>
        /// Registers this instance with ApplicationManager; Unity calls Awake before Start.
        /// </summary>
        public void Awake()
        {
            ApplicationManager.Instance.MultiPartyBehavior = this;
        }

        /// <summary>
        /// Services the lobby client and the four tables every frame.
        /// </summary>
        public void Update()
        {
            ApplicationManager.Instance.GlobalPartyManager.Services();
            foreach (var party in _partys)
            {
                // Tables 1–3 are serviced even in one-table mode, when they have no scene object
                // of their own.
                party.Services();
            }
        }
    }
}
