/*
 * Shows the main menu only after a non-blank player name is entered, saves that name to a shared
 * static, and skips the name prompt when a name is already stored.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ContinueButton : MonoBehaviour
{
    public GameObject namePanel;
    public GameObject mainMenuObjects;
    public Text textMeshPro;
    public Text placeHolder;
    public void OnClick()
    {
        if (textMeshPro.text.Trim() != "")
        {
            Debug.Log("Name: " +textMeshPro.text.Trim());
            namePanel.SetActive(false);
            mainMenuObjects.SetActive(true);
            // The untrimmed text is saved; only the blank check uses the trimmed value.
            PublicVariables.m_name = textMeshPro.text;
        }
        else
        {
            placeHolder.text = "Enter name!";
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnClick();
        }
    }

    void Start()
    {
        if (PublicVariables.m_name != "error")
        {
            Debug.Log("Name: " + textMeshPro.text.Trim());
            namePanel.SetActive(false);
            mainMenuObjects.SetActive(true);
        }
    }
}
