/*
 * Sample that schedules numbered Android local notifications, using a counter as the notification
 * ID. Set raises the counter before scheduling, RemoveLast cancels the current ID and then lowers
 * the counter, and RemoveAll cancels everything.
 */
using UnityEngine;

public class LocalNotificationSample : MonoBehaviour
{
    int index;

    public void Set()
    {
        // サンプル的にインデックス使用
        int i = ++index;
        // ローカルプッシュの登録
        JALNEDOR.LocalNotification.SetNotificationAndroid(i, "title : " + i, "text : " + i, "sub Text : " + i, "info : " + i, 5, true);
    }

    public void RemoveLast()
    {
        // サンプル的にインデックス一番後ろを消す
        if (index > 0)
        {
            JALNEDOR.LocalNotification.CancelLocalNotification(index--);
        }
    }

    public void RemoveAll()
    {
        JALNEDOR.LocalNotification.CancelAllLocalNotifications();
    }
}
