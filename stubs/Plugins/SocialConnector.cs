// Stand-in for the phone's share sheet plug-in: prints what it is given.
namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl) =>
			UnityEngine.Debug.Log("SocialConnector.Share text=" + text + " url=" + url + " image=" + textureUrl);
	}
}
