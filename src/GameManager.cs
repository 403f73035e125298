/*
 * Defines serializable classes mirroring the backend's JSON, parsed with JsonUtility, and the
 * GameManager that runs a round. GameManager keeps the game state, a countdown coroutine, the
 * current jump count, and the best count persisted in PlayerPrefs under "JumpCount". StartGame
 * starts the countdown, IncrementJump and AddTime advance the round, and GameOver either offers an
 * ad to continue or ends through SetGameOver, which syncs the best score when online. JsonHelper
 * wraps arrays in an object with an Items field, since JsonUtility cannot parse a bare top-level
 * array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Top-level envelope of every backend reply. Field names must match the JSON keys exactly, because
/// JsonUtility leaves any unmatched field at its default.
/// </summary>
[System.Serializable]
public class Response
{
    public string apiVersion;
    public Error error;
    public Data data;
    public Task task;

    public static Response Deserlize(string data)
    {
        return JsonUtility.FromJson<Response>(data);
    }
}

/// <summary>
/// Each static Deserlize below is a thin JsonUtility.FromJson call for its own class.
/// </summary>
[System.Serializable]
public class Reciept
{
    public string Store;
    public string TransactionID;
    public string Payload;

    public static Reciept Deserlize(string data)
    {
        return JsonUtility.FromJson<Reciept>(data);
    }
}

/// <summary>
/// Callers read player details through value, such as nickname, floos, score, items and tokens.
/// </summary>
[System.Serializable]
public class Data
{
    public string type;
    public Value value;
    public int pageIndex;
    public int pageSize;
    public int totalItems;
    public int totalPages;
    public int balance;
    public string currency;
    public string nextLink;
    public string previousLink;
    public List<Items> items;

    public static Data Deserlize(string data)
    {
        return JsonUtility.FromJson<Data>(data);
    }
}

[System.Serializable]
public class Achievements
{
    public string code;
    public int reward;
    public int currency;
    public bool isAchieved;
    public bool isRewarded;

    public static Achievements Deserlize(string data)
    {
        return JsonUtility.FromJson<Achievements>(data);
    }


}



[System.Serializable]
public class Task
{
    public string label;
    public TaskStatus status;
    public int progress;

    public static Task Deserlize(string data)
    {
        return JsonUtility.FromJson<Task>(data);
    }
}

/// <summary>
/// Callers compare code with ResponseCode.OK, and FacebookManager compares description with
/// "already connected".
/// </summary>
[System.Serializable]
public class Error
{
    public string type;
    public ResponseCode code;
    public int subCode;
    public string message;
    public string description;
    public string traceId;
    public Erros[] erros;

    public static Error Deserlize(string data)
    {
        return JsonUtility.FromJson<Error>(data);
    }
}

[System.Serializable]
public class Erros
{
    public string type;
    public ResponseCode code;
    public int subCode;
    public string message;
    public string description;
    public string field;
    public string traceId;

    public static Erros Deserlize(string data)
    {
        return JsonUtility.FromJson<Erros>(data);
    }
}


public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Set in every Awake without DontDestroyOnLoad, so each scene reload installs the new scene's
    /// manager.
    /// </summary>
    public static GameManager Instance;
    public GameState gameState;
    Coroutine countDownRoutine;
    public int bestJumpCount;

    //TuTo
    [Header("TuTo params")]
    public GameObject TuToMotion;

    /// <summary>
    /// Starts at -1 so the first IncrementJump gives 0. While the count is 0, the display shows the
    /// best count instead.
    /// </summary>
    public int jumpCount = -1;
    /// <summary>
    /// Seconds left in the round; AddTime adds fireFlyTime to it.
    /// </summary>
    public int countDown = 60;
    public int DieDelay = 10;
    public int fireFlyTime = 10;
    private void Awake()
    {
        Instance = this;
        gameState = GameState.BeforeStart;
        // Loaded in Awake so Start can already show the saved best.
        Load();
    }

    private void Start()
    {
        UiManager.Instance.ShowTime(LocalizationManager.instance.GetLocalizedValue("highscore"));
        UiManager.Instance.ShowJump(bestJumpCount.ToString());
    }

    private void Update()
    {
        // Keeps the highscore label refreshed every frame until a round starts.
        if (gameState == GameState.BeforeStart)
        {
            UiManager.Instance.ShowTime(LocalizationManager.instance.GetLocalizedValue("highscore"));
        }
    }



    public void StartGame()
    {

        TuToMotion.SetActive(false);
        UiManager.Instance.ShowJump(jumpCount.ToString());
        // The menu animation plays only from BeforeStart. Continue calls this while already
        // inProgress, so it only starts a new countdown, and countDown keeps its remaining value.
        if (gameState == GameState.BeforeStart)
        {
            UiManager.Instance.CanvasAnim.Play("ToGameMenu");
        }
        gameState = GameState.inProgress;
        countDownRoutine = StartCoroutine("CountDown");



    }
    public void OpenShop()
    {
        gameState = GameState.Shop;
        TuToMotion.SetActive(false);
    }

    public void CloseShop()
    {
        gameState = GameState.BeforeStart;
        UiManager.Instance.CloseShop();

    }
    public void OpenTuto()
    {
        TuToMotion.SetActive(true);


    }

    public void CloseTuto()
    {
        TuToMotion.SetActive(false);


    }




    /// <summary>
    /// Reconciles a score with the local best. With best 40 and score 25, the score becomes 40,
    /// {"score":40} is synced when online, and the best stays 40. With score 55, the best becomes
    /// 55 and nothing is sent.
    /// </summary>
    internal void UpdateScore(float score)
    {
        Debug.LogError("update " + score + " "+bestJumpCount);
        if ((int)score < bestJumpCount)
        {
            score = bestJumpCount;

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                ApiManager.Instance.SyncPlayer("{\"score\":" + score + "}", (r) =>
                {

                });
            }
            
        }

        Debug.LogError("update " + score + " " + bestJumpCount);
        bestJumpCount = (int)score;
        Save();
        AchievementManager.Instance.CheckAchievement();

        if (jumpCount == 0)
            UiManager.Instance.ShowJump(bestJumpCount.ToString());
        else
            UiManager.Instance.ShowJump(score.ToString());

    }

    /// <summary>
    /// Pushes the best score on quit when online; the reply is ignored.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ApiManager.Instance.SyncPlayer("{\"score\":" + bestJumpCount + "}", (r) =>
            {

            });
        }
    }

    public void Pause()
    {

        gameState = GameState.Pause;
        PanelPause.Instance.OpenClose();
    }

    public void Unpause()
    {

        gameState = GameState.inProgress;
        PanelPause.Instance.Close();
    }

    public void IncrementJump()
    {

        jumpCount++;
        // A new best is saved and achievements are checked at once, so it survives a crash
        // mid-round.
        if (jumpCount > bestJumpCount)
        {
            bestJumpCount = jumpCount;


            Save();

            AchievementManager.Instance.CheckAchievement();

        }
        // Every tenth jump (10, 20, 30 and so on) asks PlatformsManager for new weights; 0 is
        // excluded.
        if (jumpCount % 10 == 0 && jumpCount != 0)
        {
            PlatformsManager.Instance.NewWeights();
        }
        if (jumpCount == 0)
            UiManager.Instance.ShowJump(bestJumpCount.ToString());
        else
            UiManager.Instance.ShowJump(jumpCount.ToString());
    }

    internal void Continue()
    {
        gameState = GameState.inProgress;
        PlayerController.Instance.ResetPosition();
        UiManager.Instance.CloseAdsPanel();

        StartGame();


    }

    public void Delete()
    {
        PlayerPrefs.DeleteAll();
    }

    internal void AddTime()
    {
        // With countDown at 12 and fireFlyTime 10, the label shows 22.
        countDown += fireFlyTime;
        UiManager.Instance.ShowTime(countDown.ToString());

    }

    internal void GameOver()
    {
        Debug.LogError( AdsManager.Instance.IsAdsReady() +"  "+(Application.internetReachability != NetworkReachability.NotReachable));

        // An ad continue is offered only when the network is reachable and an ad is ready;
        // otherwise the round ends immediately.
        if ((Application.internetReachability != NetworkReachability.NotReachable) && AdsManager.Instance.IsAdsReady())
        {
            WatchAd();

        }
        else
        {
            GameOverNoContinue();
            UiManager.Instance.GameOver.text = LocalizationManager.instance.GetLocalizedValue("gameover");
            UiManager.Instance.OpenGameOverPanel();

        }

    }

    private void WatchAd()
    {
      

        UiManager.Instance.AdButton.gameObject.SetActive(true);
        gameState = GameState.Continue;
        // Stops the countdown so time does not run out while the ads panel is shown. The panel's
        // coroutine starts afterwards, so it is not stopped too.
        StopAllCoroutines();
        StartCoroutine(UiManager.Instance.OpenAdsPanel());
    }

    internal void GameOverNoContinue()
    {
        

        SetGameOver();
        


    }

    internal void SetGameOver()
    {
        gameState = GameState.GameOver;
        StopAllCoroutines();
        UiManager.Instance.SetGameOverPanel();
        // Sends the best score, not the round's count, when online.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ApiManager.Instance.SyncPlayer("{\"score\":" + bestJumpCount + "}", (r) =>
            {

            });
        }

    }


    public void DoOver()
    {


        // Reloading the scene resets round fields; the best persists through PlayerPrefs.
        Application.LoadLevel(SceneManager.GetActiveScene().name);


    }

    public void Quit()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ApiManager.Instance.SyncPlayer("{\"score\":" + bestJumpCount + "}", (r) =>
            {

            });
        }


        Application.LoadLevel(SceneManager.GetActiveScene().name);

    }

    void Save()
    {

        PlayerPrefs.SetInt("JumpCount", bestJumpCount);

    }

    void Load()
    {
        bestJumpCount = PlayerPrefs.GetInt("JumpCount", 0);
    }

    public void LunchWebview()
    {
        SampleWebView.Instance.ON();
    }

    public void CloseWebview()
    {
        SampleWebView.Instance.Off();
    }


    private IEnumerator CountDown()
    {
        // Ticks only while inProgress, so Pause and the ad panel freeze the clock. A sound plays
        // for values 4 to 0. After 0 is shown and one more second passes, countDown becomes -1 and
        // the loop ends in game over.
        while (countDown >= 0)
        {
            if (countDown < 5)
            {
                // Needs an AudioSource on the same GameObject.
                GetComponent<AudioSource>().Play();
            }

            UiManager.Instance.ShowTime(countDown.ToString());

            yield return new WaitForSeconds(1);
            if (gameState == GameState.inProgress)
                countDown--;
        }

        GameOverNoContinue();

        UiManager.Instance.OpenGameOverPanel();
    }


}

public static class JsonHelper
{
    /// <summary>
    /// Expects JSON of the form {"Items":[...]}, the same shape ToJson writes.
    /// </summary>
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyprint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyprint);
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
