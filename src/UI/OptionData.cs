/*
 * Holds one snapshot of the option screen's settings: the choice lists for screen mode and
 * resolution with the selected index of each, plus index or volume values for the rest.
 */
using System.Collections.Generic;

namespace Fenratro.UI
{
	public class OptionData
	{
		public List<string> ScreenModes { get; set; }
		public int CurrentMode { get; set; }
		public List<string> Resolutions { get; set; }
		public int CurrentResolution { get; set; }
		public int Quality { get; set; }
		public float MusicVolume { get; set; }
		public float SoundVolume { get; set; }
		public int Language { get; set; }
		public int Grid { get; set; }
		public int Element { get; set; }
		public int Vsync { get; set; }
	}
}
