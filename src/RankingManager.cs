/*
 * Fetches the ranking from the server with the player's generated id and, when a response arrives,
 * builds one row per entry by cloning a template row. Rows are stacked downward at a fixed spacing
 * and show name, clear count, an ordinal rank and update time. A header then shows the player's
 * own rank or an out-of-range message, along with the locally stored total of stage clears.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RankingManager : MonoBehaviour
{



    [SerializeField] RankingIndex rankingbase;
    [SerializeField] UILabel userrank;
    [SerializeField] UILabel userpoint;
    [SerializeField] UILabel errorLabel;
    /// <summary>
    /// Set only by a non-null response, and RankingSet depends on it being set.
    /// </summary>
    RankingJson ranking;
    /// <summary>
    /// Vertical step between rows in local units: row 0 sits at the template's position and row 2
    /// sits 140 below it.
    /// </summary>
    int indexY = -70;
    void Start()
    {
        {
            // A null response skips RankingSet, so nothing on screen changes.
            System.Action<RankingJson> callback = json =>
            {
                if (json != null)
                {
                    ranking = json;
                    RankingSet();
                }
            };
            new JALNEDOR.Json2.JsonController(UrlGradationPuzzle.GetRanking,
                                        //server url
                                         "generate_id", MainManager.instance.user.GenerateId)
                                                    .Start(callback);
        }

    }

    void RankingSet()
    {
        errorLabel.gameObject.SetActive(false);
        // The template is made active before cloning so the copies are created active, and it is
        // hidden again once every row is built.
        rankingbase.gameObject.SetActive(true);
        for (int i = 0; i < ranking.rankingList.Count; i++)
        {
            RankingIndex rankingIndex = Instantiate(rankingbase.gameObject).GetComponent<RankingIndex>();
            rankingIndex.transform.parent = rankingbase.transform.parent;
            rankingIndex.transform.localScale = Vector3.one;
            Vector3 position = rankingbase.transform.localPosition;
            position.y += indexY * i;
            rankingIndex.transform.localPosition = position;
            
            rankingIndex.playerName.text = ranking.rankingList[i].user_name;
            rankingIndex.point.text = ranking.rankingList[i].clear_stage.ToString();
            // The rank shown is the entry's position in the list plus one, so the server has to
            // send the list already in rank order.
            rankingIndex.rank.text = GetRankString(i+1);
            rankingIndex.date.text = ranking.rankingList[i].updateDateTime.ToString("yyyy-MM-dd HH:mm");
            
        }
        // A rank of zero or less means the player is unranked; only the English text uses the
        // ordinal suffix.
        if (ranking.userrank > 0)
        {
            userrank.text = MainManager.set_Language_Japanese ? "あなたの順位:" + ranking.userrank + "位" : "Your rank:" + GetRankString(ranking.userrank);
        }
        else
        {
            userrank.text = MainManager.set_Language_Japanese ? "あなたの順位:圏外" : "Your rank:\nOut of range";
        }
        rankingbase.gameObject.SetActive(false);
        // The clear count comes from local storage, not from the userpoint field of the response.
        userpoint.text = MainManager.set_Language_Japanese ? "クリア数:" + ORMAccess.instance.GetUserStageCrearCount_All() : "Number cleared:" + ORMAccess.instance.GetUserStageCrearCount_All().ToString();
    }



    [Serializable]
    public class RankingJson : JALNEDOR.Json2.JsonBase
    {
        [Serializable]
        public class RankingDto {
            public string generate_id;
            public string user_name;
            public int clear_stage;
            public DateTime updateDateTime;
        }
        public List<RankingDto> rankingList;
        public int userrank;
        public int userpoint;
    }
    /// <summary>
    /// Adds an English ordinal suffix and always uses th when the tens digit is 1: 3 gives 3rd, 12
    /// gives 12th, 111 gives 111th and 121 gives 121st. Ranks of 1000 or more are returned without
    /// a suffix, and zero or less get th.
    /// </summary>
    string GetRankString(int rank)
    {
        string rankString = rank.ToString();
        if (rank < 10)
        {
            switch (rank)
            {
                case 1:
                    rankString += "st";
                    break;
                case 2:
                    rankString += "nd";
                    break;
                case 3:
                    rankString += "rd";
                    break;
                default:
                    rankString += "th";
                    break;
            }
        }
        else if(rank < 100)
        {
            if (rank / 10 == 1)
            {
                rankString += "th";
            }
            else
            {
                switch (rank % 10)
                {
                    case 1:
                        rankString += "st";
                        break;
                    case 2:
                        rankString += "nd";
                        break;
                    case 3:
                        rankString += "rd";
                        break;
                    default:
                        rankString += "th";
                        break;
                }
            }
        }
        else if(rank < 1000)
        {
            if (rank / 10 % 10 == 1)
            {
                rankString += "th";
            }
            else
            {
                switch (rank % 10)
                {
                    case 1:
                        rankString += "st";
                        break;
                    case 2:
                        rankString += "nd";
                        break;
                    case 3:
                        rankString += "rd";
                        break;
                    default:
                        rankString += "th";
                        break;
                }
            }
        }
        return rankString;
    }
}
