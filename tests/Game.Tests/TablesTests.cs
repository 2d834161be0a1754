/*
 * Checks the game's data tables after a boot to the menu: lookups that miss a row, weighted car
 * spawning, difficulty by distance, and the weekly reset countdown.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class TablesTests
    {
        static TSVManager Tables => TSVManager.instance;

        [Fact]
        public void ARowThatIsNotThereGivesTheNeutralValue()
        {
            BootToMenu();
            // Each missing row falls back to a neutral value: 0 for a price or reward, 1 for a
            // time multiplier, an empty list for gates.
            Assert.Equal(0, Tables.GetCarPrice(99));
            Assert.Equal(1f, Tables.GetExtraTimeMod(0, -1));
            Assert.Equal(0, Tables.GetReward(0, 0));
            Assert.Empty(Tables.TimeGatesDistances(99));
        }

        [Fact]
        public void SpawnPickFollowsTheWeightsAndDifficultyTheDistance()
        {
            BootToMenu();
            Tables.CreateSpawnCarsTable();
            Assert.Equal(100f, Tables.SpawnListTotalChance);
            Assert.Equal(0, Tables.GetCarIDToSpawn(0f));
            Assert.Equal(0, Tables.GetCarIDToSpawn(29.9f));
            // Rolls from 0 to 29.9 pick car 0 and a roll of 30 picks car 1, so car 0 holds the
            // first 30 of the 100 total weight.
            Assert.Equal(1, Tables.GetCarIDToSpawn(30f));
            Assert.Equal(4, Tables.GetCarIDToSpawn(99.9f));

            Global.playModeType = Global.PlayModeType.two_line;
            Tables.CreateDifficultyData();
            Assert.Equal(1f, Tables.GetDifficulty(999));
            Assert.Equal(0.9f, Tables.GetDifficulty(1000));
            Assert.Equal(0.7f, Tables.GetDifficulty(7000));
            // The last lookup, 7000, also leaves the current difficulty at 0.7.
            Assert.Equal(0.7f, TSVManager.Difficulty.CurrentDifficulty);
        }

        [Fact]
        public void WeeklyResetCountdownIsShownInTheMenu()
        {
            BootToMenu();
            var now = System.DateTime.UtcNow;
            var left = TimeManager.instance.TimeToReset;
            var monday = now.Date.AddDays(1);
            while (monday.DayOfWeek != System.DayOfWeek.Monday) monday = monday.AddDays(1);
            Assert.InRange((monday - now - left).TotalSeconds, -1, 1);
            Assert.StartsWith(left.Days + "d ", MenuController.instance.resetTime.text);
        }
    }
}
