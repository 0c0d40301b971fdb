/*
 * Opens the native share sheet with a fixed text ending in GameSmartLink. The first instance
 * becomes Instance and later copies destroy themselves; unlike the other singletons, it is not
 * made persistent.
 */
using UnityEngine;

public class NativeShareManager : MonoBehaviour
{
    private static NativeShareManager _instance;
    public static NativeShareManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public string GameSmartLink;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    public void ShareNow()
    {
        new NativeShare().SetText("How fast can you draw?\n #QuickGun\n" + GameSmartLink).Share();
    }
}
