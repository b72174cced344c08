/*
 * Drives the world-map weather clock. Sixteen ticks make one full turn of the needle, and each
 * block of four ticks belongs to one of four weather slots. The layout comes either from a saved
 * string or from a per-stage preset, is drawn at once by UpdateClockInstantly, and is saved back
 * as text. ProgressClock advances the tick, and ShowAndUpdate then slides the clock in and
 * animates the needle; when a new quarter starts it plays a weather-change sequence and raises
 * WeatherChanged. Turn, fortress, battle, notification and end-screen events decide when the clock
 * slides in or out.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/ClockController")]
public class ClockController : MonoBehaviour
{
    public tk2dSprite weatherIcon;
    public tk2dSprite[] jewels;

    public Transform needleRoot;
    public Transform innerRoot;

    public static event System.Action<int> WeatherChanged;

    /// <summary>
    /// Four weather slots, where slot i covers ticks 4*i to 4*i+3; for example, ticks 8 to 11 use
    /// weathers[2].
    /// </summary>
    private ZenvonixConstants.WEATHER[] weathers;
    private const int timeCount = 16;
    private int currentTime;

    private float anglePerTime;

    private bool isAnimating;
    /// <summary>
    /// Whether the clock should come back after a notification closes. It is set by turn events and
    /// cleared by fortress, battle and end-screen events.
    /// </summary>
    private bool shouldShow;

    /// <summary>
    /// Cleared for good once victory or game over is shown, after which Show no longer tweens the
    /// clock in.
    /// </summary>
    private bool isNotOver = true;

    public ParticleSystem glow;
    public AnimationCurve needleCurve;
    public AnimationCurve innerCurve;
    public AnimationCurve iconCurve;
    public Shader iconShader;
    private int whitenessID;
    public AzureTweener tweener;

    /// <summary>
    /// Degrees of extra spin the inner ring and icon get during a weather change, scaled by
    /// innerCurve.
    /// </summary>
    public float rotateMul = 1800;

    public bool IsAnimating
    {
        get { return isAnimating; }
    }

    public int CurrentWeather
    {
        // Integer division maps the tick to its slot, e.g. tick 13 / 4 = 3.
        get { return (int)weathers[currentTime / 4]; }
    }

    void ThrowWeatherChangedEvent()
    {
        if (WeatherChanged != null)
            WeatherChanged (CurrentWeather);
    }

    void Awake()
    {
        // -22.5 degrees per tick times 16 ticks gives -360, one full turn per cycle.
        anglePerTime = -22.5f;
        weathers = new ZenvonixConstants.WEATHER[4];
        // Cached property id for the icon shader's whiteness value, which is driven during the
        // weather-change flash.
        whitenessID = Shader.PropertyToID ("_Whiteness");
    }

    // Use this for initialization
    void Start()
    {
        tweener.Reset ();

        // With no saved weather string, a new layout is rolled from the last stage's preset;
        // otherwise the saved tick and slots are restored.
        if (Data.LoadWeather () == string.Empty)
            LoadPreset (Data.GetLastStage ());
        else
            Load ();

        WorldController.Instance.TurnChanged += OnTurnChanged;
        WorldController.Instance.NotifShown += HandleNotifShown;
        WorldVictoryController.VictoryShown += HandleEndShown;
        WorldGameOverController.GameOverShown += HandleEndShown;
        WorldController.Instance.EnteringBattle += HandleEnteringBattle;
        WorldController.Instance.FortressChanged += HandleFortressChanged;
        WorldController.Instance.ShowIssued += HandleShowIssued;
    }

    void OnDestroy()
    {
        WorldController.Instance.TurnChanged -= OnTurnChanged;
        WorldController.Instance.NotifShown -= HandleNotifShown;
        WorldVictoryController.VictoryShown -= HandleEndShown;
        WorldGameOverController.GameOverShown -= HandleEndShown;
        WorldController.Instance.EnteringBattle -= HandleEnteringBattle;
        WorldController.Instance.FortressChanged -= HandleFortressChanged;
        WorldController.Instance.ShowIssued -= HandleShowIssued;
    }

    void HandleShowIssued (bool show)
    {
        if (show)
            Show ();
        else
            Hide ();
    }

    void HandleFortressChanged (Fortress fort)
    {
        // A null fortress brings the clock back without touching shouldShow. Selecting a fortress
        // hides the clock and keeps it hidden past notifications.
        if (fort == null)
            Show ();
        else
        {
            shouldShow = false;
            Hide ();
        }
    }

    void OnTurnChanged(bool isPlayerTurn)
    {
        if (isPlayerTurn)
        {
            shouldShow = true;
            Show ();
        }
        else
        {
            shouldShow = false;
            Hide ();
        }
    }

    void HandleNotifShown (bool shown)
    {
        // A notification hides the clock; when it closes, the clock returns only if shouldShow is
        // still set.
        if (shown)
            Hide ();
        else if (shouldShow)
            Show ();
    }

    void HandleEnteringBattle (bool enter)
    {
        if (enter)
        {
            shouldShow = false;
            Hide ();
        }
        else
            Show ();
    }

    public void HandleEndShown()
    {
        shouldShow = false;
        isNotOver = false;
        Hide ();
    }

    #region Showing

    void Show()
    {
        // After an end screen isNotOver is false, so the clock can no longer slide in, while Hide
        // still works.
        if(isNotOver)
            tweener.Tween ();
    }

    void Hide()
    {
        tweener.TweenBack ();
    }

    #endregion

    /// <summary>
    /// Returns the coroutine so a caller can yield on it. It tweens the clock in, waits for the
    /// tween to end, then runs the needle animation.
    /// </summary>
    public Coroutine ShowAndUpdate()
    {
        return StartCoroutine (StartShowAndUpdate ());
    }

    IEnumerator StartShowAndUpdate()
    {
        tweener.Tween ();

        while (tweener.IsTweening)
            yield return null;

        // If an animation is already running, UpdateClock returns null and this only waits one
        // frame.
        yield return UpdateClock ();
    }

    #region Save and Load
    
    public void Save()
    {
        // The format is the tick followed by the four weather values as integers, all separated by
        // '|', e.g. "6|1|0|1|0" for tick 6.
        string data = currentTime.ToString () + "|";
        data += (int)weathers [0] + "|";
        data += (int)weathers [1] + "|";
        data += (int)weathers [2] + "|";
        data += ((int)weathers [3]).ToString ();

        Data.SaveWeather (data, false);
    }

    public void Load()
    {
        string data = Data.LoadWeather ();

        // An empty string leaves the current tick and slots as they are and only redraws. A
        // malformed or short string makes int.Parse or the array index throw.
        if (data != string.Empty)
        {
            string[] split = data.Split (new char[]{ '|' });

            currentTime = int.Parse (split [0]);
            weathers[0] = (ZenvonixConstants.WEATHER)int.Parse (split [1]);
            weathers[1] = (ZenvonixConstants.WEATHER)int.Parse (split [2]);
            weathers[2] = (ZenvonixConstants.WEATHER)int.Parse (split [3]);
            weathers[3] = (ZenvonixConstants.WEATHER)int.Parse (split [4]);
        }

        UpdateClockInstantly ();
    }

    #endregion

    #region Update

    void UpdateClockInstantly()
    {
        // Needs at least four jewels. Each jewel's sprite name is built from its slot's weather
        // value.
        for (int i = 0; i < 4; i++)
        {
            jewels [i].SetSprite ("jewel_" + (int)weathers [i]);
        }

        weatherIcon.SetSprite ("weather_" + CurrentWeather);

        // Resetting before rotating makes the needle angle absolute, e.g. tick 6 gives -135
        // degrees.
        needleRoot.transform.localRotation = Quaternion.identity;
        needleRoot.transform.Rotate (0, 0, anglePerTime * currentTime);
    }

    Coroutine UpdateClock()
    {
        // Only one animation runs at a time; a call while animating returns null and starts
        // nothing.
        if (!isAnimating)
            return StartCoroutine (Animate ());
        else
            return null;
    }

    IEnumerator Animate()
    {
        isAnimating = true;

        // Animate assumes currentTime was already advanced by one, as ProgressClock does, and
        // sweeps the needle from the previous tick. Tick 0 wraps back to 15.
        int previousTime = currentTime - 1;

        if (previousTime < 0)
            previousTime = 15;

        float currentAngle = previousTime * anglePerTime;
        float targetAngle = currentTime * anglePerTime;

        // Tick 0 is drawn at -360 instead of 0, so the needle keeps moving the same way, from
        // -337.5 to -360, instead of sweeping back a whole turn.
        if (targetAngle == 0)
            targetAngle = -360;

        float t = 0;
        float duration = .3f;

        Transform needle = needleRoot.transform;
        AzureSoundManager2D.PlaySFX ("SFX_ClockNeedle");

        while (t < duration)
        {
            t += Time.deltaTime;

            if (t > duration)
                t = duration;

            float y = needleCurve.Evaluate (t / duration);
            float angle = currentAngle + (targetAngle - currentAngle) * y;

            // Rotation is rebuilt from identity each frame so the angle is set, not added; the
            // inner ring then copies the needle's rotation.
            needle.rotation = Quaternion.identity;
            needle.Rotate (0, 0, angle);

            innerRoot.rotation = needle.rotation;

            yield return null;
        }

        // A tick divisible by four starts a new weather slot, so only then does the weather-change
        // sequence play.
        if (currentTime % 4 == 0)
        {
            weatherIcon.GetComponent<Renderer> ().material.shader = iconShader;
            glow.gameObject.SetActive (true);
            AzureSoundManager2D.PlaySFX ("SFX_WeatherChange");
            glow.Play ();

            t = 0;
            duration = 1;

            Transform innerTransform = innerRoot.transform;
            Transform iconTransform = weatherIcon.transform;
            float currentRot = innerTransform.rotation.eulerAngles.z;

            // In the first phase, lasting one second, the ring and icon spin by innerCurve times
            // rotateMul while whiteness rises from 0 to 1 with progress.
            while (t < duration)
            {
                t += Time.deltaTime;

                if (t > duration)
                    t = duration;

                float progress = t / duration;
                float mul = innerCurve.Evaluate (progress) * rotateMul;

                innerTransform.rotation = Quaternion.identity;
                innerTransform.Rotate (0, 0, currentRot + mul);

                iconTransform.rotation = Quaternion.identity;
                iconTransform.Rotate (0, 0, mul);

                weatherIcon.GetComponent<Renderer> ().material.SetFloat (whitenessID, progress);

                yield return null;
            }

            // The icon sprite is swapped while the whiteness is at its peak.
            weatherIcon.SetSprite ("weather_" + CurrentWeather);

            weatherIcon.GetComponent<Renderer> ().material.shader = iconShader;

            // The second phase lasts 0.75 seconds with t counting down, so progress and whiteness
            // fall from 1 to 0. The spin offset is rotateMul plus the curve's value times twice
            // rotateMul.
            duration = duration * .75f;
            t = duration;

            float reverseRotate = rotateMul * 2;

            while (t > 0)
            {
                t -= Time.deltaTime;

                if (t < 0)
                    t = 0;

                float progress = t / duration;
                float mul = rotateMul + innerCurve.Evaluate (progress) * reverseRotate;

                innerTransform.rotation = Quaternion.identity;
                innerTransform.Rotate (0, 0, currentRot + mul);

                iconTransform.rotation = Quaternion.identity;
                iconTransform.Rotate (0, 0, mul);

                weatherIcon.GetComponent<Renderer> ().material.SetFloat (whitenessID, progress);

                yield return null;
            }

            glow.gameObject.SetActive (false);

            // Listeners hear of the new weather only after the whole sequence ends.
            ThrowWeatherChangedEvent ();
        }

        isAnimating = false;
    }

    #endregion

    #region Weather

    /// <summary>
    /// Stages missing from the switch leave the slots and the drawn clock unchanged, but
    /// WeatherChanged is still raised.
    /// </summary>
    public void LoadPreset(int stage)
    {
        switch (stage)
        {
            case 0:
            case 1:
            case 5:
                Init2Weathers (ZenvonixConstants.WEATHER.BLIZZARD, ZenvonixConstants.WEATHER.RAIN);
                break;

            case 2:
            case 3:
            case 6:
            case 7:
                Init3Weathers (ZenvonixConstants.WEATHER.RAIN, ZenvonixConstants.WEATHER.METEOR, ZenvonixConstants.WEATHER.BLIZZARD);
                break;

            case 4:
            case 8:
                Init4Weathers (ZenvonixConstants.WEATHER.RAIN, ZenvonixConstants.WEATHER.METEOR, ZenvonixConstants.WEATHER.BLIZZARD, ZenvonixConstants.WEATHER.MIST);
                break;

            case 9:
            case 10:
            case 11:
            case 12:
                Init3Weathers (ZenvonixConstants.WEATHER.BLIZZARD, ZenvonixConstants.WEATHER.METEOR, ZenvonixConstants.WEATHER.MIST);
                break;

            case 13:
                Init3Weathers (ZenvonixConstants.WEATHER.BLIZZARD, ZenvonixConstants.WEATHER.RAIN, ZenvonixConstants.WEATHER.MIST);
                break;
        }

        // Invoke by method name delays the event by 0.1 seconds; renaming ThrowWeatherChangedEvent
        // would break this without a compile error.
        Invoke ("ThrowWeatherChangedEvent", .1f);
    }

    /// <summary>
    /// Alternates two weathers across the four slots, with a coin flip choosing which comes first.
    /// For example, a true flip gives weather1, weather2, weather1, weather2.
    /// </summary>
    void Init2Weathers(ZenvonixConstants.WEATHER weather1, ZenvonixConstants.WEATHER weather2)
    {
        bool flip = AzureRNG.FlipCoin ();

        ZenvonixConstants.WEATHER first = flip ? weather1 : weather2;
        ZenvonixConstants.WEATHER second = flip ? weather2 : weather1;

        for (int i = 0; i < 4; i++)
        {
            weathers [i] = i % 2 == 0 ? first : second;
        }

        UpdateClockInstantly ();
    }

    void Init3Weathers(ZenvonixConstants.WEATHER weather1, ZenvonixConstants.WEATHER weather2, ZenvonixConstants.WEATHER weather3)
    {
        weathers [0] = weather1;
        weathers [1] = weather2;
        weathers [2] = weather3;

        // Each of the first three slots may be swapped with a randomly picked one of them,
        // reordering the three. Slot 3 then repeats slot 1, e.g. RAIN, METEOR, BLIZZARD, METEOR.
        for (int i = 0; i < 3; i++)
        {
            bool flip = AzureRNG.FlipCoin ();

            if (flip)
            {
                ZenvonixConstants.WEATHER saved = weathers [i];
                int pick = AzureRNG.PickRandomIndex (3);

                weathers [i] = weathers [pick];
                weathers [pick] = saved;
            }
        }

        weathers [3] = weathers [1];

        UpdateClockInstantly ();
    }

    void Init4Weathers(ZenvonixConstants.WEATHER weather1, ZenvonixConstants.WEATHER weather2, ZenvonixConstants.WEATHER weather3, ZenvonixConstants.WEATHER weather4)
    {
        weathers [0] = weather1;
        weathers [1] = weather2;
        weathers [2] = weather3;
        weathers [3] = weather4;

        // The same random swapping runs over all four slots, so the four given weathers stay on
        // the clock, only reordered.
        for (int i = 0; i < 4; i++)
        {
            bool flip = AzureRNG.FlipCoin ();

            if (flip)
            {
                ZenvonixConstants.WEATHER saved = weathers [i];
                int pick = AzureRNG.PickRandomIndex (4);

                weathers [i] = weathers [pick];
                weathers [pick] = saved;
            }
        }

        UpdateClockInstantly ();
    }
    #endregion

    public void ProgressClock()
    {
        // Wraps after 16 ticks, so tick 15 goes to 0. This must run before ShowAndUpdate for the
        // new tick to be the one animated.
        currentTime++;

        if (currentTime >= timeCount)
            currentTime = 0;
    }
}
