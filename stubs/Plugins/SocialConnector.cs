// Stand-in for the SocialConnector plug-in, the device's share sheet, which is not rebuilt: Share
// prints what would be shared.
namespace SocialConnector
{
    public class SocialConnector
    {
        public static void Share(string text, string url = null, string textureUrl = null)
        {
            System.Console.WriteLine(string.Format("Share: text=\"{0}\" url={1} image={2}", text, url, textureUrl));
        }
    }
}
