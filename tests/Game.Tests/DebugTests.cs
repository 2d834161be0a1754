using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests {
public class DebugTests {
  readonly ITestOutputHelper o; public DebugTests(ITestOutputHelper o){this.o=o;}
  [Fact] public void Dbg() {
    TestGame.BootToMenu(); Host.Game.Tap("FlagBritish"); PlayerPrefs.SetInt("tutorialAutoTilt",1); PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
    foreach (var n in new[]{"Garage","GaragePlay","FreeModes","Mode_one_line","Map_suburbs"}) Host.Game.Tap(n);
    for (int i = 0; i < 8; i++) {
      TestGame.Run(0.5f);
      var g = GameController.instance; if (g == null) { o.WriteLine("no game " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); continue; }
      var p = g.playerObj;
      o.WriteLine($"t{i} scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} ready {g.gameReady} start {g.starting} tut {g.tutorial} moving {p.isMoving} speed {p.currentSpeed:F1} pos {p.transform.position} dist {g.distanceTravelled} score {g.score:F0} turn {p.turnValue:F2} rot {p.transform.eulerAngles} q {p.transform.rotation.x:F2},{p.transform.rotation.y:F2},{p.transform.rotation.w:F2} inv {p.IsInvoking("RestartCar")} par {p.transform.parent?.name} bar {p.barierCollision} brakesOn {p.isBrakesOn} thr {p.isThrottleOn} auto {p.autoAcceleration} tutOn {TutorialController.tutorialOn} traffic {GameObject.FindGameObjectsWithTag("TrafficCar").Length} steerpane {GameInterface.instance.paneControllsSelect.activeSelf} tutpane {GameInterface.instance.tutorialController.gameObject.activeSelf}");
    }
    foreach (var e in Debug.exceptions) o.WriteLine(e.ToString());
  }
}}
