using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The download progress bar: Bar is the image that fills, Parts the objects shown and hidden
/// with it.
/// </summary>
public class Progress : MonoBehaviour
{
    public Image Bar;
    public GameObject[] Parts = new GameObject[0];

    public void FillAmount(float fAmount)
    {
        Bar.fillAmount = fAmount;
    }

    public void ShowAll()
    {
        SetShown(true);
    }

    public void HideAll()
    {
        SetShown(false);
    }

    void SetShown(bool bShown)
    {
        Bar.gameObject.SetActive(bShown);
        for (int i = 0; i < Parts.Length; i++)
        {
            Parts[i].SetActive(bShown);
        }
    }
}
