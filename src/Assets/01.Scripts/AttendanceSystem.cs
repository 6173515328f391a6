public static class AttendanceSystem
{
	public static void OnGameStart()
	{
	}

	public static void OnGameQuit()
	{
	}

	// 지난 접속부터 지난 시간 (초)
	public static int GetTimeSpan()
	{
		return 0;
	}
}
