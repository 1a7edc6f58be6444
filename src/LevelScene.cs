/*
 * Builds a paged grid of level buttons: levels up to the furthest reached level show their number,
 * later ones show the lock sprite, and tapping an open one stores it and loads GameScene. InitBtns
 * rebuilds the shared grid state for a page: ROW, COL, the on-screen and off-screen position
 * arrays and gInstArr. The previous and next buttons clear touchAllowed, tween the old page off
 * one side and the new page in from the other, and a coroutine restores touch afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LevelScene : MonoBehaviour
{
    public GameObject btnPrefab;
    public GameObject lockPrefab;
    public GameObject canvasInstruction;
    private int maxReachLevel;

    private Vector2[,] gPosArr;
    private Vector2[,] gLeftPosArr;
    private Vector2[,] gRightPosArr;
    private GameObject[,] gInstArr;

    private int currPage;
    private int numPerPage;
    private int lastPage;

    /// <summary>
    /// MAX_ROW and MAX_COL are the full page size; ROW and COL hold the current page's size, which
    /// only the last page can shrink.
    /// </summary>
    private int MAX_ROW = 5;
    private int MAX_COL = 4;
    private int ROW = 5;
    private int COL = 4;
    /// <summary>
    /// Button width in screen pixels, written by GetPos through its ref parameter.
    /// </summary>
    private float gDesignWidth = 1.0f;

    bool touchAllowed = true;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        // Makes one world unit span 100 screen pixels; a 1920-pixel-tall screen gives a size of
        // 9.6.
        Camera.main.orthographicSize = Screen.height / 100f / 2;
    }

    // Start is called before the first frame update
    void Start()
    {
        maxReachLevel = Common.GetInt(Common.KEY_MAX_REACH_LEVEL);

        numPerPage = ROW * COL;
        // Integer division: with 20 per page and 45 levels, lastPage is 2, the page holding levels
        // 40 to 44.
        lastPage = Common.MAX_LEVEL / numPerPage;

        // Opens on the page of the furthest reached level, so a value of 23 gives page 1.
        currPage = maxReachLevel / numPerPage;

        InitBtns(currPage);

        int firstPlay = Common.GetInt(Common.KEY_FIRST_PLAY);
        // The stored flag is zero only before the first visit, so the instructions show once and
        // the flag is then set to 1.
        if(firstPlay == 0)
        {
            Common.SetInt(Common.KEY_FIRST_PLAY, firstPlay + 1);

            canvasInstruction.SetActive(true);
        }
    }

    void InitBtns(int _currPage, int posSuggest = 0)
    {
        // On the last page the rows are cut to fit: 5 remaining levels give 5 / 4 = 1 row plus a
        // remainder, so ROW becomes 2.
        if (_currPage == lastPage)
        {
            int remainNum = Common.MAX_LEVEL - _currPage * numPerPage;
            ROW = remainNum / COL;
            int remainLast = remainNum % COL;
            if (remainLast > 0)
            {
                ROW++;
            }
        }
        else
        {
            ROW = MAX_ROW;
            COL = MAX_COL;
        }

        gPosArr = GetPos(ROW, COL, ref gDesignWidth);
        gLeftPosArr = new Vector2[ROW, COL];
        gRightPosArr = new Vector2[ROW, COL];
        // Must follow GetPos and the ROW update, because it reads gPosArr over ROW by COL.
        GetSidePos(ref gLeftPosArr, ref gRightPosArr);
        gInstArr = new GameObject[ROW, COL];

        // The zero-based level index of the first button on the page; it counts up per button.
        int level = numPerPage * _currPage;

        for (int i = 0; i < ROW; i++)
        {
            bool bStop = false;
            for (int j = 0; j < COL; j++)
            {
                Vector2 pos = gPosArr[i, j];
                // A posSuggest of 1 places the button one screen width to the right and -1 one
                // width to the left, so it can slide in; 0 places it at its grid position.
                if (posSuggest == 0)
                {
                    pos = gPosArr[i, j];
                }
                else if (posSuggest == 1)
                {
                    pos = gRightPosArr[i, j];
                }
                else if (posSuggest == -1)
                {
                    pos = gLeftPosArr[i, j];
                }
                GameObject go = InstGO(btnPrefab, pos, gDesignWidth, Common.BTN_ORDER);
                // Update splits this name on underscores and parses the fourth part as the level,
                // so the format must stay in step with that code.
                go.name = "btn_" + i + "_" + j + "_" + level;
                gInstArr[i, j] = go;

                if (level <= maxReachLevel)
                {
                    go.GetComponentInChildren<TextMeshPro>().text = (level + 1).ToString();
                }
                else
                {
                    go.GetComponent<SpriteRenderer>().sprite = lockPrefab.GetComponent<SpriteRenderer>().sprite;
                }

                level++;
                // After the last level the loops stop, so trailing cells of gInstArr stay null;
                // the move methods skip null cells.
                if (level >= Common.MAX_LEVEL)
                {
                    bStop = true;
                    break;
                }
            }

            if (bStop == true)
            {
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (touchAllowed && Input.GetMouseButtonDown(0))
        {
            // A zero-direction raycast finds whichever 2D collider lies under the pointer, and its
            // name is parsed as a button name.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit)
            {
                string[] names = hit.transform.name.Split('_');
                int currLevel = int.Parse(names[3]);
                // Locked levels ignore taps.
                if(currLevel <= maxReachLevel)
                {
                    Common.SetInt(Common.KEY_CURR_LEVEL, currLevel);
                    Common.ClickSound();
                    SceneManager.LoadScene("GameScene");
                }
            }
        }
    }

    /// <summary>
    /// Button width is the screen width split into col + 2 parts, with the rest shared among col +
    /// 1 gaps: width 1080 and 4 columns give dw 180 and gap 72. A grid taller than H_LIMIT of the
    /// screen is fitted to the height instead.
    /// </summary>
    public Vector2 [,] GetPos (int row, int col, ref float _dw)
    {
        Vector2[,] vArr = new Vector2[row, col];

        float space = 2;
        float dw = Screen.width / (col + space);
        float gapSize = (Screen.width - col * dw) / (col + 1);

        float sizeY = row * dw + (row - 1) * gapSize;
        if (sizeY > Screen.height * Common.H_LIMIT)
        {
            dw = Screen.height * Common.H_LIMIT / (row + space);
            gapSize = (Screen.height * Common.H_LIMIT - row * dw) / (row + 1);
        }

        _dw = dw;
        sizeY = row * dw + (row - 1) * gapSize;

        // In the width-fitted case x is 0, and the first center is x - dw/2 + gap + dw = 162
        // pixels in the example.
        float x = (Screen.width - (col + space) * dw) / 2;
        // Each row first subtracts dw + gap, so with 5 rows (sizeY 1188) the first row sits 522
        // pixels above the screen center.
        float y = Screen.height / 2f + (sizeY / 2) + dw;

        for (int j = 0; j < row; j++)
        {
            y -= dw + gapSize;
            float xx = x - dw / 2;
            for (int i = 0; i < col; ++i)
            {
                xx += gapSize + dw;

                vArr[j, i] = Camera.main.ScreenToWorldPoint(new Vector2(xx, y));
            }
        }

        return vArr;
    }

    GameObject InstGO(GameObject _go, Vector2 _pos, float _dw, int zOrder)
    {
        GameObject obj = Instantiate(_go, _pos, Quaternion.identity);

        // The prefab sprite's pixel width sets the scale, so the button's rendered width matches
        // dw pixels when the sprite uses the same 100 pixels per unit.
        float scale = _dw / _go.GetComponent<SpriteRenderer>().sprite.rect.width;

        obj.transform.localScale = new Vector2(scale, scale);

        obj.GetComponent<SpriteRenderer>().sortingOrder = zOrder;
        // The prefab must have a TextMeshPro child, which is drawn one order above the sprite.
        obj.GetComponentInChildren<TextMeshPro>().sortingOrder = zOrder + 1;

        return obj;
    }

    public void BtnPrevClick()
    {
        if (touchAllowed && currPage > 0)
        {
            Common.ClickSound();

            touchAllowed = false;

            // The page changes before the move, so MoveToRight builds the new page's buttons.
            currPage--;

            MoveToRight(currPage);
        }
    }

    public void BtnNextClick()
    {
        // Stops at the last page that holds levels, which is lastPage - 1 when the level count is
        // an exact multiple of a page.
        if (touchAllowed && currPage < (Common.MAX_LEVEL - 1) / numPerPage)
        {
            currPage++;
            Common.ClickSound();

            touchAllowed = false;

            MoveToLeft(currPage);
        }
    }

    void GetSidePos(ref Vector2[,] leftPosArr, ref Vector2[,] rightPosArr)
    {
        for (int row = 0; row < ROW; row++)
        {
            for (int col = 0; col < COL; col++)
            {
                Vector2 posLeft = Camera.main.WorldToScreenPoint(gPosArr[row, col]);
                posLeft.x -= Screen.width;
                leftPosArr[row, col] = Camera.main.ScreenToWorldPoint(posLeft);

                Vector2 posRight = Camera.main.WorldToScreenPoint(gPosArr[row, col]);
                posRight.x += Screen.width;
                rightPosArr[row, col] = Camera.main.ScreenToWorldPoint(posRight);
            }
        }
    }

    void MoveToLeft(int _currPage)
    {
        // The copy uses the old page's ROW and COL, because InitBtns below changes them.
        GameObject[,] goBackupArr = new GameObject[ROW, COL];

        for (int row = 0; row < ROW; row++)
        {
            for (int col = 0; col < COL; col++)
            {
                goBackupArr[row, col] = gInstArr[row, col];
                gInstArr[row, col] = null;
            }
        }

        float moveTime = 0.4f;
        for (int i = 0; i < ROW; i++)
        {
            for (int j = 0; j < COL; j++)
            {
                if(goBackupArr[i,j] != null)
                {
                    GameObject instGO = goBackupArr[i, j];
                    // The target position is read now, before InitBtns replaces gLeftPosArr, and
                    // each old button destroys itself when its tween ends.
                    instGO.transform.DOMove(gLeftPosArr[i, j], moveTime).OnComplete(() => Destroy(instGO));
                }
            }
        }

        // The new page is built one screen width to the right and then tweened onto its grid
        // positions.
        InitBtns(_currPage, 1);

        for (int i = 0; i < ROW; i++)
        {
            for (int j = 0; j < COL; j++)
            {
                if (gInstArr[i, j] != null)
                {
                    gInstArr[i, j].transform.DOMove(gPosArr[i, j], moveTime);
                }
            }
        }

        // Touch returns 0.1 seconds after the 0.4-second tweens, so a tap can't start a second
        // move mid-slide.
        StartCoroutine(MoveComplete(moveTime + 0.1f));
    }

    void MoveToRight(int _currPage)
    {
        GameObject[,] goBackupArr = new GameObject[ROW, COL];

        for (int row = 0; row < ROW; row++)
        {
            for (int col = 0; col < COL; col++)
            {
                goBackupArr[row, col] = gInstArr[row, col];
                gInstArr[row, col] = null;
            }
        }

        float moveTime = 0.4f;
        for (int i = 0; i < ROW; i++)
        {
            for (int j = 0; j < COL; j++)
            {
                if (goBackupArr[i, j] != null)
                {
                    GameObject instGO = goBackupArr[i, j];
                    instGO.transform.DOMove(gRightPosArr[i, j], moveTime).OnComplete(() => Destroy(instGO));
                }
            }
        }

        // Mirrors MoveToLeft: the new page starts one screen width to the left while the old page
        // leaves to the right.
        InitBtns(_currPage, -1);

        for (int i = 0; i < ROW; i++)
        {
            for (int j = 0; j < COL; j++)
            {
                if (gInstArr[i, j] != null)
                {
                    gInstArr[i, j].transform.DOMove(gPosArr[i, j], moveTime);
                }
            }
        }

        StartCoroutine(MoveComplete(moveTime + 0.1f));
    }

    IEnumerator MoveComplete(float time)
    {
        yield return new WaitForSeconds(time);

        touchAllowed = true;
    }

    public void BtnOKClick()
    {
        Common.ClickSound();

        canvasInstruction.SetActive(false);
    }

    public void BtnHelpClick()
    {
        Common.ClickSound();

        canvasInstruction.SetActive(true);
    }
}
