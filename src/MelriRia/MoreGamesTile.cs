/*
 * A single game tile: it shows an image, holds its tile data, and on a press reports a game_select
 * event with the tile's app id and opens the game's URL.
 */
using UnityEngine;

namespace MelriRia
{
    public class MoreGamesTile : MonoBehaviour
    {
        public GameObject backgroundSprite;
        public MoreGamesTileData tileData;
        public tk2dUIItem onPressed;

        // Use this for initialization
        void Start ()
        {
            onPressed.OnClick += OnPressed;
		}

		/// <summary>
		/// Initialize the specified texture and data.
		/// </summary>
		/// <param name="texture">Texture.</param>
		/// <param name="data">Data.</param>
		public void initialize(Texture2D texture, MoreGamesTileData data)
        {
            SpriteRenderer sr = backgroundSprite.GetComponent<SpriteRenderer>();
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);
            tileData = data;
		}

		/// <summary>
		/// Sets only the image, for callers that assign tileData separately.
		/// </summary>
		public void initialize(Texture2D texture)
		{
			SpriteRenderer sr = backgroundSprite.GetComponent<SpriteRenderer>();
			sr.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 1);
		}

		public void setPosition(Vector3 newPosition)
        {
            // Sets the world position, unlike the local positions MoreGamesScreen uses.
            gameObject.transform.position = newPosition;
        }

        public void OnPressed()
        {   
            // tileData must be set before a press, since both lines read it.
            AdManager.instance.reportMoreGamesPress("game_select", tileData.app_id);
            Tools.openUrl(tileData.GameURL);
        } 
    }
}
