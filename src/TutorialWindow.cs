/*
 * Paged tutorial that turns page objects on and off so the current page is shown, with next and
 * back buttons and a counter such as 2/5.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialWindow : MonoBehaviour
{
    [SerializeField]
    List<GameObject> pageList;
    [SerializeField]
    GameObject nextButton;
    [SerializeField]
    GameObject backButton;
    [SerializeField]
    UILabel pageLabel;
    [SerializeField]
    Window window;
    /// <summary>
    /// Zero-based index into pageList; the label shows it plus one.
    /// </summary>
    int pageNum;

    void Start()
    {
        pageNum = 0;
        nextButton.SetActive(true);
        backButton.SetActive(false);
        pageList[pageNum].SetActive(true);
        pageLabel.text = (pageNum + 1) + "/" + pageList.Count;
    }

    /// <summary>
    /// Does nothing past the last page. The next button hides on reaching the last page; with 5
    /// pages, that happens when pageNum becomes 4.
    /// </summary>
    void Next()
    {
        if (pageNum < pageList.Count - 1)
        {
            pageList[pageNum].SetActive(false);
            pageNum += 1;
            pageList[pageNum].SetActive(true);

            //ここからページ送りの追加処理

            if (nextButton != null)
            {
                nextButton.SetActive(pageNum < pageList.Count - 1);
            }
            if (backButton != null)
            {
                backButton.SetActive(pageNum > 0);
            }
        }

        if (pageLabel != null)
        {
            pageLabel.text = (pageNum + 1) + "/" + pageList.Count;
        }
    }
    /// <summary>
    /// Jumps straight to num, which must be a valid index; the buttons and label are not updated
    /// here.
    /// </summary>
    public void SetNum(int num)
    {
        pageList[pageNum].SetActive(false);
        pageNum = num;
        pageList[pageNum].SetActive(true);
    }
    
    

    /// <summary>
    /// After stepping back, a page always lies ahead, so next is shown again; back hides on the
    /// first page.
    /// </summary>
    void Back()
    {
        if (pageNum > 0)
        {
            pageList[pageNum].SetActive(false);
            pageNum -= 1;
            pageList[pageNum].SetActive(true);

            //ここからページ送りの追加処理
            if (nextButton != null)
            {
                nextButton.SetActive(pageNum <= pageList.Count - 1);
            }
            if (backButton != null)
            {
                backButton.SetActive(pageNum > 0);
            }
        }
        if (pageLabel != null)
        {
            pageLabel.text = (pageNum + 1) + "/" + pageList.Count;
        }
    }

    public void Open()
    {
        if (window != null)
        {
            window.Open();
        }
    }

    public void Close()
    {
        if (window != null)
        {
            window.Close();
        }
    }
}
