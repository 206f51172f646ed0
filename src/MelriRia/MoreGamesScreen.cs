/*
 * Builds a screen of game tiles from a list of tile data. Each entry becomes a copy of the small
 * or wide tile template, receives its image from the cache or the web when that is ready, and is
 * parented to this screen. setPositionsOfTiles then lays the tiles out in list order into at most
 * three rows. Pressing the close button or any tile closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class MoreGamesScreen : MonoBehaviour {

		public static readonly int MAX_LINES = 2;
        /// <summary>
        /// The row step in local units, which places rows at y 116, -21 and -158.
        /// </summary>
        private float rowPositionOffset = -137;
        /// <summary>
        /// The second column lands at x -200 + 400 = 200, and wide tiles are centred at x 0.
        /// </summary>
        private float columnPositionOffset = 400;
        public GameObject moreGamesTileSmall;
		public GameObject moreGamesTileWide;
		public tk2dUIItem closeButton;
        public Action OnClose;

		Screen _screen;
		public GameObject backgroundSprite;
        /// <summary>
        /// Keeps every tile made across loadMoreGames calls, and setPositionsOfTiles lays out all
        /// of them together.
        /// </summary>
        List<GameObject> instantiatedTiles = new List<GameObject>();
        private Vector3 topLeftTilePosition = new Vector3(-200, 116, -1);

        // Use this for initialization
        void Start () {
			_screen = GetComponent<Screen>();

			//Button Listeners
			closeButton.OnClick += onClose; 
		}

		/// <summary>
		/// Loads more game tiles into rows of up to 2 columns
		/// </summary>
		/// <param name="gamesData">Games data.</param>
		/// <param name="background">Background texture.</param>
        public void loadMoreGames(List<MoreGamesTileData> gamesData, Texture2D background)
        {
            SpriteRenderer sr = backgroundSprite.GetComponent<SpriteRenderer>();
            sr.sprite = Sprite.Create(background, new Rect(0, 0, background.width, background.height), new Vector2(0.5f, 0.5f), 1);
            for (int i = 0; i < gamesData.Count; i++)
            {
                GameObject go;
                if(gamesData[i].isWide)
                {
                    go = GameObject.Instantiate(moreGamesTileWide) as GameObject;
                }
                else
                {
                    go = GameObject.Instantiate(moreGamesTileSmall) as GameObject;
                }

                go.SetActive(true);
                MoreGamesTile mgt = go.GetComponent<MoreGamesTile>();
                mgt.tileData = gamesData[i];
                // The tile is passed as sender, so a late image still lands on its own tile, unless
                // the tile was destroyed as one too many.
                CachingManager.instance.LoadImageFromCacheOrWeb(gamesData[i].ImageURL, mgt, (Texture2D image, object sender) => {
                    MoreGamesTile smgt = (MoreGamesTile)sender;
                    if (smgt) smgt.initialize(image);
                });
                // Pressing a tile closes this screen, and the tile's own handler on the same item
                // reports the press and opens its game URL.
                mgt.onPressed.OnClick += onClose;

                go.gameObject.transform.parent = transform;
                instantiatedTiles.Add(go);
            }
            
            setPositionsOfTiles();
        }
        
		/// <summary>
        /// Set the positions of the tiles to be instantiated.
        /// </summary>
        public void setPositionsOfTiles()
        {
            // hasFreeTile is true while the current row holds one small tile in its left column.
            // line is the current row index, and rows 0 to MAX_LINES are used.
            bool hasFreeTile = false;
            int line = 0;

            for(int i = 0; i < instantiatedTiles.Count; i++)
            {
                if (line > MAX_LINES)
                {
                    Destroy(instantiatedTiles[i]);
                }

                if (instantiatedTiles[i].GetComponent<MoreGamesTile>().tileData.isWide)
                {
                    // A wide tile never shares a row, so a half-filled row is closed and its right
                    // column is left empty.
                    if (hasFreeTile)
                    {
                        line++;
                    }

                    if (line <= MAX_LINES)
                    {
                        hasFreeTile = false;
                        instantiatedTiles[i].transform.localPosition = new Vector3(0, topLeftTilePosition.y + (line * rowPositionOffset), topLeftTilePosition.z);
                        // Trace: small, small, wide gives small at (-200, 116), small at (200,
                        // 116) and wide at (0, -21), and the next tile starts row 2.
                        line++;
                    }
                    else
                    {
                        // delete extra game; too many games to fit
                        Destroy(instantiatedTiles[i]);
                    }
                }
                else // not wide
                {
                    if (hasFreeTile)
                    {
                        hasFreeTile = false;
                        instantiatedTiles[i].transform.localPosition = topLeftTilePosition + new Vector3(columnPositionOffset, line * rowPositionOffset, 0);
                        line++;
                    }
                    else
                    {
                        // start new row
                        hasFreeTile = true;
						instantiatedTiles[i].transform.localPosition = topLeftTilePosition + new Vector3(0, line * rowPositionOffset, 0);
                    }
                }
            }
        }

        void onClose()
        {
            _screen.Close();
            if(OnClose != null) OnClose();
        }
	}
}
