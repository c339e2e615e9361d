// Stand-in for the ByteDance.Union ad SDK entry point.
namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }
    }
}
