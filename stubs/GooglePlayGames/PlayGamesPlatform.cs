// Stand-in for Google Play Games: the scripts only import the namespace, which this type makes exist.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
    }
}
