/*
 * Drives a sale promotion popup on a GameObject that also carries a Screen component. Start wires
 * the buy and close buttons and moves the close button towards the top-right corner of the
 * display. Either button disables both button components. Buy then reports to onSalePromoBuy,
 * while close shuts the Screen first and then calls onSalePromoClosed. loadImage turns a texture
 * into the background sprite and, for two app ids, scales it to cover the screen.
 */
namespace MelriRia {
  using UnityEngine;
  using System;

  [RequireComponent(typeof(Screen))]
  public class SalePromoScreen : MonoBehaviour {
    public delegate void OnSalePromoBuy (SalePromoScreen salePromoScreen);
    public delegate void OnSalePromoClosed ();
    public OnSalePromoBuy onSalePromoBuy;
    public OnSalePromoClosed onSalePromoClosed;
    public tk2dUIItem closeButton;
    public tk2dUIItem buyButton;
    Screen screen;
    Action callback;
    public GameObject backgroundSprite;

    void Start(){
      screen = GetComponent<Screen> ();
      buyButton.OnClickUIItem += onBuy;
      closeButton.OnClick += onClose;

      //moving close button
      Vector3 spritePosition = Camera.main.WorldToScreenPoint (closeButton.transform.position);
      // The button's position is turned into screen space and given x = width/1.05 while keeping
      // its y and depth, then turned back. The same is then done for y = height/1.09, and Unity
      // screen y grows upward. On a 1920x1080 display this gives about (1828.6, 990.8).
      Vector3 screenPointSpritePosition = new Vector3 (UnityEngine.Screen.width / 1.05f, spritePosition.y, spritePosition.z);
      closeButton.transform.position = Camera.main.ScreenToWorldPoint (screenPointSpritePosition);
      spritePosition = Camera.main.WorldToScreenPoint (closeButton.transform.position);
      screenPointSpritePosition = new Vector3 (spritePosition.x, UnityEngine.Screen.height / 1.09f, spritePosition.z);
      closeButton.transform.position = Camera.main.ScreenToWorldPoint (screenPointSpritePosition);
    }

    private void onBuy(tk2dUIItem sender){
      closeButton.enabled = false;
      buyButton.enabled = false;
      onSalePromoBuy (this);
    }
    public void onClose(){
      closeButton.enabled = false;
      buyButton.enabled = false;
      // The Screen is closed before the listener runs, so the listener sees the popup already
      // closing.
      screen.Close ();
      onSalePromoClosed();
    }
    public void loadImage(Texture2D texture){
      SpriteRenderer spriteRenderer = backgroundSprite.GetComponent<SpriteRenderer>();
      // The rectangle covers the whole texture with a centred pivot, and a pixelsPerUnit of 1
      // makes one texture pixel one world unit before any rescaling.
      spriteRenderer.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
      if (GameConfig.data.APP_ID == "casinoslots" || GameConfig.data.APP_ID == "egyptslots") {
        ResizeSpriteToFillScreen (backgroundSprite, Camera.main, 1, 1);
      }
    }
    /// <summary>
    /// Fits width and height separately, then applies the larger of the two scales to both axes.
    /// This keeps the aspect ratio and lets the sprite cover the screen, with the overflow on one
    /// axis cut off. For example, x 1.2 and y 0.9 give 1.2 on both.
    /// </summary>
    private void ResizeSpriteToFillScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
    {
      ResizeSpriteToFitScreen(theSprite, theCamera, fitToScreenWidth, fitToScreenHeight);
      float maxScale;
      maxScale = Mathf.Max(theSprite.transform.localScale.x, theSprite.transform.localScale.y);
      theSprite.transform.localScale = new Vector2(maxScale, maxScale);
    }

    private void ResizeSpriteToFitScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
    {
      SpriteRenderer spriteRenderer = theSprite.GetComponent<SpriteRenderer>();

      // Scale is reset first so that the sprite bounds read below are its unscaled size.
      theSprite.transform.localScale = new Vector3(1, 1, 1);//Reset scale to original

      float SpriteWidth = spriteRenderer.sprite.bounds.size.x;// normal size of the sprite
      float SpriteHeight = spriteRenderer.sprite.bounds.size.y;
      tk2dCamera camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
      float ppm = camera.CameraSettings.orthographicPixelsPerMeter;
      float fixmultiplier = 1.204f;
      // World height is the given camera's orthographic size times 2, divided by the constant
      // 1.204 and by the pixels-per-meter of the tk2dCamera found by the MainCamera tag. Width
      // follows from the screen's aspect ratio.
      float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0) / fixmultiplier / ppm;
      float worldScreenWidth = worldScreenHeight / UnityEngine.Screen.height * UnityEngine.Screen.width;

      // A fit factor of 0 leaves that axis at scale 1. A factor of 2 makes the sprite span half
      // the screen on that axis.
      if (fitToScreenWidth != 0)
      {
        Vector2 newScale = new Vector2(worldScreenWidth / SpriteWidth / fitToScreenWidth, theSprite.transform.localScale.y);//set scale based on width - keep y consistant
        theSprite.transform.localScale = newScale;
      }

      if (fitToScreenHeight != 0)
      {
        Vector2 newScale = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / SpriteHeight / fitToScreenHeight);  //set scale based on height - keep x consistant
        theSprite.transform.localScale = newScale;
      }
    }



  }
}
