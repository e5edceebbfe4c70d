/*
 * Opens and closes an item panel and remembers the choice in PlayerPrefs under "panel". Start
 * reads the saved state, snaps the panel to a fixed x position and sets the animator's "show"
 * flag. Later toggles drive only the animator and save the new state. `anim` is assigned in Start,
 * so switchPanel, showPanel and hidePanel need Start to have run first.
 */
using UnityEngine;

public class ItemPanelButton : MonoBehaviour {
    public ItemPanelController panel;
    Animator anim;
    string key = "panel";

    void Start()
    {
        anim = panel.GetComponent<Animator>();
        if(isShow())
            initShowPanel();
        else
            initHidePanel();
    }

    public void switchPanel()
    {
        if(isShow())
            hidePanel();
        else
            showPanel();
    }

    public void showPanel()
    {
        panel.showPanel(true);
        anim.SetBool("show", true);
        setShow(true);
    }

    public void hidePanel(){
        anim.SetBool("show", false);
        setShow(false);
    }

    public void initShowPanel()
    {
        panel.transform.position = new Vector3(-346.2f, panel.transform.position.y, panel.transform.position.z);
        anim.SetBool("show", true);
        panel.showPanel(true);
        setShow(true);
    }

    /// <summary>
    /// Nothing is saved here: when Start takes this path, the stored value already says hidden.
    /// </summary>
    public void initHidePanel()
    {
        panel.transform.position = new Vector3(126.4f, panel.transform.position.y, panel.transform.position.z);
        anim.SetBool("show", false);
        panel.showPanel(false);
    }
    
    bool isShow()
    {
        // A missing key counts as shown, so the panel starts open on first run.
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    void setShow(bool show)
    {
        PlayerPrefs.SetInt(key, show ? 1 : 0);
        PlayerPrefs.Save();
    }
}
