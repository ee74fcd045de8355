/*
 * Tracks which of three controller modes is selected (teleport, photo, neutral) and shows it on
 * screen. The Icone*On methods set exactly one of three flags. Update calls ColorSelectedIcone
 * every frame to paint the matching icon cyan and the others white, and to write the mode label.
 * The arrow handlers move through the modes in a loop.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using System.IO.Compression;

public class S_ZENRILIO_ControlerMode : MonoBehaviour
{
    public Text textMode;
    public Image iconeTp;
    public Image iconePhoto;
    public Image iconeBase;
    public Image arrowRight;
    public Image arrowLeft;

    /// <summary>
    /// All three flags start false, so nothing is highlighted and the label is left unchanged until
    /// a mode is picked.
    /// </summary>
    private bool tpOn;
    private bool photoOn;
    private bool baseOn;

    /// <summary>
    /// Highlight colour for the selected icon; the unselected icons are reset to white.
    /// </summary>
    private Color32 cyanZENRILIO = new Color32(21, 170, 227, 255);

    void Start()
    {

    }

    void Update()
    {
        ColorSelectedIcone();
    }

    /// <summary>
    /// The three checks are independent ifs, but the setters keep only one flag true, so only one
    /// block runs.
    /// </summary>
    public void ColorSelectedIcone()
    {
        if (tpOn == true)
        {
            iconeTp.color = cyanZENRILIO;
            iconePhoto.color = Color.white;
            iconeBase.color = Color.white;
            textMode.text = "Mode Téléportation";
        }

        if (photoOn == true)
        {
            iconeTp.color = Color.white;
            iconePhoto.color = cyanZENRILIO;
            iconeBase.color = Color.white;
            textMode.text = "Mode Photo";
        }

        if (baseOn == true)
        {
            iconeTp.color = Color.white;
            iconePhoto.color = Color.white;
            iconeBase.color = cyanZENRILIO;
            textMode.text = "Mode Neutre";
        }
    }

    public void IconeTpOn()
    {
        tpOn = true;
        photoOn = false;
        baseOn = false;
    }

    public void IconePhotoOn()
    {
        tpOn = false;
        photoOn = true;
        baseOn = false;
    }

    public void IconeBaseOn()
    {
        tpOn = false;
        photoOn = false;
        baseOn = true;
    }

    /// <summary>
    /// Right cycle: teleport → photo → neutral → teleport. With no mode set yet, the else branch
    /// selects teleport.
    /// </summary>
    public void ArrowRightClick()
    {
        if (tpOn == true)
        {
            IconePhotoOn();
        }

        else if (photoOn == true)
        {
            IconeBaseOn();
        }

        else
        {
            IconeTpOn();
        }
    }

    /// <summary>
    /// Left cycle: teleport → neutral → photo → teleport. With no mode set yet, the else branch
    /// selects photo.
    /// </summary>
    public void ArrowLeftClick()
    {
        if (tpOn == true)
        {
            IconeBaseOn();
        }

        else if (photoOn == true)
        {
            IconeTpOn();
        }

        else
        {
            IconePhotoOn();
        }
    }
}
