namespace PrinoVex.Gadgets
{
	//
	//Settings the program reads from its App.config at start-up
	public static class ConfigurationManager
	{
		public static string Title;

		public static void ReadConfigFile()
		{
			Title = System.Configuration.ConfigurationManager.AppSettings["Title"];
		}
	}
}
