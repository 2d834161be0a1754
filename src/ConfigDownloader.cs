/*
 * Fills ConfigurationManager.Instance.configuration at startup: from a downloaded file on the
 * first session, from the PlayerPrefs copy afterwards, and from the bundled kill_switch resource
 * as a fallback. Init must run first to create the persistent host object. DownloadConfiguration
 * then starts the coroutine, which sets fuelConfigDownloaded when it is done and destroys the
 * host.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class ConfigDownloader : MonoBehaviour {

	public const string lastConfigurationLabel = "lastConfiguration";

	public static ConfigDownloader instance = null;
	public static void Init()
	{
		instance = new GameObject ("ConfigDownloader").AddComponent<ConfigDownloader> ();
		DontDestroyOnLoad (instance);
	}

	public void DownloadConfiguration()
	{
		StartCoroutine ("GetConfigCor");
	}

	public static bool fuelConfigDownloaded;

	public IEnumerator GetConfigCor()
	{
		string saveConfig = PlayerPrefs.GetString (lastConfigurationLabel, string.Empty);
		// Later sessions use the saved copy and skip the download; a later session with nothing
		// saved keeps the manager's defaults.
		if (!FirstSession () && !string.IsNullOrEmpty (saveConfig)) {
			LoadDefaultConfig ();
		}

		if (FirstSession ()) {
			string url = "https://config.example/balance/and/config/kill_switch.txt"; 
			WWW www = new WWW (url);

			// Gives up after about 3 s of frame time, counted by adding Time.deltaTime each frame.
			float timer = 0;
			float timeOut = 3f;
			bool failed = false;

			while (!www.isDone) {
				if (timer > timeOut) {
					failed = true;
					break;
				}
				timer += Time.deltaTime;
				yield return null;
			}

		
			// A network error or the timeout falls back to the saved or bundled configuration.
			if (!string.IsNullOrEmpty (www.error) || failed) {
				www.Dispose ();
				LoadDefaultConfig ();
			} else {
				string result = www.text;
				www.Dispose ();
				// A downloaded config replaces the saved one, but a fuelAvailable value already
				// stored is kept; text that is no configuration falls back as a failed download.
				try {
					TrySaveFuelSystem (result);
				} catch (JsonException) {
					LoadDefaultConfig ();
				}

			}
		}
		// Waits one more frame before signalling completion and destroying the host object.
		yield return null;
		fuelConfigDownloaded = true;
		Destroy (gameObject);
	}

	private void LoadDefaultConfig()
	{
		string saveConfig = PlayerPrefs.GetString (lastConfigurationLabel, string.Empty);
		
		// With nothing saved, the bundled resource is parsed and, through TrySaveFuelSystem, also
		// written to PlayerPrefs.
		if (string.IsNullOrEmpty (saveConfig)) {
			TextAsset loadedData = Resources.Load ("kill_switch") as TextAsset;
			ConfigurationManager.Instance.configuration = JsonMapper.ToObject<DownloadedConfiguration> (loadedData.text);
			TrySaveFuelSystem (loadedData.text);
		} else {
			ConfigurationManager.Instance.configuration = JsonMapper.ToObject<DownloadedConfiguration> (saveConfig);
		}
	}

	private void TrySaveFuelSystem(string fuelSystemJson)
	{
		// If parsing throws, nothing is saved or applied. For example, a downloaded fuelAvailable
		// of true with a saved false ends up stored and applied as false.
		DownloadedConfiguration config = JsonMapper.ToObject<DownloadedConfiguration> (fuelSystemJson);
		string save = PlayerPrefs.GetString (lastConfigurationLabel, string.Empty);

		if (string.IsNullOrEmpty (save)) {
			string saveJson = JsonMapper.ToJson (config);
			PlayerPrefs.SetString (lastConfigurationLabel, saveJson);
			PlayerPrefs.Save ();
		}else {
			DownloadedConfiguration saveConfig = JsonMapper.ToObject<DownloadedConfiguration> (save);
			config.fuelAvailable = saveConfig.fuelAvailable;
			string saveJson = JsonMapper.ToJson (config);
			PlayerPrefs.SetString (lastConfigurationLabel, saveJson);
			PlayerPrefs.Save ();
		}
		ConfigurationManager.Instance.configuration = config;
	}

	private bool FirstSession()
	{
		// A Global.SessionsCount of 0 counts as the first session.
		if (Global.SessionsCount > 0) {
			return false;
		}
		return true;
	}
}
