/*
 * Lazily created single instance holding the active configuration, which keeps the
 * DownloadedConfiguration defaults until ConfigDownloader assigns another.
 */
using UnityEngine;

public class ConfigurationManager {

	private static ConfigurationManager instance;
	public DownloadedConfiguration configuration;

	ConfigurationManager()
	{
		configuration = new DownloadedConfiguration ();
	}

	public static ConfigurationManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ConfigurationManager ();
			}

			return instance;
		}
	}
}
