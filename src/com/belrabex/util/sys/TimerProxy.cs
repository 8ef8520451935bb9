namespace com.belrabex.util.sys
{
	/// <summary>
	/// Handle of the timer that runs a TimerTask.
	/// </summary>
	public class TimerProxy
	{
	}
}
