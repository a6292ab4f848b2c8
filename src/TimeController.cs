using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;
#if DOTWEEN46
using DG.Tweening.Core;
#elif DOTWEEN43
using DG.Tweening.Core;
#endif


using Colorful;
using TMPro;

public class TimeController : MonoBehaviour
{
    [SerializeField]
    private Sprite[] clockImages;
    [SerializeField]
    private Image clockImage;
    [SerializeField]
    private GameObject clockHandle;
    [SerializeField]
    private TextMeshProUGUI dayText;
    [SerializeField]
    private SpriteRenderer[] backgrounds;
    [SerializeField]
    private SpriteRenderer background;
    private ChestDrop chestDrop;

    private int currentDay = 1;
    private float currentTime = 0;
    private int oneDayInSecs;
    private int nightHour = 120;
    private int syncNightHour;

    private float seconds = 0;
    private bool nightTime = false;
    private FastVignette vignette;
    private Transform handleTrans;
    private Vector3 handleRotation;
    private Vector3 handleHour = new Vector3 (0, 0, 15);
    private float spawnFactor = 0;
    private Color darkgray = new Color(0.25f, 0.25f, 0.25f);
    private bool tutorial = false;
    private GameController gc;
    private EnemyController ec;
    private SoundController sound;
    private ScoreManager score;
    private GridController grid;
    private HudController hud;

    private float multiplayerFactor = 0.12f;

    void Start()
    {
        gc = GameController.instance;
        ec = gc.enemyController;
        sound = gc.sound;
        score = gc.score;
        grid = gc.grid;
        hud = gc.hud;

        dayText.text = gc.lang.Translate("Day") + " 1";
    }

    public void LoadTime(int currentDay, bool nightTime, Vector3 handleRotation, int syncNightHour)
    {
        SyncHourHandle(handleRotation);
        this.currentDay = currentDay;
        this.nightTime = nightTime;
        this.handleRotation = handleRotation;
        this.syncNightHour = syncNightHour;
    }

    public void Save()
    {
        ES2.Save(seconds, Definitions.kSavePath + "&tag=time_seconds");
        ES2.Save(currentDay, Definitions.kSavePath + "&tag=time_currentday");
        ES2.Save(nightHour, Definitions.kSavePath + "&tag=time_night");
    }

    public void Load()
    {
        if (ES2.Exists(Definitions.kSavePath + "&tag=time_seconds"))
        {
            seconds = ES2.Load<float>(Definitions.kSavePath + "&tag=time_seconds");
        }
        if (ES2.Exists(Definitions.kSavePath + "&tag=time_currentday"))
        {
            currentDay = ES2.Load<int>(Definitions.kSavePath + "&tag=time_currentday");
        }
        RandomDay();
        if (ES2.Exists(Definitions.kSavePath + "&tag=time_night"))
        {
            nightHour = ES2.Load<int>(Definitions.kSavePath + "&tag=time_night");
            // The face SyncNightHour gives that hour: 10 hours show clock 4, 16 hours clock 1.
            clockImage.sprite = clockImages[9 - nightHour / (2 * Definitions.kOneHourInSecs)];
        }

        dayText.text = GameController.instance.lang.Translate("Day") + " " + currentDay;

        Vector3 rotateToHour = handleTrans.rotation.eulerAngles;
        int hours = Mathf.FloorToInt(seconds / Definitions.kOneHourInSecs);
        handleTrans.DORotate(rotateToHour - handleHour * hours, 0.05f, RotateMode.Fast);

        if (seconds > nightHour)
        {
            nightTime = true;
            NightTime(true);
        }

    }

    void Awake()
    {
        vignette = Camera.main.GetComponent<FastVignette>();
        oneDayInSecs = Definitions.kOneHourInSecs * 24;
        handleTrans = clockHandle.transform;

        RandomDay();
        tutorial = PlayerPrefs.GetInt("tutorial", 1) == 1;
    }

    public void Reset()
    {
        currentDay = 1;
        nightTime = false;
        seconds = 0;
        currentTime = 0;
        dayText.text = GameController.instance.lang.Translate("Day") + " 1";

        handleTrans.rotation = Quaternion.Euler(Vector3.zero);
        RandomDay();
        NightTime(false);

        if (chestDrop != null)
        {
            chestDrop.Remove();
        }
    }

    void RandomDay()
    {
        syncNightHour = Random.Range(0, 5);
        SyncNightHour(syncNightHour);
        spawnFactor = currentDay * 0.005f;
    }

    public void SyncNightHour(int hr)
    {
        if (hr == 0)
        {
            nightHour = 12 * Definitions.kOneHourInSecs;
            clockImage.sprite = clockImages[3];
        }
        else if (hr == 1)
        {
            nightHour = 16 * Definitions.kOneHourInSecs;
            clockImage.sprite = clockImages[1];
        }
        else if (hr == 2)
        {
            nightHour = 14 * Definitions.kOneHourInSecs;
            clockImage.sprite = clockImages[2];
        }
        else if (hr == 3)
        {
            nightHour = 12 * Definitions.kOneHourInSecs;
            clockImage.sprite = clockImages[3];
        }
        else
        {
            nightHour = 10 * Definitions.kOneHourInSecs;
            clockImage.sprite = clockImages[4];
        }
    }

