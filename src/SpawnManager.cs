/*
 * Runs a level: picks a LevelInfo, fills the pool with its enemies, spawns the hero and then
 * releases enemies wave by wave. The LevelInfo comes from a numbered file in campaign, from a
 * random level file for each survival map, or from level999.json while the IntroStart preference
 * is 0. A checkpoint starts a wave through StartSpawnEmemy, and SpawnEnemy shows the banners and
 * starts one SpawnPartEnemy coroutine per enemy type. Each SpawnWave event decrements countEnemy,
 * and SpawnWave uses that count with currentWave and isFirstPart to send a wave's second part, the
 * next wave, a new survival map or the win sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using extension;
using dorteDex;

public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Element 0 sets the camera bounds when the hero spawns; ReStartMap reopens every checkpoint.
    /// </summary>
    public Checkpoint[] checkpoints;
    private Checkpoint currentCheckpoint;
    public int currentWave { get; set; }
    /// <summary>
    /// Prefabs whose instances were spawned, so CleanMap can recycle them; ReStartMap creates the
    /// list, so it must run before any spawn.
    /// </summary>
    private List<GameObject> listEnemy;
    public GameObject modeCampaign;
    public GameObject modeServival;
    public PlayerControl playerControl { get; set; }
    /// <summary>
    /// Enemies spawned in the current wave or part and not yet counted off through SpawnWave; a
    /// boss counts from the start of its warning.
    /// </summary>
    public int countEnemy { get; set; }

    private LevelInfo levelSelected;
    /// <summary>
    /// Part-one count for each enemy type of a split wave, in the order of the turn's listEnemy;
    /// part two spawns the rest of each type.
    /// </summary>
    private List<int> listCountTypeEnemy = new List<int>();

    public GameObject intro;

    public string password;

    public HeroType typePlayer;

    /// <summary>
    /// Survival map number, raised by each LoadDataMapServival call; it picks the difficulty tier
    /// and is what the survival banner shows.
    /// </summary>
    public int currentMapServival;
    private int randomMapSurvival;
    /// <summary>
    /// Number of the previous survival level file; it starts at 0, outside every tier's range, so
    /// the first pick never rerolls.
    /// </summary>
    private int randomOldMap;

    /// <summary>
    /// Set per survival tier; the drop ratios below are percentages rolled in ThrowCoinInMap.
    /// </summary>
    public int ratioDamageSurvival;
    private int ratioDropGold;
    private int ratioDropItemDamage;
    private int ratioDropItemShield;
    private int ratioFropItemHealing;

    public HeroType heroType { get; set; }

    /// <summary>
    /// Limits the survival opening banner to once after a restart; CleanMap and ReStartMap clear
    /// it.
    /// </summary>
    private bool isStartWave;

    /// <summary>
    /// True when the next SpawnEnemy call begins a wave or spawns an unsplit one; false while the
    /// first part of a split wave is out and its second part is still due.
    /// </summary>
    private bool isFirstPart;
    private bool isSpawningEnemy;
    private bool isShowFull;

    public struct RandCoinEnemy
    {
        public int index;
        public int value;
        public bool isDrop;
    }

    public void LoadDataMap()
    {
        // Campaign level files are numbered stage * 10 + level + 1, so stage 2, level 3 loads
        // level24.json.
        Utils.LoadGameDataResource<LevelInfo>("level" + (MapControl.Ins.stage * 10 + (MapControl.Ins.level + 1)) + ".json", ref levelSelected, password);
    }
    #region Monobehavior
    private void Awake()
    {
        // Each SpawnWave event counts one enemy off the current wave.
        EventDispatcher.Instance.RegisterListener(EventID.SpawnWave, (sender) =>
        {
          SpawnWave();
        });

        
    }
    void Start()
    {

        
        // A zero IntroStart means the intro has not been finished: campaign mode is forced and
        // level999.json plays, and the end of that level sets the flag instead of showing a win.
        if (PlayerPrefs.GetInt("IntroStart", 0) != 0)
        {
            intro.SetActive(false);

            if (MapControl.Ins.modeGame == ModeGame.Campaign)
            {
                modeCampaign.SetActive(true);
                modeServival.SetActive(false);

                LoadDataMap();
                SpawnEnemyInLoading();
            }
            else if (MapControl.Ins.modeGame == ModeGame.Servival)
            {
               
                modeCampaign.SetActive(false);
                modeServival.SetActive(true);

                LoadDataMapServival();
                SpawnEnemyInLoading();

                // The background scrollers stay paused until the first survival banner has shown.
                for (int i = 0; i < GameManager.Ins.uiGamePlay.repeatBG.Length; i++)
                {
                    GameManager.Ins.uiGamePlay.repeatBG[i].Pause();

                }
            }

            if (MapControl.Ins == null)
			{
                ReStartMap(typePlayer);
            }
			else
			{
                ReStartMap(MapControl.Ins.heroType);
            }

           
        }
        else
        {
            MapControl.Ins.modeGame = ModeGame.Campaign;

            intro.SetActive(true);

            modeCampaign.SetActive(true);
            modeServival.SetActive(false);

            Utils.LoadGameDataResource<LevelInfo>("level999.json", ref levelSelected, password);
            SpawnEnemyInLoading();

            if (MapControl.Ins == null)
            {
                ReStartMap(typePlayer);
            }
            else
            {
                ReStartMap(MapControl.Ins.heroType);
            }

        }
    }
    #endregion

    /// <summary>
    /// Load MapSurvival
    /// </summary>


    private void LoadDataMapServival()
    {
        // The first call gives map 1. Tiers cover maps 1 to 5, 6 to 10, 11 to 20 and 21 onward,
        // each with its own drop ratios and range of level files.
        currentMapServival++;

        if(currentMapServival >= 1 && currentMapServival <= 5)
        {
            ratioDamageSurvival = 0;
            ratioDropGold = 55;
            ratioDropItemDamage = 5;
            ratioDropItemShield = 3;
            ratioFropItemHealing = 5;

            // Integer Random.Range excludes its maximum, so this tier picks level1 to level10; the
            // later tiers pick 21 to 35, 40 to 55 and 65 to 80.
            randomMapSurvival = UnityEngine.Random.Range(1, 11);
            // Rerolls until the pick differs from the previous map, so no level file repeats back
            // to back.
            while (randomMapSurvival == randomOldMap)
            {
                randomMapSurvival = UnityEngine.Random.Range(1, 11);
            }
            randomOldMap = randomMapSurvival;
            
        }
        else if(currentMapServival >= 6 && currentMapServival <= 10)
        {
            ratioDamageSurvival = 5;
            ratioDropGold = 30;
            ratioDropItemDamage = 8;
            ratioDropItemShield = 3;
            ratioFropItemHealing = 15;

            randomMapSurvival = UnityEngine.Random.Range(21, 36);
            while (randomMapSurvival == randomOldMap)
            {
                randomMapSurvival = UnityEngine.Random.Range(21, 36);
            }
            randomOldMap = randomMapSurvival;
        }
        else if (currentMapServival >= 11 && currentMapServival <= 20)
        {
            ratioDamageSurvival = 10;
            ratioDropGold = 25;
            ratioDropItemDamage = 10;
            ratioDropItemShield = 6;
            ratioFropItemHealing = 20;

            randomMapSurvival = UnityEngine.Random.Range(40, 56);
            while (randomMapSurvival == randomOldMap)
            {
                randomMapSurvival = UnityEngine.Random.Range(40, 56);
            }
            randomOldMap = randomMapSurvival;
        }
        else
        {
            ratioDamageSurvival = 15;
            ratioDropGold = 15;
            ratioDropItemDamage = 12;
            ratioDropItemShield = 6;
            ratioFropItemHealing = 25;

            randomMapSurvival = UnityEngine.Random.Range(65, 81);
            while (randomMapSurvival == randomOldMap)
            {
                randomMapSurvival = UnityEngine.Random.Range(65, 81);
            }
            randomOldMap = randomMapSurvival;
        }

        Utils.LoadGameDataResource<LevelInfo>("level" + randomMapSurvival + ".json", ref levelSelected, password);

    }

    #region Spawn Player   
    private void SpawnPlayer(HeroType typeHero)
    {
        CanvasGamePlay.Ins.Loading();
        CanvasGamePlay.Ins.imgBlood.SetActive(false);
        heroType = typeHero;
        // The hero prefab from DataControl is taken from the pool and placed at a fixed start
        // point.
        GameObject playerObject = ObjectPoolExtensions.Spawn(DataControl.Ins.LoadDataHero(typeHero).prefab, new Vector3(-2.81f, -1.7f, 0));
        playerControl = playerObject.GetComponent<PlayerControl>();

        GameManager.Ins.cameraControl.SetTarget(playerControl.posFollow);
        GameManager.Ins.cameraControl.proCamera.GetCameraTarget(playerControl.posFollow).TargetOffset = new Vector2(0, -1);
        // The camera bounds come from the first checkpoint's right and left markers.
        GameManager.Ins.cameraControl.SetBound(checkpoints[0].checkRight.transform.position.x, checkpoints[0].checkLeft.transform.position.x);
        playerControl.LoadDataHero();


        // Stored for CanvasGamePlay to call later; switching each parentControl object off and on
        // re-runs its enable callbacks.
        CanvasGamePlay.Ins.unityAction = () =>
        {
            playerControl.StartAppear();
            foreach (var item in CanvasGamePlay.Ins.parentControl)
            {
                item.SetActive(false);
                item.SetActive(true);
            }
        };

        // Spawns and recycles one of each skill object so the pool already holds an instance
        // before the first use.
        for (int i = 0; i < playerControl.listObjectSkill.Length; i++)
        {
            GameObject indicator = ObjectPoolExtensions.Spawn(playerControl.listObjectSkill[i]);
            ObjectPoolExtensions.Recycle(indicator);
        }

        GameManager.Ins.inputControl.LoadSkill(playerControl.level, playerControl.listSkillHero, playerControl.iconAtk, playerControl.iconDash);
    }
    #endregion   
  
    #region  Spawn Enemy
    public void StartSpawnEmemy(Checkpoint checkPoint)
    {
        // Resets the live count before the wave's first part; each spawned enemy adds one.
        currentCheckpoint = checkPoint;
        countEnemy = 0;
        isFirstPart = true;
        StartCoroutine(SpawnEnemy(checkPoint, currentWave));        
    }

    IEnumerator SpawnEnemy(Checkpoint checkPoint, int currentWave)
    {

        // survival

        if (MapControl.Ins.modeGame == ModeGame.Servival && !isStartWave)
        {
            // Only the first survival wave after a restart shows this banner and starts the
            // scrollers; NextWaveServival shows the banner for later maps.
            isStartWave = true;

            GameManager.Ins.uiGamePlay.ShowWave(currentMapServival);
            yield return new WaitForSeconds(2);

            for (int i = 0; i < GameManager.Ins.uiGamePlay.repeatBG.Length; i++)
            {
                GameManager.Ins.uiGamePlay.repeatBG[i].Play();

            }
        }


        // campain
        if (MapControl.Ins.modeGame == ModeGame.Campaign)
        {
            // On the last wave the final-wave banner replaces the numbered one; it shows only for
            // a first part, so a second part comes after just the 1-second pause.
            if (currentWave == levelSelected.listTurn.Count - 1)
            {
               
                yield return new WaitForSeconds(1);

                

                if (isFirstPart)
                {
                    GameManager.Ins.uiGamePlay.FinalWave();
                    yield return new WaitForSeconds(2);
                }

            }
            else
            {
                // Wave 0 starts without the pause, and the banner shows the wave one-based.
                if (currentWave != 0)
                    yield return new WaitForSeconds(1);
               

                if (isFirstPart)
                {
                    GameManager.Ins.uiGamePlay.ShowWave(currentWave + 1);
                    yield return new WaitForSeconds(1);
                }
            }

        }
        else
        {
            // Survival waves get no banner here, only a 1-second pause after the first wave.
            if(currentWave == 0) yield return new WaitForSeconds(0);
            else yield return new WaitForSeconds(1);
        }

        print("current wave " + currentWave);
        // A StepPercent of 0 marks an unsplit wave: every type spawns its full count at once, and
        // SpawnWave waits for countEnemy to reach 0.
        if (levelSelected.listTurn[currentWave].StepPercent == 0)
        {
            print("Spawn Default ");
            isFirstPart = true;

            for (int i = 0; i < levelSelected.listTurn[currentWave].listEnemy.Count; i++)
            {
                StartCoroutine(SpawnPartEnemy(i, levelSelected.listTurn[currentWave].listEnemy[i].count));
            }
        }
        else
        {
            // A split wave: StartPercent is the number of enemies in part one, shared out between
            // the types.
            if (isFirstPart)
            {
                isFirstPart = false;
                print("Spawn Part 1 ");

                listCountTypeEnemy.Clear();

                for (int i = 0; i < levelSelected.listTurn[currentWave].listEnemy.Count; i++)
                {

                    // Each type but the last draws a random number up to what is left of
                    // StartPercent, capped at its own count, and the last type takes the
                    // remainder. E.g. StartPercent 5 with types of 4 and 6: type 0 draws 0 to 5,
                    // capped to 4, say 3, and type 1 gets 5 - 3 = 2. The first four types are
                    // handled.
                    if (i == 0)
                    {
                        if (levelSelected.listTurn[currentWave].listEnemy.Count == 1)
                        {
                            AddEnemy((int)levelSelected.listTurn[currentWave].StartPercent);
                        }
                        else
                        {
                            AddEnemy(Mathf.Clamp(UnityEngine.Random.Range(0, (int)levelSelected.listTurn[currentWave].StartPercent + 1), 0, levelSelected.listTurn[currentWave].listEnemy[i].count));
                        }
                    }
                    else if (i == 1)
                    {
                        if (levelSelected.listTurn[currentWave].listEnemy.Count == 2)
                        {
                            AddEnemy((int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[0]);
                        }
                        else
                        {
                            AddEnemy(Mathf.Clamp(UnityEngine.Random.Range(0, (int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[0] + 1), 0, levelSelected.listTurn[currentWave].listEnemy[i].count));
                        }
                    }
                    else if (i == 2)
                    {
                        if (levelSelected.listTurn[currentWave].listEnemy.Count == 3)
                        {
                            AddEnemy((int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[1] - listCountTypeEnemy[0]);
                        }
                        else
                        {
                            AddEnemy(Mathf.Clamp(UnityEngine.Random.Range(0, (int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[1] - listCountTypeEnemy[0] + 1), 0, levelSelected.listTurn[currentWave].listEnemy[i].count));
                        }
                    }
                    else if (i == 3)
                    {
                        if (levelSelected.listTurn[currentWave].listEnemy.Count == 4)
                        {
                            AddEnemy((int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[2] -  listCountTypeEnemy[1] - listCountTypeEnemy[0]);
                        }
                        else
                        {
                            AddEnemy(Mathf.Clamp(UnityEngine.Random.Range(0, (int)levelSelected.listTurn[currentWave].StartPercent - listCountTypeEnemy[2] - listCountTypeEnemy[1] - listCountTypeEnemy[0] + 1), 0, levelSelected.listTurn[currentWave].listEnemy[i].count));
                        }
                    }
                }

                for (int i = 0; i < listCountTypeEnemy.Count; i++)
                {
                    print("part 1 : " + listCountTypeEnemy[i]);
                    StartCoroutine(SpawnPartEnemy(i, listCountTypeEnemy[i]));
                }

            }
            else
            {
                // Part two: each type spawns the enemies that part one left out.
                isFirstPart = true;

                int countTemp = 0;
                for (int i = 0; i < listCountTypeEnemy.Count; i++)
                {
                    countTemp += levelSelected.listTurn[currentWave].listEnemy[i].count - listCountTypeEnemy[i];
                }

                // Nothing is left for part two. Adding one offsets the decrement inside SpawnWave,
                // and because isFirstPart is now true, SpawnWave moves to the next wave at once if
                // countEnemy is 0.
                if (countTemp == 0)
                {
                    countEnemy += 1;
                    SpawnWave();
                    yield break;
                }
                
                for (int i = 0; i < listCountTypeEnemy.Count; i++)
                {
                    print(" Spawn part 2 :" + (levelSelected.listTurn[currentWave].listEnemy[i].count - listCountTypeEnemy[i]));
                    StartCoroutine(SpawnPartEnemy(i, levelSelected.listTurn[currentWave].listEnemy[i].count - listCountTypeEnemy[i]));
                }
            }

        }
    }
    void AddEnemy(int count)
    {
        // Negative counts are stored as 0, so the list indices keep matching the turn's listEnemy.
        if (count >= 0)
        {
            listCountTypeEnemy.Add(count);
        }
        else
        {
            listCountTypeEnemy.Add(0);
        }
    }

    IEnumerator IWaitNextWave()
    {
        yield return new WaitUntil(() =>
        {
            return isSpawningEnemy;
        });
        currentWave++;
    }

    IEnumerator SpawnPartEnemy(int i, int count)
    {
        bool isChangePos = false;
        isSpawningEnemy = true;
        Vector2 position = Vector2.zero;

        // Copies the wave index so that a wave advance during the 0.05-second gaps does not change
        // which turn this coroutine reads.
        var currentWave = this.currentWave;
        var enemyInfo = levelSelected.listTurn[currentWave].listEnemy[i];
        GameObject enemyPrefab = GameManager.Ins.enemyPrefab.GetEnemy(enemyInfo.enemyType);
        print(enemyInfo.enemyType);
        print(enemyPrefab);
        if (enemyPrefab != null)
        {
            for (int j = 0; j < count; j++)
            {
                // Enemies and bosses alternate sides, landing 9-10 units right of the hero, then
                // left.
                isChangePos = !isChangePos;
                position = isChangePos ? playerControl.transform.position + new Vector3(UnityEngine.Random.Range(9, 11), 0) : playerControl.transform.position + new Vector3(-UnityEngine.Random.Range(9, 11), 0);
                if (!enemyInfo.isBoss)
                {
                    // A spawn effect plays at the same spot as the enemy.
                    GameObject cloneEff = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.efectSpawnEnemy, position);
                    cloneEff.GetComponent<EffectSkill>().Play();

                    GameObject clone = ObjectPoolExtensions.Spawn(enemyPrefab, position);
                    countEnemy++;
                    EnemyControl cloneScript = clone.GetComponent<EnemyControl>();

                    
                    AddEnemyToPool(enemyPrefab);

                    // Mini-bosses are scaled by 1.5 and get true as Init's last argument; both
                    // kinds take their level from EnemyLevels[0].
                    if (levelSelected.listTurn[currentWave].listEnemy[i].IsMiniBoss)
                    {
                        clone.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                        cloneScript.Init(
                            levelSelected.listTurn[currentWave].listEnemy[i].EnemyLevels[0],
                            levelSelected.listTurn[currentWave].listEnemy[i].enemyType,
                            0,
                            0,
                            true);
                    }
                    else
                    {
                        clone.transform.localScale = new Vector3(1, 1, 1);

                        cloneScript.Init(levelSelected.listTurn[currentWave].listEnemy[i].EnemyLevels[0],
                            levelSelected.listTurn[currentWave].listEnemy[i].enemyType,
                            0,
                            0);
                    }

                    // Regular spawns are 0.05 seconds apart; bosses do not wait here, since each
                    // runs in its own SpawnBoss.
                    yield return new WaitForSeconds(0.05f);
                }
                else
                {
                    StartCoroutine(SpawnBoss(enemyPrefab, position, i, currentWave));
                }
            }
        }

        isSpawningEnemy = false;
    }

    IEnumerator SpawnBoss(GameObject enemyPrefab, Vector3 position, int i, int currentWave)
    {
        // The boss is counted before its 4-second warning, so the wave cannot register as cleared
        // while the boss is still pending.
        countEnemy++;
        CanvasGamePlay.Ins.warning.SetActive(true);
        yield return new WaitForSeconds(4);
        CanvasGamePlay.Ins.warning.SetActive(false);

        GameObject cloneEff = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.efectSpawnEnemy, position);
        cloneEff.GetComponent<EffectSkill>().Play();

        GameObject clone = ObjectPoolExtensions.Spawn(enemyPrefab, position);
        EnemyControl cloneScript = clone.GetComponent<EnemyControl>();

        AddEnemyToPool(enemyPrefab);
        // Bosses take their level from the entry's level field rather than from EnemyLevels.
        cloneScript.Init(levelSelected.listTurn[currentWave].listEnemy[i].level,
            levelSelected.listTurn[currentWave].listEnemy[i].enemyType, 
            0, 
            0);
		
    }
    void SpawnEnemyInLoading()
    {
        // Spawns and recycles as many instances of each enemy type as the whole level uses, so
        // wave spawns draw from a filled pool.
        for (int i = 0; i < levelSelected.listTurn.Count; i++)
        {
            for (int j = 0; j < levelSelected.listTurn[i].listEnemy.Count; j++)
            {
                EnemyInfo enemyInfo = levelSelected.listTurn[i].listEnemy[j];
                GameObject enemyPrefab = GameManager.Ins.enemyPrefab.GetEnemy(enemyInfo.enemyType);

                if (enemyPrefab != null)
                {
                    for (int k = 0; k < levelSelected.listTurn[i].listEnemy[j].count; k++)
                    {
                        GameObject clone = ObjectPoolExtensions.Spawn(enemyPrefab);
                        ObjectPoolExtensions.Recycle(clone);
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Records spawned prefabs in listEnemy so CleanMap can recycle their instances.
    /// </summary>
    public void AddEnemyToPool(GameObject enemyPrefab)
    {
        if (listEnemy.Count == 0)
        {
            listEnemy.Add(enemyPrefab);
        }
        else
        {
            for (int i = 0; i < listEnemy.Count; i++)
            {
                if (listEnemy[i].Equals(enemyPrefab)) continue;

                listEnemy.Add(enemyPrefab);
                break;
            }
        }
    }
    #region Spaw Gold

    public void SpawnWave()
    {
        // Runs once per event; this decrement is what moves parts and waves forward.
        countEnemy -= 1;

        if (!isFirstPart)
        {
            // In a split wave, part two is sent when the live count falls to StepPercent; e.g. a
            // part one of 5 with StepPercent 2 sends part two once the third enemy is counted off.
            if (countEnemy == levelSelected.listTurn[currentWave].StepPercent) // Next Part
            {
                print("Next part Wave " + currentWave);
                if (MapControl.Ins.modeGame == ModeGame.Campaign)
                {
                    if (currentWave < levelSelected.listTurn.Count)
                    {

                        StartCoroutine(SpawnEnemy(null, currentWave));
                    }
                    else
                    {
                        //All der

                        GameManager.Ins.timerManager.DoSlowmotion(1, null);
                        if (GameManager.Ins.gameState == GameState.playing)
                        {
                            // A zero IntroStart means the intro level just ended: the flag is set
                            // and scene 0 reloads at normal time scale instead of the win
                            // sequence.
                            if (PlayerPrefs.GetInt("IntroStart", 0) != 0)
                            {
                                GameManager.Ins.gameState = GameState.win;
                                StartCoroutine(Win());
                            }
                            else
                            {
                                Time.timeScale = 1;
                                PlayerPrefs.SetInt("IntroStart", 1);
                                GameManager.Ins.LoadScene(0);
                            }
                        }

                    }
                }
                else
                {
                    // Survival sends the second part of the wave too; the next wave or a fresh
                    // map follows once the wave is cleared.
                    StartCoroutine(SpawnEnemy(null, currentWave));
                }
                
            }
        }
        else
        {
            // Unsplit waves and second parts advance only when the count reaches 0.
            if (countEnemy == 0) // Next Wave
            {
                print("First part :" + levelSelected.listTurn[currentWave].StepPercent);

                if (MapControl.Ins.modeGame == ModeGame.Campaign)
                {
                    // Campaign moves to the next turn until the last one; after that it starts
                    // slow motion and wins if the game is still in the playing state.
                    if (currentWave < levelSelected.listTurn.Count - 1)
                    {
                        currentWave++;
                        StartCoroutine(SpawnEnemy(null, currentWave));
                    }
                    else
                    {
                        //All der
                        GameManager.Ins.timerManager.DoSlowmotion(1, null);
                        if (GameManager.Ins.gameState == GameState.playing)
                        {
                            if (PlayerPrefs.GetInt("IntroStart", 0) != 0)
                            {
                                GameManager.Ins.gameState = GameState.win;
                                StartCoroutine(Win());
                            }
                            else
                            {
                                Time.timeScale = 1;
                                PlayerPrefs.SetInt("IntroStart", 1);
                                GameManager.Ins.LoadScene(0);
                            }
                        }
                    }
                }
                else
                {
                    if (currentWave < (levelSelected.listTurn.Count - 1))
                    {
                        currentWave++;
                        StartCoroutine(SpawnEnemy(null, currentWave));
                    }
                    else
                    {
                        // After the last turn of a survival map, the wave index resets and a new
                        // random map of the current tier loads, so survival goes on with no win.
                        currentWave = 0;
                        LoadDataMapServival();
                        StartCoroutine(NextWaveServival());
                    }
                }
            }
        }

    }

    IEnumerator NextWaveServival()
    {       
        // Clears the wave display, waits 2 seconds, shows the new map number for 2 seconds, then
        // spawns its first wave.
        GameManager.Ins.uiGamePlay.ClearWave();
        yield return new WaitForSeconds(2);

        GameManager.Ins.uiGamePlay.ShowWave(currentMapServival);
        yield return new WaitForSeconds(2);

        StartCoroutine(SpawnEnemy(null, currentWave));

    }

    IEnumerator Win()
    {
        // After the music fade, the win clip and a 3-second wait, the win popup opens from the
        // ShowFull callback, and only once IntroStart is set.
        SoundManager.Ins.FadeMusic(null, 1);

        SoundManager.Ins.PlayClipSingle(TypeClip.win);

        yield return new WaitForSeconds(3);
        if (PlayerPrefs.GetInt("IntroStart", 0) != 0)
        {
            API.Instance.ShowFull(() =>
            {
                CanvasGamePlay.Ins.popupControl.win.gameObject.SetActive(true);
            });
        }
    }
    public void ThrowCoinInMap(EnemyControl enemyController)
    {
        Vector3 position = enemyController.posShowLostHp.position;

        // Campaign enemies always drop their coinDrop coins.
        if (MapControl.Ins.modeGame == ModeGame.Campaign)
        {
            for (int i = 0; i < enemyController.coinDrop; i++)
            {
                SpawnCoinInMap(position);
            }
            return;
        }
        
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            // Random.Range(0, 100) returns 0 to 99, so "<= ratio" passes on ratio + 1 of 100
            // values; a gold ratio of 55 drops coins 56% of the time.
            if (UnityEngine.Random.Range(0,100) <= ratioDropGold)
            {
                for (int i = 0; i < enemyController.coinDrop; i++)
                {
                    SpawnCoinInMap(position);
                }
                return;
            }
            
        }

        // When no gold drops, the damage, shield and healing items are rolled in that order, and
        // the first hit is the only drop.
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            if (UnityEngine.Random.Range(0,100) <= ratioDropItemDamage)
            {
                GameObject item = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.itemDamage, position);
                item.GetComponent<CoinInGame>().ThrowCoin();
                return;
            }

            if(UnityEngine.Random.Range(0,100) <= ratioDropItemShield)
            {
                GameObject item = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.itemShield, position);
                item.GetComponent<CoinInGame>().ThrowCoin();
                return;
            }

            if(UnityEngine.Random.Range(0,100) <= ratioFropItemHealing)
            {
                GameObject item = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.itemHP, position);
                item.GetComponent<CoinInGame>().ThrowCoin();
                return;
            }
        }

        
    }

    private void SpawnCoinInMap(Vector3 position)
    {
        GameObject coin = ObjectPoolExtensions.Spawn(GameManager.Ins.prefabControl.itemCoin, position);
        coin.GetComponent<CoinInGame>().ThrowCoin();
    }
    #endregion
    public void CleanMap()
    {
        // Pauses the scrollers and stops every coroutine of this component, which ends pending
        // waves, banners and boss warnings; the warning image is hidden in case one was cut off.
        for (int i = 0; i < GameManager.Ins.uiGamePlay.repeatBG.Length; i++)
        {
            GameManager.Ins.uiGamePlay.repeatBG[i].Pause();
        }

        isStartWave = false;

        StopAllCoroutines();
        CanvasGamePlay.Ins.warning.SetActive(false);

        // Recycles instances for each recorded prefab, then saves and removes the hero before
        // recycling the remaining pooled objects.
        for (int i = 0; i < listEnemy.Count; i++)
        {
            ObjectPool.RecycleAll(listEnemy[i]);
        }
        listEnemy.Clear();
        if (playerControl != null)
        {
            playerControl.SaveData();
            ObjectPoolExtensions.DestroyPooled(playerControl.gameObject);
        }
        ObjectPool.RecycleAll();
    }

    public void ReStartMap(HeroType heroType)
    {
        isStartWave = false;

        for (int i = 0; i < GameManager.Ins.uiGamePlay.repeatBG.Length; i++)
        {
            GameManager.Ins.uiGamePlay.repeatBG[i].Pause();

        }

        // Each restart begins at wave 0 and reopens every checkpoint so waves can trigger again.
        currentWave = 0;
        SpawnPlayer(heroType);
        CanvasGamePlay.Ins.imgDirection.SetActive(true);
        for (int i = 0; i < checkpoints.Length; i++)
        {
            checkpoints[i].OpenWave(true);
            checkpoints[i].gameObject.SetActive(true);
        }

        // The list is created on the first restart and reused afterwards; spawning needs it to
        // exist.
        if (listEnemy == null)
        {
            listEnemy = new List<GameObject>();
        }
        else
        {
            listEnemy.Clear();
        }

        // Passes 3 and a callback that starts the gameplay music at 0.6 once the fade is done.
        SoundManager.Ins.FadeMusic(() =>
        {
            SoundManager.Ins.PlayMusic(TypeClip.musicGamePlay, 0.6f);
        }, 3);
    }
}
