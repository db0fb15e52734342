using UnityEngine;

namespace LormeTix.Services
{
    /// <summary>
    /// Opens the game's store page and social pages. The page addresses are placeholders to fill
    /// in per game, as the ad ids are.
    /// </summary>
    public class SocialController : MonoBehaviour
    {
        string facebookPageURL = "YOUR_FACEBOOK_PAGE_URL";
        string instaPageURL = "YOUR_INSTAGRAM_PAGE_URL";

        string StoreURL
        {
            get
            {
                return "https://play.google.com/store/apps/details?id=" + Application.identifier;
            }
        }

        public void RateGame()
        {
            Application.OpenURL(StoreURL);
        }

        public void ShareGame()
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(StoreURL));
        }

        public void OpenFacebookPage()
        {
            Application.OpenURL(facebookPageURL);
        }

        public void OpenInstaPage()
        {
            Application.OpenURL(instaPageURL);
        }
    }
}
