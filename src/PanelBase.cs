/*
 * Base for pop-up panels. Enabling a panel adds it to GameManager.UIBox and opens it as UI, and
 * disabling undoes both. showPanel runs InitData once, detected by backImg still being null, then
 * remembers the calling button, activates the object and flies the panel in while pausing the
 * game. The back button closes the panel only after winPanel reports a finished fly-in or fly-out,
 * which sets isPanelAlready. hideMe unpauses unless a pause menu is open and moves selection back
 * to the calling button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelBase : MonoBehaviour
{
    public winPanelMove winPanel;
    public Button backBtn;
    [HideInInspector]
    public Button comeFromBtn;

    protected Image backImg;
    protected bool isPanelAlready=false;

    protected virtual void OnEnable()
    {
        GameManager.UIBox.Add(this);
        GameManager.Instance.openUI(gameObject, null);
    }
    protected virtual void OnDisable()
    {
        GameManager.UIBox.Remove(this);
        GameManager.Instance.closeUI(gameObject);
    }

    protected virtual void Start()
    {
        // A panel that starts active before showPanel has set backImg hides itself on its first
        // frame.
        if (backImg == null)
        {            
            this.gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
       
    }

    public virtual void showPanel(Button _callBackBtn,string type="h")
    {
        if (_callBackBtn != null)
        {
            comeFromBtn = _callBackBtn;
        }

        if (backImg == null)
        {
            InitData();
        }

        this.gameObject.SetActive(true);
        showMe(type);
    }

    protected virtual void InitData()
    {
        backBtn.onClick.AddListener(() => {
            if (isPanelAlready)
            {
                hideMe();
            }                
        });

        winPanel.UIPanel = this.gameObject;
        winPanel.OnFlyInOver = delegate {
            PanelOk("flyin");
        };

        winPanel.OnFlyOutOver = delegate {
            PanelOk("flyout");
        };

        backImg = this.GetComponent<Image>();
    }

    protected virtual void PanelOk(string msg)
    {
        this.isPanelAlready = true;          
    }

    public virtual void showMe(string type="h")
    {
        GameManager.Instance.setGamePause(true);
        this.isPanelAlready = false;
        this.backImg.enabled = true;      
        winPanel.FlyIn(type);
    }

    public virtual void hideMe(string type="h")
    {
      
        if (!GameManager.Instance.isPauseMenu) { GameManager.Instance.setGamePause(false); }

        isPanelAlready = false;
        this.backImg.enabled = false;
        if (comeFromBtn != null)
        {
            comeFromBtn.Select();
        }
        winPanel.FlyOut(type);
        
    }
}
