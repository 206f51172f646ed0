/*
 * Shows each side's wins on its own list of light objects. Start switches every light off, and
 * each show method then lights the first N lights of its list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
    public class RockPaperScissorsScoreBoard : MonoBehaviour
    {
        public List<GameObject> playerWinLights;
        public List<GameObject> enemyWinLights;

        public void showPlayerWinLights(int numberOfLights)
        {
            // Counts beyond the list size are ignored. Lights are only ever switched on here, so
            // the shown row stays correct as long as the count never falls.
            for (int i =0; i < numberOfLights; i++)
            {
                if (i < playerWinLights.Count)
                {
                    playerWinLights[i].SetActive(true);
                }
            }
        }

        public void showEnemyWinLights(int numberOfLights)
        {
            for (int i = 0; i < numberOfLights; i++)
            {
                if (i < enemyWinLights.Count)
                {
                    enemyWinLights[i].SetActive(true);
                }
            }
        }

        // Use this for initialization
        void Start()
        {
            foreach (var light in playerWinLights)
            {
                light.SetActive(false);
            }

            foreach (var light in enemyWinLights)
            {
                light.SetActive(false);
            }
        }

    }
}