    void Update()
    {
   
        if (!gc.IsPlaying() || gc.player == null || (gc.multiplayer && !gc.player.isServer))
        {
            return;
        }

        currentTime += Time.deltaTime;

        if (currentTime > 1f)
        {
            seconds++;
            currentTime = 0;

            if (seconds % Definitions.kOneHourInSecs == 0)
            {
                MoveHourHandle();
                if (seconds >= nightHour && !nightTime)
                {
                    sound.PlaySfx(SFX.midnight);
                    if (!nightTime)
                    {
                        NightTime(true);

                        if (gc.multiplayer)
                        {
                            gc.player.CallCmdNightTime(true, currentDay);
                        }
                    }
                    nightTime = true;

                }
                if (seconds >= oneDayInSecs)
                {
                    seconds = 0;
                    nightTime = false;
                    currentDay++;
                    dayText.text = GameController.instance.lang.Translate("Day") + " " + currentDay;
                    //bonus
                    score.AddScore(500);

                    RandomDay();
                    NightTime(false);
                    if (gc.multiplayer)
                    {
                        gc.player.CallCmdNightTime(false, currentDay);
                    }
                    else
                    {
                        ChestDrop();
                    }

                }
            }

            if (tutorial)
            {
                Tutorial();
            }

            if (nightTime)
            {
                Spawning();
            }
            if (seconds % 30f == 0)
            {
                grid.GenerateResource();
            }
        }

    }

    void ChestDrop()
    {
        if (chestDrop == null && ((currentDay % 4) == 0)
                    && GameController.instance.ad.AdIsReady())
        {
            GameObject obj = FastPoolManager.GetPool(Definitions.kChestDrop).FastInstantiate(null);
            Vector3 pos = GameController.instance.player.myTransform.position;
            pos.x += Random.Range(-7, 8);
            pos.y = 10;
            chestDrop = obj.GetComponent<ChestDrop>();
            chestDrop.Init(pos);
        }
    }

    public void RemoveChest(GameObject obj)
    {
        if (chestDrop != null)
        {
            FastPoolManager.GetPool(Definitions.kChestDrop).FastDestroy(obj);
        }
        chestDrop = null;
    }

    void Tutorial()
    {
        if (seconds == 1 && PlayerPrefs.GetInt("tut1", 1) == 1)
        {
            PlayerPrefs.SetInt("tut1", 0);
            hud.ShowMessageBox(GameController.instance.lang.Translate("Your goal is to survive as many nights as you can."));
        }
        if (seconds == 4 && PlayerPrefs.GetInt("tut2", 1) == 1)
        {
            PlayerPrefs.SetInt("tut2", 0);
            hud.ShowMessageBox(GameController.instance.lang.Translate("Defend yourself by crafting and upgrading traps and weapons!"));
        }
        if (seconds == 8 && PlayerPrefs.GetInt("tut3", 1) == 1)
        {
            PlayerPrefs.SetInt("tut3", 0);
            hud.ShowMessageBox(GameController.instance.lang.Translate("To do that, you will need resources..  Walk next to a tree or rock to auto harvest."));
        }
        if (nightTime && PlayerPrefs.GetInt("tut4", 1) == 1)
        {
            PlayerPrefs.SetInt("tut4", 0);
            PlayerPrefs.SetInt("tutorial", 0);
            tutorial = false;
            hud.ShowMessageBox(GameController.instance.lang.Translate("Night time is dangerous.. Monsters will appear.DEFEND YOURSELF!"));
        }
    }


    public int Day
    {
        get
        {
            return currentDay;
        }
    }

    public int NightHour()
    {
        return syncNightHour;
    }

    void MoveHourHandle()
    {
        Vector3 curRotate = handleTrans.rotation.eulerAngles;
        handleRotation = curRotate - handleHour;
        handleTrans.DORotate(handleRotation, 0.25f);
        sound.PlaySfx(SFX.tick);
        if (gc.multiplayer)
        {
            if (gc.player.isServer)
            {
                gc.player.CallCmdHourHandle(handleRotation);
            }
        }
    }

    public void SyncHourHandle(Vector3 rotate)
    {
        handleTrans.DORotate(rotate, 0.25f);
        GameController.instance.sound.PlaySfx(SFX.tick);
    }

    public void SyncNightTime(bool night, int day)
    {
        if (gc.player.isServer)
            return;

        NightTime(night);
        if (!night)
        {
            dayText.text = GameController.instance.lang.Translate("Day") + " " + day;
            score.AddScore(500);
        }
    }

    void NightTime(bool night)
    {

        for (int i = 0; i < backgrounds.Length; i++)
        {
            if (night)
            {
                backgrounds[i].DOColor(darkgray, 0.5f);
            }
            else
            {
                backgrounds[i].DOColor(Color.white, 0.5f);
            }
        }
        if (night)
        {
            background.DOColor(darkgray, 0.5f);
        }
        else
        {
            background.DOColor(Color.white, 0.5f);
        }


        if (sound != null)
        {
            sound.NightTimeMusic(night);
        }
        vignette.Darkness = night ? 65 : 25;
    }


    void Spawning()
    {
        if (Random.value < 0.1f + spawnFactor + (gc.multiplayer ? multiplayerFactor : 0))
        {
            sound.PlaySfx(SFX.spawn);
            ec.Spawn(currentDay);
        }
    }
}
