/*
 * Shows or hides a loading window by switching its game object on or off.
 */
using UnityEngine;
using DrariLia;



public class NowLoadingController : WindowBase, IWindowController
{
    public NowLoadingController()
    {
    }

    public void Enable()
    {
        base.gameObject.SetActive(true);
    }

    public void Disable()
    {
        base.gameObject.SetActive(false);
    }
}
