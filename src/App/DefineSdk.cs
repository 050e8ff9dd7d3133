namespace UnityGame.App
{
    public class DefineSdk
    {
        //Ad.IS
        public const string AppleId = "AppleStoreId";     // Apple ストア ID
        public const string AdIronSource = "アプリキー"; // IronSource アプリキー
        public const string TenjinApiKey = "GET YOUR API KEY";  // Tenjin apiKey
    }
}
