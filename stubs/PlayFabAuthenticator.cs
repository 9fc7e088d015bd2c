// Stand-in for the PlayFab sign-in and purchase check. No account is signed in here, so the Pro
// purchase reads unpaid; nothing in the program sets it, only a test's own code may.
public class PlayFabAuthenticator
{
    public static bool EnablePro;
}
