/*
 * Drives the in-race overlay: update methods push distance, speed, score, high-speed time,
 * remaining time and remaining distance into labels, and each skips the write when the value
 * matches its cached last one. Input button callbacks forward presses and releases to the player
 * vehicle and swap arrow sprites through setButtonState. The first gas press dismisses the control
 * hints for the active scheme. Short-lived popups (near miss, busted car, coins, official car
 * warning, part found, mission complete) are created or shown, then faded and removed by
 * coroutines. start321 hides every control, counts down 3-2-1-GO and then resumes the game, while
 * destroyHUD halts every pending coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HUD : WindowGUI
{
    public Text distanceLbl;
    public Text speedLbl;
    public Text scoreLbl;
    public Text highSpeedValLbl;

    public Text[] baseLabels;

    public Text highSpeedLbl;
    public Text speedMesTypeLbl;
    public Text nearMissLblPrefab;
    /// <summary>
    /// Defaults to false, so a first setHiSpeedLabels(false) changes nothing and the background
    /// keeps its active state from the scene.
    /// </summary>
    bool lastHiSpeedVis;

    public Image sirenaComp;
    public RectTransform sirenaAnimComp;
    /// <summary>
    /// Holds at most one official-car warning; setOfficalCarArriving destroys any previous one
    /// before making a new one, and the hide coroutine clears it.
    /// </summary>
    Text officalCarLbl;

    public Text _321GOLbl;

    public Button pauseBtn;

    public Image[] pedalsTutorial;
    public Image[] arrowsTutorial;
    public Image[] pauseTutorial;

    public Image hiSpeedBgr;
    public Image[] statsBgr;

    public Image[] arrowsImg;
    public Sprite[] activeArrowImg;
    public Sprite[] defaultArrowImg;

    public Button[] arrows = new Button[2];
    public Button[] pedals = new Button[4];

    public Text partRewardLbl;
    public Text missionCompletedLbl;

    public Text ingameTimerLbl;

    public Slider timeTrialSlider;

    public RectTransform partFoundDummyPos;

    /// <summary>
    /// Each starts at -1 so the first update call differs from it and writes the label; after that
    /// each holds the last value shown.
    /// </summary>
    float lastDist = -1;
    float lastSpeed = -1;
    float lastScore = -1;
    float lastHiSpeed = -1;
    /// <summary>
    /// Last state per logical button (0 gas, 1 brake, 2 left, 3 right). The -1 start means the
    /// first setButtonState call for each button always sets its sprite.
    /// </summary>
    int[] buttonStates = {-1,-1,-1,-1};
    float lastRemaningTime = -1;
    float lastRemaningDist = -1;

    private void Start()
    {
        if (partRewardLbl)
        {
            hidePartFoundMsg();
        }
        if (missionCompletedLbl)
        {
            hideMissionCompletedLbl();
        }

        // Tilt control keeps only the pedals at indices 2 and 3 and hides the arrows and the touch
        // pedals 0 and 1; touch mode keeps the layout from the scene here.
        if (!User.Instance.isTouchControl())
        {
            for(int i=0; i<arrows.Length; i++)
            {
                arrows[i].gameObject.SetActive(false);
            }

            pedals[0].gameObject.SetActive(false);
            pedals[1].gameObject.SetActive(false);
            pedals[2].gameObject.SetActive(true);
            pedals[3].gameObject.SetActive(true);
        }

        // Invulnerable runs get the reduced free-ride stats layout from setFreeRideHUD.
        if(Gamelogic.GM().IsInvulnerable)
        {
            setFreeRideHUD();
        }

        int mode = User.Instance.getGameMode();
        // Time challenge shows the progress slider, turns the distance label green and moves the
        // part reward message to the dummy position. Every other mode hides the countdown timer
        // label.
        if(mode == (int)eGameModes.TimeChallenge)
        {
            distanceLbl.color = new Color(0.0f, 1.0f, 0.0f);
            timeTrialSlider.gameObject.SetActive(true);
            partRewardLbl.transform.localPosition = partFoundDummyPos.transform.localPosition;
        }
        else
        {
            ingameTimerLbl.gameObject.SetActive(false);
        }
    }

    public void updateDistance(float dist)
    {
        if (lastDist != dist)
        {
            // The integer division floors to a multiple of 50, e.g. 1234.7 becomes 1234, then 24,
            // then 1200.
            int iDist = ((int)dist / 50) * 50;
            lastDist = dist;
            distanceLbl.text = iDist + "";
        }
    }

    public void updateSpeed(float speed)
    {
        if (lastSpeed != speed)
        {
            lastSpeed = speed;
            // The speed is converted to the user's chosen unit and the unit suffix is refreshed
            // with it, but both happen only when the raw speed changes.
            speedLbl.text = Util.convertSpeed(speed, User.Instance.SpeedMeasurement) + "";
            speedMesTypeLbl.text = Util.measureTypeString(User.Instance.SpeedMeasurement);
        }
    }

    public void updateScore(int score)
    {
        if (lastScore != score)
        {
            lastScore = score;
            // Only values above 1000 use the compact format, so exactly 1000 still shows as plain
            // "1000".
            if(score > 1000)
            {
                scoreLbl.text = Util.scoreFormat1K(score);
            }
            else
            {
                scoreLbl.text = score + "";
            }
            
        }
    }

    public void updateHiSpeed(float hispeed)
    {
        if (lastHiSpeed != hispeed)
        {
            lastHiSpeed = hispeed;
            // Shown with one decimal and an "S" suffix, e.g. 4.26 gives "4.3S".
            highSpeedValLbl.text = (hispeed.ToString("0.0") + "S");
        }
    }

    public void setHiSpeedLabels(bool vis)
    {
        // The background is toggled only on a change of visibility, so calling this every frame
        // costs nothing.
        if(lastHiSpeedVis != vis) {
            hiSpeedBgr.transform.gameObject.SetActive(vis);
        }
        lastHiSpeedVis = vis;
    }

    public void setOfficalCarArriving(Vector3 worldPos, Color c)
    {
        // A second warning replaces the first instead of stacking another label.
        if(officalCarLbl != null)
        {
            Destroy(officalCarLbl.gameObject);
            officalCarLbl = null;
        }
        officalCarLbl = Instantiate(nearMissLblPrefab);
        officalCarLbl.transform.SetParent(this.transform, false);
        officalCarLbl.transform.localPosition = new Vector3(0, 0, 0);
        officalCarLbl.canvasRenderer.SetColor(c);

        RectTransform rectTransform = officalCarLbl.GetComponent<RectTransform>();
        // Viewport coordinates run from 0 to 1 across the camera view. Setting both anchors to
        // that point pins the label to the same fraction of its parent rect, e.g. (0.5, 0.5) puts
        // it at the centre.
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPos);
        rectTransform.anchorMin = viewportPoint;
        rectTransform.anchorMax = viewportPoint;

        // The siren animation is parented to the label, so destroying the label also removes the
        // clone.
        RectTransform sirenaClone = Instantiate(sirenaAnimComp);
        sirenaClone.transform.SetParent(officalCarLbl.transform, false);
        
        officalCarLbl.text = string.Empty;

        sirenaComp.gameObject.SetActive(true);
        // The siren alpha snaps back to full at once (zero duration), because the hide coroutine
        // leaves it faded to 0.
        sirenaComp.CrossFadeAlpha(1.0f, 0.0f, false);
    }

    public void HideOfficalCarUI()
    {
        StartCoroutine(hideOfficalCarArriving());
    }

    IEnumerator hideOfficalCarArriving()
    {
        if (sirenaComp != null) sirenaComp.CrossFadeAlpha(0.0f, 0.5f, false);
        if (officalCarLbl != null) officalCarLbl.CrossFadeAlpha(0.0f, 0.5f, false);

        // The wait outlasts the 0.5 s fades, so the objects are deactivated or destroyed only once
        // they are invisible.
        yield return new WaitForSeconds(1.0f);

        sirenaComp.gameObject.SetActive(false);
        if (officalCarLbl != null) Destroy(officalCarLbl.gameObject);
        officalCarLbl = null;
        // The game logic is told last, after the warning UI is gone.
        Gamelogic.GM().unParentOfficialCarWarning();
    }

    /// <summary>
    /// Sets the busted car value.
    /// </summary>
    /// <param name="worldPos">World position.</param>
    /// <param name="val">Value.</param>
    /// <param name="c">Color.</param>
    public void setBustedCarVal(Vector3 worldPos, int val, Color c)
    {
        StartCoroutine(hideBustedCarVal(worldPos, val, c));
    }

    /// <summary>
    /// Each call makes its own "+val" label at the car's screen point. The label stays fully
    /// visible for 0.5 s, fades for 0.5 s and is then destroyed, so several can be on screen at
    /// once.
    /// </summary>
    IEnumerator hideBustedCarVal(Vector3 worldPos, int val, Color c)
    {
        Text nearMissLbl = Instantiate(nearMissLblPrefab);
        nearMissLbl.transform.SetParent(this.transform, false);
        nearMissLbl.transform.localPosition = new Vector3(0, 0, 0);

        RectTransform rectTransform = nearMissLbl.GetComponent<RectTransform>();
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPos);
        rectTransform.anchorMin = viewportPoint;
        rectTransform.anchorMax = viewportPoint;

        nearMissLbl.text = "+" + val;

        yield return new WaitForSeconds(0.5f);
        nearMissLbl.CrossFadeAlpha(0.0f, 0.5f, false);
        yield return new WaitForSeconds(0.5f);
        Destroy(nearMissLbl.gameObject);
    }

    public void setNearMiss(Vector3 worldPos, int val)
    {
        StartCoroutine(hideNearMiss(worldPos, val));    
    }

    public void setFreeRideHUD()
    {
        // The score label's world y is read before the backgrounds change, so that the remaining
        // panel can take its height.
        float posY = scoreLbl.transform.position.y;

        //Hiding score background
        statsBgr[0].transform.gameObject.SetActive(false);
        statsBgr[1].transform.gameObject.SetActive(false);
        // Only y changes: the third stats panel moves up to where the score row was, and its x and
        // z stay as they were.
        statsBgr[2].transform.position = new Vector3(statsBgr[2].transform.position.x, posY, statsBgr[2].transform.position.z);
    }

    public void onPause()
    {
        // Pausing is ignored outside active play, so no pause menu opens during the countdown or
        // menus.
        if (!Gamelogic.GM().isIngame())
        {
            return;
        }
        Gamelogic.GM().pause();
        GUI2D.Instance.CreatePauseMenu();
    }

    //Buttons

    /// <summary>
    /// Raises the left pressed event.
    /// </summary>
    public void onLeftPressed()
    {
        Gamelogic.getPlayerVehicle().buttonPressed(eInputs.TurnLeft);

        // Left and right map to both the same state slot and the same image slot (2 and 3), unlike
        // the pedals, whose image slot depends on the control scheme.
        setButtonState(2, 1, 2);
    }

    /// <summary>
    /// Raises the left released event.
    /// </summary>
    public void onLeftReleased()
    {
        Gamelogic.getPlayerVehicle().buttonReleased(eInputs.TurnLeft);

        setButtonState(2, 0, 2, false);
    }

    /// <summary>
    /// Raises the right pressed event.
    /// </summary>
    public void onRightPressed()
    {
        Gamelogic.getPlayerVehicle().buttonPressed(eInputs.TurnRight);

        setButtonState(3, 1, 3);
    }

    /// <summary>
    /// Raises the right released event.
    /// </summary>
    public void onRightReleased()
    {
        Gamelogic.getPlayerVehicle().buttonReleased(eInputs.TurnRight);

        setButtonState(3, 0, 3, false);
    }

    /// <summary>
    /// Raises the gas pressed event.
    /// </summary>
    public void onGasPressed()
    {
        Gamelogic.getPlayerVehicle().buttonPressed(eInputs.Accelerate);

        // Tilt mode draws the pedal sprites at image slots 4 and 5, touch mode at 0 and 1.
        // Pressing gas also completes the hint tutorial for the scheme in use.
        if (!User.Instance.isTouchControl())
        {
            completeControlTutorial(Constants.eTutorial.Hud_Tilt);
            setButtonState(0, 1, 4);
        }
        else
        {
            completeControlTutorial(Constants.eTutorial.Hud_Touch);
            setButtonState(0, 1, 0);
        }

    }

    /// <summary>
    /// Writes the sprite only when the stored state changes, so repeated press events do no work.
    /// The sprite is chosen by the logical index idx but placed on arrowsImg[imgIdx]. isActive
    /// picks the active or the default sprite for that button.
    /// </summary>
    void setButtonState(int idx, int state, int imgIdx, bool isActive = true)
    {
        if (buttonStates[idx] != state)
        {
            buttonStates[idx] = state;
            arrowsImg[imgIdx].sprite = isActive ? activeArrowImg[idx] : defaultArrowImg[idx];
        }
    }

    /// <summary>
    /// Raises the gas released event.
    /// </summary>
    public void onGasReleased()
    {
        Gamelogic.getPlayerVehicle().buttonReleased(eInputs.Accelerate);

        if (!User.Instance.isTouchControl())
        {
            setButtonState(0, 0, 4, false);
        }
        else
        {
            setButtonState(0, 0, 0, false);
        }
    }

    /// <summary>
    /// Raises the brake pressed event.
    /// </summary>
    public void onBrakePressed()
    {
        Gamelogic.getPlayerVehicle().buttonPressed(eInputs.Brake);

        if (!User.Instance.isTouchControl())
        {
            setButtonState(1, 1, 5);
        }
        else
        {
            setButtonState(1, 1, 1);
        }
    }

    /// <summary>
    /// Raises the brake released event.
    /// </summary>
    public void onBrakeReleased()
    {
        Gamelogic.getPlayerVehicle().buttonReleased(eInputs.Brake);

        if (!User.Instance.isTouchControl())
        {
            setButtonState(1, 0, 5, false);
        }
        else
        {
            setButtonState(1, 0, 1, false);
        }
    }

    public void setPartFound(string reward)
    {
        // Shown for 3 seconds by showPartFoundMsg. A second call while it is visible starts
        // another timer, and the first timer to finish hides it.
        partRewardLbl.text = "PART FOUND: " + reward;
        partRewardLbl.transform.gameObject.SetActive(true);
        StartCoroutine(showPartFoundMsg());
    }

    public void destroyHUD()
    {
        // Stops every pending fade, hide, destroy and countdown step on this HUD, including the
        // onResume call at the end of the countdown.
        StopAllCoroutines();
    }

    IEnumerator showPartFoundMsg()
    {
        yield return new WaitForSeconds(3.0f);
        hidePartFoundMsg();
    }

    public void hidePartFoundMsg()
    {
        partRewardLbl.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same lifecycle as the busted-car label: 0.5 s visible, 0.5 s fade, then destroyed.
    /// </summary>
    IEnumerator hideNearMiss(Vector3 worldPos, int val)
    {
        Text nearMissLbl = Instantiate(nearMissLblPrefab);
        nearMissLbl.transform.SetParent(this.transform, false);
        nearMissLbl.transform.localPosition = new Vector3(0, 0, 0);

        RectTransform rectTransform = nearMissLbl.GetComponent<RectTransform>();
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPos);
        rectTransform.anchorMin = viewportPoint;
        rectTransform.anchorMax = viewportPoint;

        nearMissLbl.text = "+" + val;

        yield return new WaitForSeconds(0.5f);
        nearMissLbl.CrossFadeAlpha(0.0f, 0.5f, false);
        yield return new WaitForSeconds(0.5f);
        Destroy(nearMissLbl.gameObject);
    }

    public void showMissionComplete(int slot)
    {
        // Ignored while a completion message is already showing, so overlapping completions don't
        // stack timers.
        if(missionCompletedLbl.transform.gameObject.activeSelf)
        {
            return;
        }
        StartCoroutine(showMissionCompletedLbl(slot));
    }

    IEnumerator showMissionCompletedLbl(int slot)
    {
        Color c = new Color(1.0f, 1.0f, 1.0f);
        // Slots 0 to 2 each get their own tint, and any other slot keeps white.
        switch (slot)
        {
            case 0: c = new Color(1.0f, 0.3647f, 0.2666f); break;
            case 1: c = new Color(0.3647f, 1.0f, 0.2666f); break;
            case 2: c = new Color(0.2666f, 0.4627f, 1.0f); break;
        }

        missionCompletedLbl.transform.gameObject.SetActive(true);
        // Alpha is set to 0 before the 0.5 s fade-in so the label rises from invisible. The full
        // cycle is about 4 s: 3.5 s in and holding, then 0.5 s fading out before the hide.
        missionCompletedLbl.canvasRenderer.SetAlpha(0.0f);
        missionCompletedLbl.canvasRenderer.SetColor(c);

        missionCompletedLbl.CrossFadeAlpha(1.0f, 0.5f, false);

        yield return new WaitForSeconds(3.5f);
        missionCompletedLbl.CrossFadeAlpha(0.0f, 0.5f, false);
        yield return new WaitForSeconds(0.5f);
        hideMissionCompletedLbl();
    }

    public void hideMissionCompletedLbl()
    {
        missionCompletedLbl.transform.gameObject.SetActive(false);
    }

    public void start321()
    {
        StartCoroutine(_start321GO());
    }

    /// <summary>
    /// Every arrow and pedal is hidden for the countdown and nothing here shows them again;
    /// setControlEnabled restores the layout for the current scheme.
    /// </summary>
    IEnumerator _start321GO()
    {
        //disable input
        for(int i=0; i<arrows.Length; i++)
        {
            arrows[i].gameObject.SetActive(false);
        }

        pedals[0].gameObject.SetActive(false);
        pedals[1].gameObject.SetActive(false);
        pedals[2].gameObject.SetActive(false);
        pedals[3].gameObject.SetActive(false);

        _321GOLbl.transform.gameObject.SetActive(true);

        _321GOLbl.text = "3";
        GUI2D.playTapSound();
        yield return new WaitForSeconds(1.0f);
        _321GOLbl.text = "2";
        GUI2D.playTapSound();
        yield return new WaitForSeconds(1.0f);
        _321GOLbl.text = "1";
        GUI2D.playTapSound();
        yield return new WaitForSeconds(1.0f);
        _321GOLbl.text = "GO";
        GUI2D.playTapSound();
        yield return new WaitForSeconds(0.4f);
        _321GOLbl.transform.gameObject.SetActive(false);

        // The game resumes only after "GO" has been shown for 0.4 s and the label is hidden.
        Gamelogic.GM().onResume();
    }

    /// <summary>
    /// Tilt shows only pedals 2 and 3. Touch shows the arrows and pedals 0 and 1 and hides pedals 2
    /// and 3.
    /// </summary>
    public void setControlEnabled()
    {
        if (!User.Instance.isTouchControl())
        {
            for (int i = 0; i < arrows.Length; i++)
            {
                arrows[i].gameObject.SetActive(false);
            }

            pedals[0].gameObject.SetActive(false);
            pedals[1].gameObject.SetActive(false);
            pedals[2].gameObject.SetActive(true);
            pedals[3].gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < arrows.Length; i++)
            {
                arrows[i].gameObject.SetActive(true);
            }

            pedals[0].gameObject.SetActive(true);
            pedals[1].gameObject.SetActive(true);
            pedals[2].gameObject.SetActive(false);
            pedals[3].gameObject.SetActive(false);
        }
    }

    //Control tutorial
    public void showControlsTutorial()
    {
        // Hint indices match completeControlTutorial: touch uses pedals 0 and 1, both arrows and
        // the pause hint, while tilt uses pedals 2 and 3 and the pause hint. A completed tutorial
        // shows nothing.
        if (User.Instance.isTouchControl())
        {
            if(User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Touch))
            {
                return;
            }

            pedalsTutorial[0].transform.gameObject.SetActive(true);
            pedalsTutorial[1].transform.gameObject.SetActive(true);
            arrowsTutorial[0].transform.gameObject.SetActive(true);
            arrowsTutorial[1].transform.gameObject.SetActive(true);
            pauseTutorial[0].transform.gameObject.SetActive(true);
        }
        else
        {
            if(User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Tilt))
            {
                return;
            }

            pedalsTutorial[2].transform.gameObject.SetActive(true);
            pedalsTutorial[3].transform.gameObject.SetActive(true);
            pauseTutorial[0].transform.gameObject.SetActive(true);
        }
    }

    public void completeControlTutorial(Constants.eTutorial t)
    {
        switch(t)
        {
            case Constants.eTutorial.Hud_Tilt:
                // The completed check keeps later gas presses from hiding objects again or saving
                // once more.
                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Tilt))
                {
                    pedalsTutorial[2].transform.gameObject.SetActive(false);
                    pedalsTutorial[3].transform.gameObject.SetActive(false);
                    pauseTutorial[0].transform.gameObject.SetActive(false);

                    // Data is saved only when completeTutorial reports true.
                    if(User.Instance.completeTutorial(Constants.eTutorial.Hud_Tilt))
                    {
                        User.Instance.saveData();
                    }
                }
                break;

            case Constants.eTutorial.Hud_Touch:
                if (!User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Touch))
                {
                    pedalsTutorial[0].transform.gameObject.SetActive(false);
                    pedalsTutorial[1].transform.gameObject.SetActive(false);
                    arrowsTutorial[0].transform.gameObject.SetActive(false);
                    arrowsTutorial[1].transform.gameObject.SetActive(false);
                    pauseTutorial[0].transform.gameObject.SetActive(false);

                    if (User.Instance.completeTutorial(Constants.eTutorial.Hud_Touch))
                    {
                        User.Instance.saveData();
                    }
                }
                break;
        }
    }

    public void setRemainingTime(float t)
    {
        if(lastRemaningTime != t)
        {
            lastRemaningTime = t;
            ingameTimerLbl.text = t.ToString("0.0");
            // Red below 10 s, amber from 10 up to 20 s. At 20 s or more the color is not set here.
            if(t < 10.0f)
            {
                ingameTimerLbl.color = new Color(1.0f, 0.0f, 0.0f);
            }
            else if(t < 20.0f)
            {
                ingameTimerLbl.color = new Color(1.0f, 0.85f, 0.0f);
            }
        }
    }

    public void setRemainingDistance(float d, bool underCritical)
    {
        if(lastRemaningDist != d)
        {
            // Rounds to the nearest metre, e.g. 12.6 shows "13". The rounded value is what gets
            // cached.
            int dist = (int)Mathf.Round(d);
            lastRemaningDist = dist;
            distanceLbl.text = dist + "";
            if (underCritical)
            {
                // Once turned amber, the label isn't switched back by this method.
                distanceLbl.color = new Color(1.0f, 0.85f, 0.0f);
            }
        }
    }

    public void updateTimeTrialProgress(float val)
    {
        // The Slider clamps the value to its own min and max range.
        timeTrialSlider.value = val;
    }


    /// <summary>
    /// One coin label is reused: made on the first call, moved to each new world point, and cleared
    /// by _destroyCollectedCoins.
    /// </summary>
    Text coinLbl;
    public void updateCollectedCoins(Vector3 worldPos, int coin)
    {
        if (coinLbl == null)
        {
            coinLbl = Instantiate(nearMissLblPrefab);
            coinLbl.transform.SetParent(this.transform, false);
            coinLbl.transform.localPosition = new Vector3(0, 0, 0);
            coinLbl.color = new Color(1.0f, 1.0f, 1.0f);
        }
        RectTransform rectTransform = coinLbl.GetComponent<RectTransform>();
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPos);
        rectTransform.anchorMin = viewportPoint;
        rectTransform.anchorMax = viewportPoint;
        // The count is wrapped in rich-text color tags, opened by the first color code and closed
        // by "</color>", with a trailing suffix after the tag.
        coinLbl.text = Constants.COLORCODES[0] + coin +"</color>o";
    }

    public void destroyCollectedCoins()
    {
        StartCoroutine(_destroyCollectedCoins());
    }

    IEnumerator _destroyCollectedCoins()
    {
        if (coinLbl != null)
        {
            coinLbl.CrossFadeAlpha(0.0f, 0.5f, false);
        }
        yield return new WaitForSeconds(0.5f);
        // Checked again after the wait, since the label may already be gone by then.
        if (coinLbl != null)
        {
            Destroy(coinLbl.gameObject);
            coinLbl = null;
        }
    }
}
