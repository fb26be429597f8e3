/*
 * Slides confirmation pop-ups between an off-screen anchor and an on-screen anchor. Start parks
 * every pop-up, inactive, at the inactive anchor. ShowPopup activates one and eases it toward the
 * active anchor, and HidePopup deactivates it and eases it back. Each slide coroutine stops the
 * other when it starts. CurrentPopup and PreviousPopup record the last indices shown and hidden.
 */
using UnityEngine;
using System.Collections;

public class HUDPopUpHandler : MonoBehaviour
{
    /// <summary>
    /// Pop-up indices are cast to this enum, so AllUIPopups must follow its order.
    /// </summary>
    public enum UIPopups
    {
        ConfirmQuit,
        ConfirmRestart
    }

    public Transform PopUpInActivePosition;
    public Transform PopUpActivePosition;
    public string UIParentname;
    public GameObject[] AllUIPopups;

    private UIPopups CurrentPopup;
    private UIPopups PreviousPopup;

    public void HideAllPopups()
    {
        for (int i = 0; i < AllUIPopups.Length; i++)
        {
            if (AllUIPopups[i].activeSelf)
            {
                HidePopup(i);
            }
        }
    }
    public UIPopups GetCurrentPopup()
    {
        return CurrentPopup;
    }
    public UIPopups GetPreviousPopup()
    {
        return PreviousPopup;
    }

    void Start()
    {
        for (int i = 0; i < AllUIPopups.Length; i++)
        {
            AllUIPopups[i].SetActive(false);
            AllUIPopups[i].transform.position = PopUpInActivePosition.position;
        }
    }
    public void ShowPopup(int popupIndex)
    {
        AllUIPopups[popupIndex].SetActive(true);
        CurrentPopup = (UIPopups)popupIndex;
        StartCoroutine("ShowPopUpCoroutine", popupIndex);
    }
    public void HidePopup(int popupIndex)
    {
        AllUIPopups[popupIndex].SetActive(false);
        PreviousPopup = (UIPopups)popupIndex;
        StartCoroutine("HidePopUpCoroutine", popupIndex);
    }

    IEnumerator ShowPopUpCoroutine(int index)
    {
        StopCoroutine("HidePopUpCoroutine");
        while (true)
        {
            // Each frame covers 5 × deltaTime of the remaining distance, about 8% at 60 frames per
            // second, so the pop-up slows as it nears the anchor.
            AllUIPopups[index].transform.localPosition = Vector2.Lerp(AllUIPopups[index].transform.localPosition, PopUpActivePosition.localPosition, (5 * Time.deltaTime));

            yield return new WaitForEndOfFrame();
            // Arrival counts once x is at or left of the active anchor's x.
            if (AllUIPopups[index].transform.localPosition.x <= PopUpActivePosition.localPosition.x)
            {
                StopCoroutine("ShowPopUpCoroutine");
            }
        }
    }
    IEnumerator HidePopUpCoroutine(int index)
    {
        StopCoroutine("ShowPopUpCoroutine");
        while (true)
        {
            AllUIPopups[index].transform.localPosition = Vector2.Lerp(AllUIPopups[index].transform.localPosition, PopUpInActivePosition.localPosition, (5 * Time.deltaTime));

            yield return new WaitForFixedUpdate();

            // Hiding counts as done within 100 units of the inactive anchor's x, because the
            // easing only approaches the anchor and never quite reaches it.
            if (AllUIPopups[index].transform.localPosition.x >= (PopUpInActivePosition.localPosition.x - 100))
            {
                StopCoroutine("HidePopUpCoroutine");
                AllUIPopups[index].SetActive(false);
            }
        }
    }
}
