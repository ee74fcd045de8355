/*
 * At start, if a logo image file exists in the streaming assets folder, loads it and sets it as
 * the sprite on every listed UI image; without the file, nothing changes.
 */
using UnityEngine;

using System.IO;

public class S_ZENRILIO_LOAD_CLIENT_LOGO : MonoBehaviour
{

    public GameObject[] clientLogos;

    // Start is called before the first frame update
    void Start()
    {
        if (File.Exists(Application.dataPath + "/StreamingAssets/ClientLogo.png"))
        {
            byte[] image = File.ReadAllBytes(Application.dataPath + "/StreamingAssets/ClientLogo.png");
            Texture2D imageLoaded = new Texture2D(273, 95, TextureFormat.ARGB32, false);
            imageLoaded.LoadImage(image);

            // The sprite uses a fixed 273 by 95 rect from the bottom-left of the texture, a
            // centred pivot and 1000 pixels per unit.
            Sprite clientLogoSpriteLocal = Sprite.Create(imageLoaded, new Rect(0, 0, 273, 95), new Vector2(0.5f, 0.5f), 1000);

            foreach (GameObject clientLogo in this.clientLogos)
            {
                clientLogo.GetComponent<UnityEngine.UI.Image>().sprite = clientLogoSpriteLocal;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
