using UnityEngine;

public class Charity : MonoBehaviour
{
    public Animator Anim;
    bool bInitPlay;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Plays once, on the first frame; a later language change does not replay it.
        if (!bInitPlay)
        {
            string sLang;
            // Other languages fall back to the English state.
            sLang = "English";

            switch (I2.Loc.LocalizationManager.CurrentLanguage)
            {
                case "Vietnamese":
                    sLang = "Vietnamese";
                    break;
            }
            Anim.Play(sLang);
            bInitPlay = true;
        }
    }
}
