/*
 * Drives the level HUD by scrubbing Animator clips by hand. Start freezes the animator at the
 * beginning of UI_Start, and each Update sets the clip time from elapsed progress. executionType
 * picks the mode: 1 plays the intro, 2 the win screen and 3 the lose screen. Update turns the
 * component off when the intro ends or reset is set. Finish fills the crown and gem indicators and
 * chooses win or lose, and SetLevelInfo fills the name and author texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Hellmade.Sound;

public class UIController : MonoBehaviour
{
    public bool reset = false;

    public byte gemsMax;
    public byte crownMax;

    public byte gems;
    public byte crowns;
    public float percentage;

    [Space]
    public Text finalPercentage;
    public Text maxGems;
    public Text gemsAmount;

    public Text levelName;
    public Text levelAuthor;

    public Slider finalProgress;

    public GameObject[] crownIndicators;
    public GameObject[] crown1;
    public GameObject[] crown2;
    public GameObject crown3;
    public GameObject gemsIndicators;

    [Space]
    public Animator anim;

    private byte executionType = 0;

    private float progress;

    private AnimationCurve asd;

    private void Start()
    {
        // Speed 0 stops the animator from advancing on its own, so only the Play calls in Update
        // move it.
        anim.speed = 0f;
        anim.Play("UI_Start", 0, 0);
    }

    private void Update()
    {
        if(reset)
        {
            progress = 0f;
            reset = false;
            enabled = false;
            return;
        }

        progress += Time.deltaTime;

        if(executionType == 1)
        {
            // progress * 4 reaches normalized time 1 at 0.25 s, when the component disables
            // itself.
            anim.Play("UI_Start", 0, progress * 4);
            if(progress > 0.25f) enabled = false;
        }
        else if (executionType == 2)
        {
            // With t = 1 this is 2.25, so end is 2.5 s: the percentage count, which runs from 1 s
            // to 2.25 s, has finished, plus a quarter second.
            float end = Mathf.Lerp(1f, 2.25f, 1);
            end += 0.25f;

            float per = Mathf.Clamp(progress / 2, 0f, 0.375f);

            float pause = 1f;

            float correction = 0.5f;

            if(crownMax == 0 && gemsMax == 0)
            {
                pause = 0f;
                correction = 2.5f;
            }

            if(progress > end + pause)
            {
                // The clip holds at 0.375 at most until end + pause, which is 3.5 s normally, then
                // continues to 1 by 5 s. The first value, (3.5 − 3.5 + 0.5) / 2 = 0.25, is clamped
                // up to 0.375. With no crowns or gems, it jumps to 0.75 right after 2.5 s.
                per = Mathf.Clamp((progress - (end + 1) + correction) / 2, 0.375f, 1);
            }

            anim.Play("UI_Win", 0, per);

            finalPercentage.text = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress) * 100f, 0f, 100f).ToString("0") + "%";
            finalProgress.value = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress), 0f, 1f);

            // Gems count up during the second after end, capped at the gems collected. With
            // gemsMax 10 and 4 gems, the count reads 3 at end + 0.3 and stays at 4 from end + 0.4.
            gemsAmount.text = Mathf.Clamp((Mathf.InverseLerp(end, end + 1, progress) * gemsMax), 0, gems).ToString("0");
        }
        else if (executionType == 3)
        {
            // For a lose at 40%, end is 1.5 + 0.25 = 1.75 s, so the gems start counting once the
            // bar has stopped.
            float end = Mathf.Lerp(1f, 2.25f, percentage / 100);
            end += 0.25f;

            float per = Mathf.Clamp(progress / 2, 0f, 1f);

            anim.Play("UI_Lose", 0, per);

            // Both the text and the bar stop at the reached percentage.
            finalPercentage.text = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress) * 100f, 0f, percentage).ToString("0") + "%";
            finalProgress.value = Mathf.Clamp(Mathf.InverseLerp(1f, 2.25f, progress), 0f, percentage / 100);

            gemsAmount.text = Mathf.Clamp((Mathf.InverseLerp(end, end + 1, progress) * gemsMax), 0, gems).ToString("0");
        }
    }

    public void StartPlay(bool restart = false)
    {
        if (restart)
        {

            // A restart only rewinds the intro clip. The mode and the enabled state stay as they
            // were.
            anim.Play("UI_Start", 0, 0);
            return;
        }


        executionType = 1;
        progress = 0;
        enabled = true;
    }

    public void Finish(byte ucrowns, byte ugems, float percent = 100f)
    {
        crowns = ucrowns;
        gems = ugems;

        maxGems.text = gemsMax.ToString();
        // Only one crown group shows, matching crownMax 1 to 3. Any other value shows none.
        crownIndicators[0].SetActive(crownMax == 1);
        crownIndicators[1].SetActive(crownMax == 2);
        crownIndicators[2].SetActive(crownMax == 3);

        gemsIndicators.SetActive(gemsMax > 0);

        percentage = percent;

        for (int i = 0; i < crown1.Length; i++)
        {
            crown1[i].SetActive(crowns >= 1);
        }
        for (int i = 0; i < crown2.Length; i++)
        {
            crown2[i].SetActive(crowns >= 2);
        }
        
        // Only exactly 100 counts as a win, so 99.9 shows the lose screen.
        executionType = (byte)(percent == 100f ? 2 : 3);
        
        crown3.SetActive(crowns >= 3);

        progress = 0f;
        enabled = true;
    }

    public void SetLevelInfo(string name, string author)
    {
        if(name != "null")
        {
            levelName.text = name;
        }

        if(levelAuthor != null && author != null)
        {
            levelAuthor.text = author;
        }
    }
}
