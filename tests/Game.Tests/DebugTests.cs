using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests {
public class DebugTests {
  readonly ITestOutputHelper o; public DebugTests(ITestOutputHelper o){this.o=o;}
  [Fact] public void Dbg() {
    TestGame.BootToMenu(); Host.Game.Tap("FlagBritish"); PlayerPrefs.SetInt("tutorialAutoTilt",1); PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
    foreach (var n in new[]{"Garage","GaragePlay","FreeModes","Mode_one_line","Map_suburbs"}) Host.Game.Tap(n);
    TestGame.Run(3f);
    var p = GameController.instance.playerObj;
    var car = Object.Instantiate(GameController.instance.trafficCars[0]);
    car.transform.position = new Vector3(p.transform.position.x + 3, 0, p.transform.position.z);
    car.GetComponent<TrafficCar>().backward = true;
    for (int i = 0; i < 5; i++) {
      o.WriteLine($"player {p.transform.position} col {p.carCollider?.name} {p.carCollider?.bounds.center} {p.carCollider?.bounds.size} en {p.carCollider?.enabled} car {car.transform.position} {car.GetComponent<TrafficCar>().carCollider?.bounds.center} {car.GetComponent<TrafficCar>().carCollider?.bounds.size} over {GameController.instance.gameOver} crashes {GameController.instance.crashes}");
      Host.Game.Frame();
    }
    foreach (var e in Debug.exceptions) o.WriteLine(e.ToString());
  }
}}
