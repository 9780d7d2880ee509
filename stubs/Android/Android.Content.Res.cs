// Stands in for Android.Content.Res of Mono.Android: the app's resources, handed to BitmapFactory.
namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();
    }
}
