/*
 * Picks one of two lock textures for the "Lock1" child at start, index 0 when
 * GameConstants.Level2LockNum is 30 and 1 when it is 54, falling back to 0 otherwise;
 * SelectorChangeBg forwards to StageMenu.ChangeBg.
 */
using UnityEngine;

[System.Serializable]
public class SelectorCtrl : MonoBehaviour
{
    public Texture[] lockTexture;
    public GameObject StageMenuGameObject;

    public virtual void Start()
    {
        int num = 0;
        if (GameConstants.Level2LockNum == 30)
        {
            num = 0;
        }
        else
        {
            if (GameConstants.Level2LockNum == 54)
            {
                num = 1;
            }
        }
        transform.FindChild("Lock1")
            .renderer
            .material
            .mainTexture = lockTexture[num];
    }

    public virtual void Update()
    {
    }

    public virtual void SelectorChangeBg()
    {
        (StageMenuGameObject
            .GetComponent(typeof(StageMenu)) as StageMenu)
            .ChangeBg();
    }
}
