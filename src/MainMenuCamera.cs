/*
 * Sways the menu camera sideways. Desktop platforms follow a slow sine, and the others build up an
 * offset from accelerometer tilt.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuCamera : MonoBehaviour
{
	private static float offset = 0.0f;

	void Start()
	{
	}

	void Update()
	{
		if (Platform.winStore || Platform.winStandalone || Platform.macOsStandalone || Platform.linuxStandalone)
		{
			//look around little bit
			Vector3 position = transform.localPosition;
			// Dividing time by 10 makes the sine repeat about every 63 seconds.
			position.x = -Mathf.Sin(Time.time / 10) * 0.25f;
			transform.localPosition = position;
		}
		else
		{
			//lerp move somewhere since you move to somewhere
			offset += Input.acceleration.x * Time.deltaTime;
			// The clamp keeps the built-up tilt within ±1, so the lerp target stays within ±0.25
			// units.
			offset = Mathf.Clamp(offset, -1.0f, 1.0f);

			Vector3 position = transform.localPosition;
			position.x = Mathf.Lerp(transform.localPosition.x, offset * 0.25f, Time.deltaTime * 2);
			transform.localPosition = position;
		}
	}
}
