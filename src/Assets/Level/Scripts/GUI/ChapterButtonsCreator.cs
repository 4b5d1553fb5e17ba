/*
 * Builds a row of chapter spheres from the chapter manager's list and scrolls it so the current
 * chapter sits where the row started. Each sphere gets a ring of earned and missing coins, plus
 * either its chapter digit or, when locked, its cost. Start lays everything out, subscribes to
 * swipes and may advance one chapter based on saved flags. After that, swipes and the Prev/Next
 * buttons change CurrentChapter. Update eases the row toward the position derived from
 * CurrentChapter and fades the top of two stacked background sprites so the newly loaded bottom
 * one shows through.
 */
using UnityEngine;
using Quest1.Level;
using UnityEngine.UI;
using Quest1;

namespace Quest1.GUI
{
    public class ChapterButtonsCreator : MonoBehaviour {

        public GameObject ChapterPrefab;
        public GameObject CoinPrefab;
        public GameObject CoinAbsencePrefab;

        public GameObject DigitPrefab;
        public Mesh[] DigitMeshs;

        public GameObject Background;
		public Material SphereNotAvailableMaterial;

        /// <summary>
        /// Uniform scale applied to the whole row in Start. Because it scales the parent, a local
        /// spacing of width becomes width * coef in the row's own position, which is the step used
        /// when scrolling. Coin scale also derives from it.
        /// </summary>
        public float coef = 0.7f;
        /// <summary>
        /// Local distance between neighbouring chapter buttons; button i sits at x = i * width.
        /// </summary>
        public float width = 0.9f;
        public float coefStar = 0.7f;

        public GameObject PrevBtn;
        public GameObject NextBtn;

        /// <summary>
        /// Index into the full chapter list, including any skipped entry, not a count of created
        /// buttons. It drives both the scroll target in Update and the background chosen.
        /// </summary>
        public int CurrentChapter = 0;
        protected Vector3 initPosition;
        protected SpriteRenderer backBottom;
		protected SpriteRenderer backTop;
		/// <summary>
		/// True while backTop is fading out toward the newly loaded backBottom sprite.
		/// </summary>
		protected bool needTransision;
        /// <summary>
        /// Time.timeSinceLevelLoad of the last accepted swipe, used to ignore swipes arriving
        /// within 0.3 s of it.
        /// </summary>
        float prevSwipeHandle = 0;

        void Start()
        {
            var chaptersList = Quest1.ResourceManagerBehaviour.chapterManager.GetAllChaptersData();
            transform.localScale = new Vector3(coef, coef, coef);
            int n = chaptersList.Count;
            if (n != 0)
            {
                for (int i = 0; i < n; i++)
                {
                    // Entries whose Id equals the day-level prefix get no button, but i still
                    // advances. Later buttons therefore keep their list index as position, leaving
                    // a gap where the skipped entry would be.
                    if (chaptersList[i].Id.Equals(Quest1.Level.LevelManager.DayLevelChapterPrefix))
                    {
                        continue;
                    }
                    GameObject btnObj = GameObject.Instantiate(ChapterPrefab);
                    // Remembers which list index matches the manager's current chapter so the row
                    // opens on it.
                    if (chaptersList[i].Id.Equals(Quest1.ResourceManagerBehaviour.chapterManager.GetCurrentChapterID()))
                    {
                        CurrentChapter = i;
                    }
                    if (btnObj != null)
                    {
                        // Parenting comes first so the local position and scale below are relative
                        // to this scaled row.
                        btnObj.transform.parent = this.transform;
						btnObj.transform.localPosition = new Vector3(i * width, -0.15f, -0.5f);
                        btnObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

						AddStars(btnObj, chaptersList[i]);

                        UpdateByAvaliable(btnObj, chaptersList[i]);

                        var script = btnObj.GetComponent<ChapterSelectionBoxButton>();
                        if (script != null)
                        {
                            script.ChapterID = chaptersList[i].Id;
                        }
                    }
                }
            }
			initPosition = transform.localPosition;
			// Shifts the row left so the current chapter lands where the row started; e.g.
			// CurrentChapter 2 with width 0.9 and coef 0.7 moves it by 1.26.
			transform.localPosition = initPosition - new Vector3(CurrentChapter * width * coef, 0, 0);

            // The event is static on CommonEvents, so OnDestroy removes this handler again.
            CommonEvents.GameSwipe += HandleGameSwipe;

            // The background holds two stacked sprites, child "1" underneath and child "2" on top;
            // the top one is faded during chapter changes.
            backBottom = Background.transform.FindChild("1").gameObject.GetComponent<SpriteRenderer>();
            backTop = Background.transform.FindChild("2").gameObject.GetComponent<SpriteRenderer>();
            UpdateBackgroundByChapter(backBottom, chaptersList[CurrentChapter]);
            UpdateBackgroundByChapter(backTop, chaptersList[CurrentChapter]);

            UpdateChapterListButtons();

			// Either saved flag makes the screen open one chapter further. Both are cleared right
			// after, so the advance happens only once.
			bool showNextChapter = PlayerPrefs.HasKey("ShowNextChapter") ? PlayerPrefs.GetInt("ShowNextChapter") == 1 : false;
			bool newChapterAvailable = PlayerPrefs.HasKey("NewChapterAvailable") ? PlayerPrefs.GetInt("NewChapterAvailable") == 1 : false;
			if (showNextChapter || newChapterAvailable)
			{
				NextChapter();
			}
			PlayerPrefs.SetInt("NewChapterAvailable", 0);
			PlayerPrefs.SetInt("ShowNextChapter", 0);
			PlayerPrefs.Save();
						
        }

