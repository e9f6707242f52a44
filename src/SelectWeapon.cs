/*
 * Records the host's chosen weapon in PublicVariables: "AWP" or "Rifle". The chosen image turns
 * white and the other grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectWeapon : MonoBehaviour
{
    public Image rifleImage;
    public Image awpImage;

    public void OnRifleClick()
    {
        rifleImage.color = Color.white;
        awpImage.color = Color.gray;
        PublicVariables.WeaponType = "Rifle";
    }

    public void OnAwpClick()
    {
        rifleImage.color = Color.gray;
        awpImage.color = Color.white;
        PublicVariables.WeaponType = "AWP";
    }
}
