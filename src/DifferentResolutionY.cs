/*
 * Picks the bonus bar's vertical offset from the display resolution.
 */
using UnityEngine;

public class DifferentResolutionY : MonoBehaviour {

	[SerializeField]
	private BonusBarGUI bgui;
	[SerializeField]
	private float y800x480or1280x720 = 50f;
	[SerializeField]
	private float noty800x480or1280x720 = 200f;

	void Start () {
		Resolution res = Screen.currentResolution;
		// Both orientations of 480x800 and 720x1280 use the first offset (50 by default); every
		// other resolution uses the second (200). BonusBarGUI.Start reads this y for its text, so
		// this Start must run first.
		bool isPortrait800x480or1280x720 = ((res.width == 480 && res.height == 800) || (res.width == 720 && res.height == 1280));
		bool isLandscape800x480or1280x720 = ((res.width == 800 && res.height == 480) || (res.width == 1280 && res.height == 720));
		bgui.m_barRect.y = (isPortrait800x480or1280x720 || isLandscape800x480or1280x720) ? y800x480or1280x720 : noty800x480or1280x720;
	}
}