        void UpdateBackgroundByChapter(SpriteRenderer s, ChapterManager.ChapterData chapterData)
        {
            // Loads the sprite from Resources by the path stored under the chapter's "background"
            // key.
            s.sprite = Resources.Load<Sprite>(chapterData.GetValue<string>("background", null));
        }

        void AddStars(GameObject btnObj, ChapterManager.ChapterData chapterData)
        {
			// Coins are arranged around the sphere child's world position and parented to that
			// child.
			var sphereObj = btnObj.transform.FindChild("Sphere");
			Vector3 sphereCenter = new Vector3();
			if (sphereObj != null) {
				sphereCenter = sphereObj.position;
			}

            long userCoinsCount = chapterData.CoinsUserMaxCount;
            long coinsCount = chapterData.CoinsCount;
            if (coinsCount != 0)
            {
                // Spreads coins evenly in a circle: 8 coins give a 45° step and starScale = 0.7 /
                // (8 / 4) = 0.35, so more coins make each one smaller.
                float stepRot = 360.0f / coinsCount;
                float starScale = coef / (coinsCount / 4.0f);
                for (int j = 0; j < coinsCount; j++)
                {
                    // The first CoinsUserMaxCount slots use the earned-coin prefab and the rest
                    // the empty-coin prefab; e.g. 3 of 8 gives three filled and five empty.
                    if (userCoinsCount > j)
                    {
                        btnObj = GameObject.Instantiate(CoinPrefab);
                    }
                    else
                    {
                        btnObj = GameObject.Instantiate(CoinAbsencePrefab);
                    }
                    if (btnObj != null)
                    {
                        // Each coin starts just in front of the sphere, then is rotated about the
                        // sphere centre around the z axis by its slot angle.
                        btnObj.transform.parent = sphereObj.transform;
                        btnObj.transform.localScale = new Vector3(starScale, starScale, starScale);
                        btnObj.transform.localPosition = new Vector3(0, 0, -0.5f);
                        btnObj.transform.RotateAround(sphereCenter, new Vector3(0, 0, 1.0f), j * stepRot);
                    }
                }
            }

        }

        void UpdateByAvaliable(GameObject obj, ChapterManager.ChapterData chapterData)
        {
            var sphereTransform = obj.transform.FindChild("Sphere");
            var firstLevelObj = sphereTransform.transform.FindChild("FirstLevelObject");
            if (firstLevelObj != null)
            {
                // The FirstLevelObject child is shown only on the chapter whose Id is "1".
                firstLevelObj.gameObject.SetActive(chapterData.Id == "1");
            }
            // Available chapters show the Available child with their digit. Locked ones get the
            // locked material and show the NotAvailable child with their cost.
            if (chapterData.Available)
            {
                var notAvailableTr = sphereTransform.transform.FindChild("NotAvailable");
                if (notAvailableTr != null)
                {
                    notAvailableTr.gameObject.SetActive(false);
                }
                var availableTr = sphereTransform.transform.FindChild("Available");
                if (availableTr != null)
                {
                    availableTr.gameObject.SetActive(true);
                    UpdateChapterDigit(availableTr.gameObject, chapterData);  
                }                
            }
            else
            {
				sphereTransform.transform.GetComponent<MeshRenderer>().material = SphereNotAvailableMaterial;
                var notAvailableTr = sphereTransform.transform.FindChild("NotAvailable");
                if (notAvailableTr != null)
                {
                    notAvailableTr.gameObject.SetActive(true);
                    UpdateCost(notAvailableTr.gameObject, chapterData);
                }
                var availableTr = sphereTransform.transform.FindChild("Available");
                if (availableTr != null)
                {
                    availableTr.gameObject.SetActive(false);
                }
            }
        }

        void UpdateChapterDigit(GameObject obj, ChapterManager.ChapterData chapterData)
        {
            var t = obj.transform.FindChild("Digit");
            if (t == null) { return; }
            var scale = 0.15f;
            t.transform.localScale = new Vector3(scale, scale, scale);
            var mesh = t.GetComponent<MeshFilter>();
            if (mesh != null)
            {
                int digit = 0;
                // The chapter Id is parsed as a number and used to pick a digit mesh. An Id that
                // does not parse or is past the end of DigitMeshs clears the mesh.
                if (int.TryParse(chapterData.Id, out digit) && digit < DigitMeshs.Length)
                {
                    mesh.mesh = DigitMeshs[digit];
                }
                else
                {
                    mesh.mesh = null;
                }
            }
        }

