/*
 * On click, writes a delete confirmation naming the world from label, has menuAction show the
 * question, and passes the name to question's WorldName.
 */
using UnityEngine;

public class MenuCross : MonoBehaviour
{
    public GameObject question;
    public GameObject menuAction;
	public UILabel label;
    public UILabel questionPanelLabel;

    void OnClick()
    {
        questionPanelLabel.text = "Are You sure to delete world: [00FF00]" + label.text + "[-] ? This can't be undone!!!";
        menuAction.SendMessage("ShowQuestion");
        question.SendMessage("WorldName", label.text);
    }
}
