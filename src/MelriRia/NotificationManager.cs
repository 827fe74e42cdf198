/*
 * Schedules and cancels local Android notifications through the Area730 library, and can report a
 * scheduled notification to the game server. SendNotification builds a notification with the app
 * name as ticker and fixed icons, then schedules it after the given delay. CancelAllNotifications
 * clears posted notifications and cancels IDs 0 through 4.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Area730;

namespace MelriRia
{
    public class NotificationManager 
    {
        public NotificationManager()
        {
            
        }
        
        public static void ClearRecivedNotifications()
        {
        }
        
        public static void CancelAllNotifications(Player player)
        {
            Area730.Notifications.AndroidNotifications.clearAll();
            
            // Only these five IDs are cancelled by number; these calls do not cover a notification
            // scheduled under any other ID.
            Area730.Notifications.AndroidNotifications.cancelNotification(0);
            Area730.Notifications.AndroidNotifications.cancelNotification(1);
            Area730.Notifications.AndroidNotifications.cancelNotification(2);
            Area730.Notifications.AndroidNotifications.cancelNotification(3);
            Area730.Notifications.AndroidNotifications.cancelNotification(4);
        }
        
        public static void SendNotification(Player player, string title, string message, long delay, int notificationId)
        {
            Area730.Notifications.NotificationBuilder notification = new Area730.Notifications.NotificationBuilder(notificationId, title, message);
            notification.setTicker(GameConfig.data.APP_NAME);
            notification.setSmallIcon(A.j.wg(77160));
            notification.setLargeIcon(A.j.wg(77197));
            // The delay is multiplied by 1000 before scheduling, so a delay of 30 is passed as
            // 30000.
            notification.setDelay(delay*1000);
            
            Area730.Notifications.AndroidNotifications.scheduleNotification(notification.build());
        }
        
        static void sendNotificationToServer(Player player, string title, long delay, int notificationId)
        {
            
            // The request carries the notification ID, an empty field, the player's Facebook ID,
            // the title with one substring replaced, and the delay.
            Dictionary<string,string> param = new Dictionary<string,string>() {
                { A.j.wg(77230), notificationId.ToString() },
                { A.j.wg(77259), string.Empty},
                { A.j.wg(77286), player.getFacebookID()},
                { A.j.wg(77295), title.Replace(A.j.wg(77304),A.j.wg(77307))},
                { A.j.wg(77310), delay.ToString()}
            };

            ServerRequest www = Reporter.getStandardServerRequestWithParameters(player,param);
            www.sendRequest(A.j.wg(77335), onCompletePushNotification);
        }

        static void onCompletePushNotification(ServerResponse www)
        {
            LogManager.sharedManager.Log(A.j.wg(77380) + www.text);
            JSONObject dresponse = new JSONObject(www.text);
            if ( dresponse ) {
            }
        }
    }
}
