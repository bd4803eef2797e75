public static class Sounds
{
	// Sound effects and music are both on at first.
	public static bool SoundEnabled = true;
	public static bool MusicEnabled = true;
}
