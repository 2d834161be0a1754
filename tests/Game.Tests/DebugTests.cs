using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests {
public class DebugTests {
  readonly ITestOutputHelper o; public DebugTests(ITestOutputHelper o){this.o=o;}
  [Fact] public void Dbg() {
    TestGame.BootToMenu(); Host.Game.Tap("FlagBritish"); PlayerPrefs.SetInt("tutorialAutoTilt",1); PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
    foreach (var n in new[]{"Garage","GaragePlay","FreeModes","Mode_one_line","Map_suburbs"}) Host.Game.Tap(n);
    for (int i = 0; i < 40; i++) {
      TestGame.Run(1f);
      var g = GameController.instance; if (g == null) { o.WriteLine("no game " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); continue; }
      var p = g.playerObj;
      o.WriteLine($"t{i} {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} over {g.gameOver} speed {p.currentSpeed:F1} gear {p.GetCurrentGear()} x {p.transform.position.x:F0} z {p.transform.position.z:F1} dist {g.distanceTravelled} score {g.score:F0} ov {p.overTaked} lives {PlayerCarControl.Life_amount} crashes {g.crashes} traffic {GameObject.FindGameObjectsWithTag("TrafficCar").Length} revive {GameInterface.instance.reviveWindow.gameObject.activeSelf} result {GameInterface.instance.resultWindow.activeSelf} time {g.gameTime:F0}");
    }
    foreach (var e in Debug.exceptions) o.WriteLine(e.ToString());
  }
}}
