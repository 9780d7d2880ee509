// Stands in for Android.Media of Mono.Android: only the namespace is used (FirebaseService imports it).
namespace Android.Media
{
    public static class RingtoneManager
    {
    }
}
