/*
 * Plain public fields that LitJson maps to and from the configuration JSON.
 */
using UnityEngine;

public class DownloadedConfiguration {
	public bool defaultCameraFpp = false;
	public bool fuelAvailable = true;
}
