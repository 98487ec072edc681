/*
 * Donation screen that localizes its labels and forwards the three donation buttons to
 * IAP_Purchase.instance. It opens a notice through CartelCompra's Entrar flag when EventPurchaser
 * reports a true consumable state. OkButton closes that notice with a click sound. ExitButton
 * plays a sound and sets the transition animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour
{
    public Text[] Donate_txt;
    public Text Title;
    public Text TitleShadow;
    public Text Explain2;
    public AudioClip ExitSound;
    public AudioClip ButtonSound;
    public Animator Transition;
    public Animator CartelCompra;

    // Start is called before the first frame update
    void Start()
    {
        SetLanguage();
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        // The event is static, so the screen stops listening in OnDestroy.
        EventPurchaser.onStateConsumible += StateConsumible;
    }

    void OnDestroy()
    {
        EventPurchaser.onStateConsumible -= StateConsumible;
    }

    /// <summary>
    /// Opens the purchase notice once a donation goes through.
    /// </summary>
    void StateConsumible(bool state)
    {
        if (state)
        {
            CartelCompra.SetBool("Entrar", true);
        }
    }

    /// <summary>
    /// Donate_txt needs at least three labels. Explain2's strings carry their own CRLF line breaks
    /// for layout, and each language breaks its lines differently.
    /// </summary>
    void SetLanguage()
    {
        if(PlayerPrefs.GetInt("Language") == 0)
        {
            Title.text = "Donations";
            TitleShadow.text = "Donations";
            Explain2.text = "If you are enjoying\r\nthe game and can afford\r\nit, please support us by\r\nmaking a donation.\r\n\r\nAny help is welcome!";
            for(int i = 0; i < 3; i++)
            {
                Donate_txt[i].text = "Donate";
            }
        }
        else
        {
            Title.text = "Donaciones";
            TitleShadow.text = "Donaciones";
            Explain2.text = "Si estas disfrutando\r\nel juego y puedes\r\npermitirtelo, apoyanos\r\nhaciendo una donacion.\r\n\r\nCualquier ayuda es\r\nbienvenida!";
            for (int i = 0; i < 3; i++)
            {
                Donate_txt[i].text = "Donar";
            }
        }
    }

    public void OkButton()
    {
        CartelCompra.SetBool("Entrar", false);
        GetComponent<AudioSource>().clip = ButtonSound;
        GetComponent<AudioSource>().Play();
    }

    public void ExitButton()
    {
        GetComponent<AudioSource>().clip = ExitSound;
        GetComponent<AudioSource>().Play();
        Transition.SetBool("Transition", true);
    }

    /// <summary>
    /// Each button only asks the IAP_Purchase singleton to start its purchase; any result shown on
    /// this screen arrives through StateConsumible.
    /// </summary>
    public void DonationOne()
    {
        IAP_Purchase.instance.OneDollarDonation();
    }

    public void DonationFive()
    {
        IAP_Purchase.instance.FiveDollarsDonation();
    }

    public void DonationTen()
    {
        IAP_Purchase.instance.TenDollarsDonation();
    }
}