        void UpdateCost(GameObject obj, ChapterManager.ChapterData chapterData)
        {
            // Cost is rendered as one digit object per character of its decimal text.
            char[] digits = chapterData.Cost.ToString().ToCharArray();

            var t = obj.transform.FindChild("Cost");
            if (t == null) { return; }

            float scale = 1.0f;
            // Costs of up to two digits keep scale 1; longer costs shrink to fit, e.g. 150 gives
            // scale 2/3.
            if (digits.Length > 2) { scale = 2.0f / digits.Length; }
            for (int i = 0; i < digits.Length; i++)
            {
                var digitObj = GameObject.Instantiate(DigitPrefab);
                if (digitObj != null)
                {
                    digitObj.transform.parent = t.transform;
                    digitObj.transform.localScale = new Vector3(scale, scale, scale);
                    // Digits are right-aligned with the last one at x = 0; for 150 the x positions
                    // are -1.6, -0.8 and 0.
                    digitObj.transform.localPosition = new Vector3((i - digits.Length + 1) * scale * 1.2f, 0.0f, 0.0f);                    
                    var mesh = digitObj.GetComponent<MeshFilter>();
                    if (mesh != null)
                    {
                        int digit = 0;
                        // A character that is not a digit, such as a minus sign, fails the parse
                        // and leaves the prefab's own mesh.
                        if (int.TryParse(string.Format("{0}", digits[i]), out digit) && digit < DigitMeshs.Length)
                        {
                            mesh.mesh = DigitMeshs[digit];
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
            CommonEvents.GameSwipe -= HandleGameSwipe;
        }

        void Update()
        {
            // Moves 30% of the remaining distance each frame, so an offset of 1.0 becomes 0.7,
            // then 0.49, easing into place.
            if (transform.localPosition.x != initPosition.x - CurrentChapter * width * coef)
            {
                transform.localPosition -= new Vector3(0.3f * (transform.localPosition.x - (initPosition.x - CurrentChapter * width * coef)), 0, 0);
            }

			if (needTransision) 
			{
				// Dividing alpha by 1.05 per frame takes about 95 frames to fall from 1 to below
				// 0.01. At that point the swap ends the fade.
				if (backTop.color.a < 0.01) 
				{
					SwapBackground();
				} 
				else 
				{
					backTop.color = new Color(backTop.color.r, backTop.color.g, backTop.color.b, backTop.color.a / 1.05f);
				}
			}
        }

        void HandleGameSwipe(CommonEvents.SwipeType obj)
        {
            // Swipes within 0.3 s of the last accepted one are ignored and do not restart that
            // window. A right swipe goes to the previous chapter, a left swipe to the next.
            if (Time.timeSinceLevelLoad - prevSwipeHandle > 0.3f)
            {
                if (obj == CommonEvents.SwipeType.Right)
                {
                    PrevChapter();
                }
                else if (obj == CommonEvents.SwipeType.Left)
                {
                    NextChapter();
                }
                prevSwipeHandle = Time.timeSinceLevelLoad;
            }
        }

		protected void SwapBackground() 
		{
			// Makes the top layer show the bottom layer's sprite at full opacity, so the screen
			// looks unchanged while backBottom is reloaded underneath.
			backTop.sprite = backBottom.sprite;
			needTransision = false;
			backTop.color = new Color (backTop.color.r, backTop.color.g, backTop.color.b, 1.0f);
		}

        public void NextChapter()
        {
            var chaptersList = Quest1.ResourceManagerBehaviour.chapterManager.GetAllChaptersData();
            // The furthest reachable index is Count - 2, e.g. 3 with five chapters;
            // UpdateChapterListButtons uses the same bound.
            if (CurrentChapter < chaptersList.Count - 2)
            {
                CurrentChapter++;
				
				// Called before loading the new sprite so any fade still running is finished first
				// and the top layer hides the change to backBottom.
				SwapBackground();

                UpdateBackgroundByChapter(backBottom, chaptersList[CurrentChapter]);
                needTransision = true;
                UpdateChapterListButtons();
            }
        }

        public void PrevChapter()
        {
            var chaptersList = Quest1.ResourceManagerBehaviour.chapterManager.GetAllChaptersData();

			if (CurrentChapter >= 1)
			{
                CurrentChapter--;
				
				SwapBackground();

                UpdateBackgroundByChapter(backBottom, chaptersList[CurrentChapter]);
                needTransision = true;

                UpdateChapterListButtons();
            }
        }

        protected void UpdateChapterListButtons()
        {
            var chaptersList = Quest1.ResourceManagerBehaviour.chapterManager.GetAllChaptersData();
            var btn = PrevBtn.GetComponent<Button>();
            if (btn)
            {
                // Button states mirror the bounds of PrevChapter and NextChapter, so a button is
                // disabled exactly when its move would do nothing.
                btn.interactable = CurrentChapter > 0;
            }
            btn = NextBtn.GetComponent<Button>();
            if (btn)
            {
                btn.interactable = CurrentChapter < chaptersList.Count - 2;
            }
        }
	}
}
