using log4net;

/// <summary>
/// The game's sound effects and music switches. The device has no sound here: a played effect is
/// only logged, when sound is on.
/// </summary>
public class AudioManager : GameObjectGameSingleton<AudioManager>
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(AudioManager));

	public enum Effects
	{
		ButtonBuy, ButtonClick, ButtonFixItem, ButtonSell, CollectResources, EpicWinPopup, FishAggressive, FishBite,
		ReelIn, ReelInAggressive, ServeClientMan1, ServeClientMan2, ServeClientMan3, ServeClientMan4, ServeClientMan5, ServeClientMan6
	}

	private bool m_isMusicOn;

	public bool IsSoundOn { get; set; }

	public bool IsMusicOn
	{
		get { return m_isMusicOn; }
		set
		{
			m_isMusicOn = value;
			LOG.Debug(value ? "Music playing" : "Music stopped");
		}
	}

	protected override void InitSingletonInstance()
	{
		IsSoundOn = PrefsManager.IsSoundOn;
		IsMusicOn = PrefsManager.IsMusicOn;
	}

	public void PlaySound(Effects effect)
	{
		if (IsSoundOn)
		{
			LOG.Debug("Sound: " + effect);
		}
	}
}
