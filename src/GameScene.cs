/*
 * Runs one level of a fill-in-the-missing-letter word game. Start buckets a dictionary from
 * bigAsset by word length, loads and shuffles the current level's words, and NextTry lays out a
 * word with one blank plus five letter options. Update turns a tap on an option into a guess. A
 * right letter flies into the blank and LetNextTry moves on, while a wrong one bounces back and
 * costs time. CountDown, score, touchAllowed and gameEnded together decide when input is taken and
 * which end canvas appears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

public class GameScene : MonoBehaviour
{
    string[] alphabet = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };

    /// <summary>
    /// touchAllowed blocks taps while a letter is moving; gameEnded stops both input and the
    /// countdown loop.
    /// </summary>
    bool touchAllowed = true;
    bool gameEnded = false;

    public GameObject bgLetterPrefab = null;
    public GameObject emptyLetterPrefab = null;
    public GameObject letterPrefab = null;
    public GameObject letterShowPrefab = null;
    GameObject[] letterInstArr = null;
    GameObject[] optInstArr = new GameObject[Common.MAX_OPT];
    /// <summary>
    /// Screen-derived world positions indexed [row, column]; only row 0 is used, with one entry per
    /// option or per letter of the current word.
    /// </summary>
    Vector2[,] gOptPosArr = null;
    Vector2[,] gLetterPosArr = null;
    float optDW = 1f;
    float gDW = 1f;

    int gMissingIndex = 0;

    public TextAsset bigAsset;
    string currWord = string.Empty;
    int score = 0, MAX_SCORE = 0;
    int MAX_TIME = 15, timeCount = 0;

    List<string> words;
    /// <summary>
    /// Dictionary words bucketed by length: index 0 holds 3-letter words and index 11 holds
    /// 14-letter words.
    /// </summary>
    List<List<string>> bigWordLst = null;

    public Text txtTime, txtLevel, txtComplete;

    public GameObject canvasTimeOver = null;
    public GameObject canvasGameOver = null;
    public GameObject canvasSuccess = null;

    public static GameScene Inst;

    void Awake()
    {
        // Half the screen height divided by 100 gives one world unit per 100 screen pixels; on a
        // 1920-pixel-tall screen the size is 9.6.
        Camera.main.orthographicSize = Screen.height / 100f / 2f;
        Application.targetFrameRate = 60;
        // There is no DontDestroyOnLoad here, so each load of the scene builds a new GameScene.
        // Unity's == reports the previous, destroyed instance as null, which lets the new one take
        // Inst.
        if (Inst == null)
        {
            Inst = this;
        }
        else if (Inst != this)
            Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        bigWordLst = ReadAllLines(bigAsset);

        int level = Common.GetInt(Common.KEY_CURR_LEVEL);
        UpdateTxt(txtLevel, (level + 1).ToString() + "/" + Common.MAX_LEVEL.ToString());

        words = GetLevelInfo("Data/level_" + level);
        // Shuffles the level's words so their order differs between plays; score then indexes this
        // shuffled list.
        MessALst(words);

        // The level ends when score reaches the number of words (non-empty lines) in the level file.
        MAX_SCORE = words.Count;
        UpdateTxt(txtComplete, score.ToString() + "/" + MAX_SCORE.ToString());

        gOptPosArr = GetOptPos(1, Common.MAX_OPT, ref optDW);

        NextTry();

        timeCount = MAX_TIME;
        UpdateTxt(txtTime, timeCount.ToString());
        StartCoroutine(CountDown(1f));
        Common.ShowBanner();
        Common.CreateAds();
    }
    IEnumerator CountDown(float waitTime)
    {
        // The loop exits on the tick that ends the game, so RewardSuccess can start a fresh
        // CountDown without two running at once.
        while (!gameEnded)
        {
            yield return new WaitForSeconds(waitTime);
            timeCount--;

            // <= 0 also catches a count pushed below zero by a wrong-answer penalty. With 3
            // seconds left, a penalty of 4 gives -1, and the next tick ends the game.
            if (timeCount <= 0)
            {
                touchAllowed = false;
                gameEnded = true;
                UpdateTxt(txtTime, "0");
                AudioPlay.Inst.PlayTimeOut();
                StartCoroutine(BonusTime(1f));
            }
            else
            {
                UpdateTxt(txtTime, timeCount.ToString());
            }
        }
    }

    void NextTry()
    {
        // score doubles as the index of the next word; LetNextTry checks for MAX_SCORE before
        // calling here, so the index stays within words.
        currWord = words[score];
        InitLetters(currWord);

        InitOptLetters(currWord[gMissingIndex].ToString());
    }

    void InitLetters(string word)
    {
        gLetterPosArr = GetPos(1, word.Length, ref gDW);
        letterInstArr = new GameObject[word.Length];
        // Random.Range with ints excludes the upper bound, so for "cat" the blank is index 0 or 1,
        // and the last letter is never hidden.
        gMissingIndex = RndInt(0, word.Length - 1);

        for (int i = 0; i < word.Length; i++)
        {
            letterInstArr[i] = InstGO(letterPrefab, gLetterPosArr[0, i], gDW, Common.LETTER_ORDER);

            if (i == gMissingIndex)
            {
                letterInstArr[i].GetComponent<SpriteRenderer>().sprite = emptyLetterPrefab.GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                letterInstArr[i].GetComponentInChildren<TextMeshPro>().text = word[i].ToString();
            }
        }
    }

    void InitOptLetters(string rightLetter)
    {
        List<string> opList = MakeOptLst(rightLetter, Common.MAX_OPT);
        for (int i = 0; i < Common.MAX_OPT; i++)
        {
            optInstArr[i] = InstGO(bgLetterPrefab, gOptPosArr[0, i], optDW, Common.LETTER_ORDER + 1);
            optInstArr[i].GetComponentInChildren<TextMeshPro>().text = opList[i];
            // The name encodes slot and letter, such as opt_2_k; Update splits it on '_' to learn
            // which slot was tapped and which letter it carries.
            optInstArr[i].name = "opt_" + i + "_" + opList[i];
        }
    }

    void Update()
    {
        if (touchAllowed && !gameEnded)
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hit)
                {
                    touchAllowed = false;

                    string[] strArr = hit.transform.name.Split('_');
                    int optNum = int.Parse(strArr[1]);
                    string pickedLetter = strArr[2];
                    string guessWord = string.Empty;

                    for (int i = 0; i < currWord.Length; i++)
                    {
                        if (i == gMissingIndex)
                            guessWord += pickedLetter;
                        else
                            guessWord += currWord[i].ToString();
                    }

                    if (guessWord.ToLower() == currWord.ToLower())
                    {
                        //right move
                        MoveLetter(optNum, 0.3f, pickedLetter, 0);
                        ResetTime();
                    }
                    else if (IsRightWord(guessWord))
                    {
                        // Another dictionary word is accepted too, and currWord takes the player's
                        // word. For example, "cat" with the blank at 0 filled by b becomes "bat",
                        // and that is the word shown afterwards.
                        currWord = guessWord;
                        MoveLetter(optNum, 0.3f, pickedLetter, 0);
                        ResetTime();
                    }
                    else
                    {
                        //wrong move
                        float waitTime = 0.4f;
                        MoveLetter(optNum, waitTime, pickedLetter, 1);
                        // The penalty is (int)(0.33 * 15) = 4 seconds, and the clock is not
                        // refilled.
                        timeCount -= (int)(0.33f * MAX_TIME);
                        UpdateTxt(txtTime, timeCount.ToString());
                        StartCoroutine(WrongSound(waitTime / 2f));
                    }
                }
            }
        }
    }
    IEnumerator WrongSound(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Common.WrongSound();
    }
    void ResetTime()
    {
        timeCount = MAX_TIME;
        UpdateTxt(txtTime, timeCount.ToString());
    }

    bool IsRightWord(string _w)
    {
        bool res = false;
        // The bucket index is length minus 3, matching ReadAllLines; the scan is linear and
        // case-insensitive.
        List<string> tLst = bigWordLst[_w.Length - 3];
        for (int i = 0; i < tLst.Count; i++)
        {
            if (tLst[i].ToLower() == _w.ToLower())
            {
                res = true;
                break;
            }
        }
        return res;
    }
    void MoveLetter(int n, float timeMove, string _letter, int oneWay = 0)
    {
        if (oneWay == 0)
        {
            // Right path: the option flies to the blank, and the score, display and cleanup run
            // only once the tween completes, with input still locked.
            optInstArr[n].transform.DOMove(gLetterPosArr[0, gMissingIndex], timeMove).OnComplete(() =>
            {
                optInstArr[n].SetActive(false);
                letterInstArr[gMissingIndex].GetComponent<SpriteRenderer>().sprite = letterPrefab.GetComponent<SpriteRenderer>().sprite;
                letterInstArr[gMissingIndex].GetComponentInChildren<TextMeshPro>().text = _letter;

                Common.RightSound();
                score++;
                UpdateTxt(txtComplete, score.ToString() + "/" + MAX_SCORE.ToString());
                StartCoroutine(RemoveInsts(0.4f));
            });
        }
        else
        {
            // Wrong path: two Yoyo loops carry the option to the blank and back, taking twice
            // timeMove, and only then re-enable input.
            optInstArr[n].transform.DOMove(gLetterPosArr[0, gMissingIndex], timeMove).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                touchAllowed = true;
            });
        }
    }

    GameObject InstGO(GameObject _go, Vector2 _pos, float _dw, int zOrder)
    {
        GameObject goInst = Instantiate(_go, _pos, Quaternion.identity);
        // Scale is target pixel width over the sprite's pixel width, applied to both axes to keep
        // proportions: a 154-pixel slot with a 128-pixel sprite gives about 1.2.
        float wScale = _dw / _go.GetComponent<SpriteRenderer>().sprite.rect.width;
        goInst.transform.localScale = new Vector2(wScale, wScale);
        goInst.GetComponent<SpriteRenderer>().sortingOrder = zOrder;
        goInst.GetComponentInChildren<TextMeshPro>().sortingOrder = zOrder + 1;
        return goInst;
    }

    List<string> MakeAlpLst(string[] _strArr)
    {
        List<string> lst = new List<string>();
        for (int i = 0; i < _strArr.Length; i++)
        {
            lst.Add(_strArr[i]);
        }
        return lst;
    }

    List<string> MakeOptLst(string rightLetter, int length)
    {
        List<string> lst = new List<string>();  //list word
        lst.Add(rightLetter);
        List<string> alpLst = MakeAlpLst(alphabet); // lien tuc alphabet list
        RemoveLetterFromLst(alpLst, rightLetter);
        for (int i = 0; i < length - 1; i++)
        {
            // pos is drawn from the shrinking list, and that letter is removed after use, so the
            // four distractors are distinct and differ from rightLetter.
            int pos = RndInt(0, alpLst.Count);

            int r = RndInt(0, 2);
            if (r == 0)
                lst.Add(alpLst[pos]);
            else
                lst.Insert(0, alpLst[pos]);
            alpLst.RemoveAt(pos);
        }
        MessALst(lst);
        return lst;
    }

    void RemoveLetterFromLst(List<string> lst, string _letter)
    {
        int removePos = -1;
        for (int i = 0; i < lst.Count; i++)
        {
            if (lst[i].ToLower() == _letter.ToLower())
            {
                removePos = i;
                break;
            }
        }

        if (removePos > -1)
            lst.RemoveAt(removePos);
    }
    int RndInt(int start, int end)
    {
        return Random.Range(start, end);
    }

    void MessALst(List<string> lst)
    {
        // Performs (int)(0.8 * Count) random swaps, such as 4 for 5 options or 8 for 10 words; a
        // pair that picks the same index leaves that swap with no effect.
        for (int i = 0; i < (int)(0.8f * lst.Count); i++)
        {
            int n1 = RndInt(0, lst.Count);
            int n2 = RndInt(0, lst.Count);
            string temp = lst[n1];
            lst[n1] = lst[n2];
            lst[n2] = temp;
        }
    }

    public Vector2[,] GetOptPos(int row, int col, ref float _dw)
    {
        Vector2[,] dArr = new Vector2[row, col];
        // Width is split into col slots plus two slot-widths of gap. For 5 options on a 1080-pixel
        // screen, dw = 1080 / 7 ≈ 154.3 and the gap dstw = (1080 - 771.4) / 6 ≈ 51.4.
        float optCol = col + 2f;
        float dw = Screen.width / optCol;
        float dstw = (Screen.width - col * dw) / (col + 1);

        float totalHeight = row * dw + (row - 1f) * dstw;
        // If one row of slots would be taller than 62% of the screen height, the slot width is
        // recomputed from that height instead.
        if (totalHeight > Screen.height * Common.H_LIMIT)
        {
            dw = Screen.height * Common.H_LIMIT / optCol;
            dstw = (Screen.height * Common.H_LIMIT - col * dw) / (col + 1);
        }
        _dw = dw;

        totalHeight = row * dw + (row - 1f) * dstw;

        float striX = (Screen.width - optCol * dw) / 2f;
        float striY = Screen.height * 0.3f;
        for (int i = 0; i < row; i++)
        {
            float tmpx = striX - dw / 2;
            for (int j = 0; j < col; j++)
            {
                // Each step moves one slot plus one gap, so in the 1080-pixel example the centers
                // land at 128.6, 334.3, 540, 745.7 and 951.4, symmetric about the middle.
                tmpx += dstw + dw;
                dArr[i, j] = Camera.main.ScreenToWorldPoint(new Vector2(tmpx, striY));
            }
        }
        return dArr;
    }
    public Vector2[,] GetPos(int row, int col, ref float _dw)
    {
        Vector2[,] dArr = new Vector2[row, col];
        // Slots are sized for at least seven letters, so short words keep the same letter size,
        // and longer words shrink to fit 98% of the width.
        int minCol = 7;
        if (col > minCol)
            minCol = col;
        float dw = (Screen.width - Common.H_P * Screen.width) / minCol;
        // Centers the row: for "cat" on a 1080-pixel screen, dw = 1058.4 / 7 = 151.2 and strix =
        // 313.2, giving centers at 388.8, 540 and 691.2.
        float strix = (Screen.width - col * dw) / 2f;
        _dw = dw;

        float striy = Screen.height * 0.75f;

        for (int i = 0; i < row; i++)
        {
            float tmpx = strix - dw / 2;
            for (int j = 0; j < col; j++)
            {
                tmpx += dw;
                dArr[i, j] = Camera.main.ScreenToWorldPoint(new Vector2(tmpx, striy));
            }
        }
        return dArr;
    }

    IEnumerator RemoveInsts(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < optInstArr.Length; i++)
        {
            Destroy(optInstArr[i]);
        }

        for (int i = 0; i < letterInstArr.Length; i++)
        {
            Destroy(letterInstArr[i]);
        }

        Vector2 centerPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Vector2 upPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height * 0.7f));
        // The finished word appears at screen center, half the screen wide, and rises to 70% of
        // the height before the next word starts.
        GameObject showInst = InstGO(letterShowPrefab, centerPos, 0.5f * Screen.width, Common.LETTER_ORDER);
        showInst.GetComponentInChildren<TextMeshPro>().text = currWord;
        float timeShowUp = 0.6f;
        showInst.transform.DOMove(upPos, timeShowUp).OnComplete(() =>
          {
              Destroy(showInst);
              StartCoroutine(LetNextTry(0.1f));
          });
    }
    IEnumerator LetNextTry(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        if (score == MAX_SCORE)
        {
            Debug.Log("Done : " + MAX_SCORE);
            int currLevel = Common.GetInt(Common.KEY_CURR_LEVEL);
            int maxLevel = Common.GetInt(Common.KEY_MAX_REACH_LEVEL);
            // Unlocks the next level only when this is the furthest level reached and not the last
            // one. Current 5 with max 5 sets max to 6, while current 3 with max 6 changes nothing.
            if (currLevel == maxLevel && currLevel < Common.MAX_LEVEL - 1)
                Common.SetInt(Common.KEY_MAX_REACH_LEVEL, maxLevel + 1);

            touchAllowed = false;
            gameEnded = true;
            StartCoroutine(GameSuccess(1f));
        }
        else
        {
            touchAllowed = true;
            NextTry();
        }
    }

    public void BtnNextClick()
    {
        Common.ClickSound();
        int currLevel = Common.GetInt(Common.KEY_CURR_LEVEL);
        if (currLevel < Common.MAX_LEVEL - 1)
        {
            Common.SetInt(Common.KEY_CURR_LEVEL, currLevel + 1);
            SceneManager.LoadScene("GameScene");
        }
    }

    List<List<string>> ReadAllLines(TextAsset textFile)
    {
        List<List<string>> bigRes = new List<List<string>>();

        string[] lineArr = textFile.text.Split('\n');

        for (int i = 0; i < lineArr.Length; i++)
        {
            lineArr[i] = lineArr[i].Replace("\n", string.Empty).Replace("\r", string.Empty);
        }

        // Lengths 3 to 14 fill twelve buckets in order; lines of any other length are dropped.
        for (int i = 3; i < 15; i++)
        {
            List<string> lst = new List<string>();
            for (int j = 0; j < lineArr.Length; j++)
            {
                if (lineArr[j].Length == i)
                    lst.Add(lineArr[j]);
            }
            bigRes.Add(lst);
        }

        return bigRes;
    }

    List<string> GetLevelInfo(string fileName)
    {
        List<string> lst = new List<string>();
        TextAsset textFile = Resources.Load(fileName) as TextAsset;
        string[] lineArr = textFile.text.Split('\n');
        for (int i = 0; i < lineArr.Length; i++)
        {
            lineArr[i] = lineArr[i].Replace("\n", string.Empty).Replace("\r", string.Empty);
            // Empty lines, including one after a trailing newline, are skipped so they never count
            // toward MAX_SCORE.
            if (lineArr[i].Length > 0)
                lst.Add(lineArr[i]);
        }
        return lst;
    }

    void UpdateTxt(Text txt, string txtStr)
    {
        txt.text = txtStr;
    }


    IEnumerator BonusTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        canvasTimeOver.SetActive(true);
        Common.HideBanner();
    }


    /// <summary>
    /// Called from Common.RewardSuccess after a rewarded view: it restores input and a full clock,
    /// then restarts CountDown, which had exited when time ran out.
    /// </summary>
    public void RewardSuccess()
    {
        touchAllowed = true;
        gameEnded = false;
        timeCount = MAX_TIME;
        UpdateTxt(txtTime, timeCount.ToString());
        canvasTimeOver.SetActive(false);
        StartCoroutine(CountDown(1f));
        Common.ShowBanner();
    }

    public void BtnBonusTimeClick()
    {
        Common.ClickSound();
        Common.CallRewardVid();
    }

    public void BtnExitClick()
    {
        Common.ClickSound();
        gameEnded = true;
        canvasTimeOver.SetActive(false);
        GameOver();
    }

    public void BtnRetryClick()
    {
        Common.ClickSound();
        SceneManager.LoadScene("GameScene");
    }

    public void BtnRateClick()
    {
        Common.ClickSound();
        Common.Rate();
    }
    public void BtnHomeClick()
    {
        Common.ClickSound();
        SceneManager.LoadScene("LevelScene");
    }

    void GameOver()
    {
        Common.HideBanner();
        canvasGameOver.SetActive(true);
        StartCoroutine(ShowAds(0.08f));
    }
    IEnumerator GameSuccess(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Common.HideBanner();
        canvasSuccess.SetActive(true);
        StartCoroutine(ShowAds(0.07f));
    }
    IEnumerator ShowAds(float time)
    {
        yield return new WaitForSeconds(time);
        Common.ShowAds();
    }

}
