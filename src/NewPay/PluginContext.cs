using Resto.Front.Api;

namespace Plugin.NewPay
{
    /// <summary>
    /// NewPay's own context, through which NewPay's code reaches the host.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
