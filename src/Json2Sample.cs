/*
 * Sample that queues one request per serialized URL through JsonManager. A second button resumes
 * the queue after a failed request stalls it.
 */
using JALNEDOR.Json2;
using UnityEngine;

public class Json2Sample : MonoBehaviour
{
    [SerializeField]
    string[] _url;

    public void ClickStart()
    {
        for (int i = 0, count = _url.Length; i < count; i++)
        {
            JsonManager.Start(_url[i], null, null, 0f);
        }
    }

    // あり得ない通信でエラーになったらクリック 
    // [ClickStart] での通信失敗分を再開できる
    public void ClickReStart()
    {
        JsonManager.ReStart();
    }
}
