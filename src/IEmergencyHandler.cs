/// <summary>
/// A scene's handler of lost connections, expired sessions and failed saves; Die unsubscribes it.
/// </summary>
public interface IEmergencyHandler
{
	void Die();
}
