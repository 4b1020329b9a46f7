/*
 * Decides when to show the welcome package offer. DisplayMaybe runs at start, on each map state,
 * after data sync and after a purchase. It queues the menu only while the package is started, time
 * remains and it has not been bought.
 */
using System;
using I2.Loc;
using UnityEngine;

namespace OBTETEC
{
    public class WelcomePackageManager : MonoBehaviour
    {
        void Start()
        {
            GameLoop.OnMapState += DisplayMaybe;
            NetworkManager.dataManager.OnDataSynched += DisplayMaybe;
            MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<WelcomePackageMenu>().OnBought += DisplayMaybe;
            DisplayMaybe();
        }

        private void OnDestroy()
        {
            // Removes the handlers so the events do not call into this destroyed object; the
            // menu-manager unsubscribe is skipped when its instance is null.
            GameLoop.OnMapState -= DisplayMaybe;
            NetworkManager.dataManager.OnDataSynched -= DisplayMaybe;
            if (MonoBehaviourSingleton<MenuManager>.Instance != null)
            {
                MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<WelcomePackageMenu>().OnBought -= DisplayMaybe;
            }
        }

        private void HandleClick()
        {
            if (!MonoBehaviourSingleton<MenuManager>.Instance.ShouldBlockAction())
            {
                MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<WelcomePackageMenu>(false);
            }
        }

        private void DisplayMaybe()
        {
            // Nothing happens until the last unlocked level is above 17, so the start time is not
            // recorded before then.
            if (GameData.GetLastUnlockedLevelUnclamped() <= 17)
            {
                return;
            }

            var started = GameData.SetWelcomePackageStartedIfItHasnt();
            var remaining = GameData.GetWelcomePackageRemainingTime();
            bool bought = GameData.WasWelcomePackageBought();

            if (started && remaining > TimeSpan.Zero && !bought)
            {
                // Schedules the expiry notification two hours before the remaining time runs out;
                // for example, 5 hours left gives a notification 3 hours from now.
                NotificationManager.WelcomePackageImminentExpiry(DateTime.Now + remaining - TimeSpan.FromHours(2));
                MonoBehaviourSingleton<MenuManager>.Instance.GetMenu<WelcomePackageMenu>().EarlySetup();
                MonoBehaviourSingleton<MenuManager>.Instance.QueueMenu<WelcomePackageMenu>(false);
            }
        }
    }
}
