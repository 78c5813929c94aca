// Plain stand-in for Android.Runtime.ResourceIdManager, written from the generated Resource
// classes that call it: there are no library resource ids to update here.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
