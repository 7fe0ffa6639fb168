// Stand-in for the analytics plugin: LogScreen prints the screen name and sends nothing.
public class GoogleAnalytics
{
	public static GoogleAnalytics instance = new GoogleAnalytics();

	public void LogScreen(string title)
	{
		System.Console.WriteLine("analytics: screen " + title);
	}
}
